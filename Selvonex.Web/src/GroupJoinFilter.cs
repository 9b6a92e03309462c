using System.Text.RegularExpressions;

/// <summary>
/// Represents a normalizer which joins two captured groups
/// </summary>
internal sealed class GroupJoinFilter : Normalizer
{
	private static readonly Regex _pattern = new Regex(
		ResourceStrings.Get(1056161228),
		RegexOptions.Compiled | RegexOptions.CultureInvariant);

	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	public string Apply(string userAgent)
	{
		Match match = _pattern.Match(userAgent);

		if (!match.Success)
		{
			return userAgent;
		}

		// Joins groups 1 and 2 with the separator SpaceNormalizer inserts; any text outside the
		// two groups is dropped.
		return match.Groups[1].Value + ResourceStrings.Get(1056093709) + match.Groups[2].Value;
	}
}
