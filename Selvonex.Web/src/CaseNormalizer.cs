using System.Text.RegularExpressions;

/// <summary>
/// Represents a normalizer which removes a pattern from the user agent string
/// </summary>
internal sealed class CaseNormalizer : Normalizer
{
	private static readonly Regex _pattern = new Regex(
		ResourceStrings.Get(1056161287),
		RegexOptions.Compiled | RegexOptions.CultureInvariant);

	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	public string Apply(string userAgent)
	{
		// Every match of the pattern is removed; strings with no match come back unchanged.
		return _pattern.Replace(userAgent, string.Empty);
	}
}
