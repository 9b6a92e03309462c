using System.Text.RegularExpressions;

/// <summary>
/// Represents a normalizer which cuts the user agent string down to its version part
/// </summary>
internal sealed class VersionSuffixFilter : Normalizer
{
	private static readonly Regex _versionPattern = new Regex(
		ResourceStrings.Get(1056159144),
		RegexOptions.Compiled | RegexOptions.CultureInvariant);

	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	public string Apply(string userAgent)
	{
		if (!HasVersion(userAgent))
		{
			return userAgent;
		}

		// Assumes a regex match means the marker occurs with at least eight characters from it on;
		// Substring throws ArgumentOutOfRangeException otherwise.
		return userAgent.Substring(userAgent.IndexOf(ResourceStrings.Get(1056159141)), 8);
	}

	private static bool HasVersion(string userAgent)
	{
		return _versionPattern.IsMatch(userAgent);
	}
}
