/// <summary>
/// Represents a rule for user agent strings starting with one of two prefixes
/// </summary>
internal sealed class HeaderPrefixRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="HeaderPrefixRule"/> class
	/// </summary>
	public HeaderPrefixRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		// Either prefix qualifies; the order of the two checks does not change the result.
		return userAgent.StartsWith(ResourceStrings.Get(1056159279))
			|| userAgent.StartsWith(ResourceStrings.Get(1056159281));
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// The tolerance comes from RuleBase.FirstTolerance for this input, as in
		// ExtendedPrefixRule.
		return NearestMatchFinder.FindNearest(GetUserAgents(), userAgent, RuleBase.FirstTolerance(userAgent));
	}
}
