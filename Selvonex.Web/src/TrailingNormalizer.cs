using System.Text.RegularExpressions;

/// <summary>
/// Represents a normalizer which removes a trailing pattern
/// </summary>
internal sealed class TrailingNormalizer : Normalizer
{
	private static readonly Regex _pattern = new Regex(
		ResourceStrings.Get(1056159174),
		RegexOptions.Compiled | RegexOptions.CultureInvariant);

	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	public string Apply(string userAgent)
	{
		// Regex.Replace removes every match; with no match the string comes back unchanged.
		return _pattern.Replace(userAgent, string.Empty);
	}
}
