/// <summary>
/// Represents a rule for user agent strings starting with one of two prefixes
/// </summary>
internal sealed class VariantPrefixRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="VariantPrefixRule"/> class
	/// </summary>
	public VariantPrefixRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		// Only a prefix test; with no Transform or label override, matched strings go through
		// RuleBase's own handling.
		return userAgent.StartsWith(ResourceStrings.Get(1056160096))
			|| userAgent.StartsWith(ResourceStrings.Get(1056160116));
	}
}
