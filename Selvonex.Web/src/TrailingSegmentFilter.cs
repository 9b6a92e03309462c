/// <summary>
/// Represents a normalizer which keeps the user agent string from a marker on
/// </summary>
internal sealed class TrailingSegmentFilter : Normalizer
{
	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	public string Apply(string userAgent)
	{
		if (!userAgent.Contains(ResourceStrings.Get(1056160004)))
		{
			return userAgent;
		}

		// Keeps the marker itself and everything after its first occurrence; the text before it is
		// dropped.
		return userAgent.Substring(userAgent.IndexOf(ResourceStrings.Get(1056160004)));
	}
}
