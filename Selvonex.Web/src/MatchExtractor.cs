/// <summary>
/// Represents a normalizer which extracts a part of the user agent string. The part it keeps was
/// set by one of the library's hidden strings, which are not recovered here, so it leaves every
/// user agent string unchanged.
/// </summary>
internal sealed class MatchExtractor : Normalizer
{
	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	public string Apply(string userAgent)
	{
		return userAgent;
	}
}
