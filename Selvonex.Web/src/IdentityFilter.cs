/// <summary>
/// Represents a normalizer which leaves the user agent string unchanged
/// </summary>
internal sealed class IdentityFilter : Normalizer
{
	/// <summary>
	/// The shared instance
	/// </summary>
	public static readonly Normalizer Instance = new IdentityFilter();

	/// <summary>
	/// Returns the user agent string as it is
	/// </summary>
	public string Apply(string userAgent)
	{
		// It holds no state, so one shared Instance is enough.
		return userAgent;
	}
}
