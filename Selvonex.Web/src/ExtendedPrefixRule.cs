/// <summary>
/// Represents a rule for user agent strings starting with one of several prefixes
/// </summary>
internal sealed class ExtendedPrefixRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ExtendedPrefixRule"/> class
	/// </summary>
	public ExtendedPrefixRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		// Any one of the three prefixes is enough; string.StartsWith here is culture-sensitive and
		// case-sensitive.
		return userAgent.StartsWith(ResourceStrings.Get(1056159160))
			|| userAgent.StartsWith(ResourceStrings.Get(1056159114))
			|| userAgent.StartsWith(ResourceStrings.Get(1056159120));
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// The tolerance is worked out from this input by RuleBase.FirstTolerance, so it changes
		// from string to string.
		return NearestMatchFinder.FindNearest(GetUserAgents(), userAgent, RuleBase.FirstTolerance(userAgent));
	}
}
