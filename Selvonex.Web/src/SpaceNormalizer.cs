using System.Text.RegularExpressions;

/// <summary>
/// Represents a normalizer which replaces a pattern in the user agent string
/// </summary>
internal sealed class SpaceNormalizer : Normalizer
{
	private static readonly Regex _pattern = new Regex(
		ResourceStrings.Get(1056161133),
		RegexOptions.Compiled | RegexOptions.CultureInvariant);

	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	public string Apply(string userAgent)
	{
		// Every match becomes the same replacement string that GroupJoinFilter puts between its
		// two groups.
		return _pattern.Replace(userAgent, ResourceStrings.Get(1056093709));
	}
}
