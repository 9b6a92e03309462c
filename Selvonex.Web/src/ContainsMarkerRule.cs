/// <summary>
/// Represents a validating rule for user agent strings that contain a marker
/// </summary>
internal sealed class ContainsMarkerRule : Validator
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ContainsMarkerRule"/> class
	/// </summary>
	public ContainsMarkerRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	protected override bool IsApplicable(string userAgent)
	{
		// Tests the same marker VersionSuffixFilter cuts at, and that filter is the one this rule
		// is built with.
		return userAgent.Contains(ResourceStrings.Get(1056159141));
	}
}
