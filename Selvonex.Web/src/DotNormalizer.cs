/// <summary>
/// Represents a normalizer which drops everything before a marker
/// </summary>
internal sealed class DotNormalizer : Normalizer
{
	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	public string Apply(string userAgent)
	{
		string result = userAgent;
		int index = userAgent.IndexOf(ResourceStrings.Get(1056160075));

		// index > 0 leaves a string as it is when it starts with the marker or lacks it; the
		// second marker prevents any cut.
		if (index > 0 && !userAgent.Contains(ResourceStrings.Get(1056161006)))
		{
			result = userAgent.Substring(index);
		}

		return result;
	}
}
