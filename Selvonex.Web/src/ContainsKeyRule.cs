/// <summary>
/// Represents a rule for user agent strings that contain a given key
/// </summary>
internal sealed class ContainsKeyRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ContainsKeyRule"/> class
	/// </summary>
	public ContainsKeyRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		return userAgent.Contains(ResourceStrings.Get(1056159091));
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// The tolerance is not fixed: it is the position FindSegment returns for this string,
		// computed with the key's index in it as a bound.
		int tolerance = PatternFactory.Create(ResourceStrings.Get(1056093757))
			.CreateMatcher(ResourceStrings.Get(1056159091))
			.FindSegment(userAgent);

		return NearestMatchFinder.FindNearest(GetUserAgents(), userAgent, tolerance);
	}
}
