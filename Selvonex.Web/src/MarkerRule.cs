/// <summary>
/// Represents a rule for user agent strings containing a marker
/// </summary>
internal sealed class MarkerRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MarkerRule"/> class
	/// </summary>
	public MarkerRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		// Tests the same marker TrailingSegmentFilter cuts at, and that filter is the normalizer
		// this rule is built with.
		return userAgent.Contains(ResourceStrings.Get(1056160004));
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// Uses SecondTolerance, not FirstTolerance.
		return NearestMatchFinder.FindNearest(GetUserAgents(), userAgent, RuleBase.SecondTolerance(userAgent));
	}
}
