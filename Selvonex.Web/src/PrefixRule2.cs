/// <summary>
/// Represents a rule for user agent strings starting with a given prefix
/// </summary>
internal sealed class PrefixRule2 : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PrefixRule2"/> class
	/// </summary>
	public PrefixRule2(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		// Only a prefix test; with no Transform or label override, matched strings go through
		// RuleBase's own handling.
		return userAgent.StartsWith(ResourceStrings.Get(1056159049));
	}
}
