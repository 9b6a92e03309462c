/// <summary>
/// Represents a rule for user agent strings starting with a given prefix
/// </summary>
internal sealed class PrefixOnlyRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PrefixOnlyRule"/> class
	/// </summary>
	public PrefixOnlyRule(Normalizer normalizer)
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
