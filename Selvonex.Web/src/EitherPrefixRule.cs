/// <summary>
/// Represents a rule for user agent strings starting with one of two prefixes
/// </summary>
internal sealed class EitherPrefixRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="EitherPrefixRule"/> class
	/// </summary>
	public EitherPrefixRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		return userAgent.StartsWith(ResourceStrings.Get(1056160008))
			|| userAgent.StartsWith(ResourceStrings.Get(1056160028));
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// The tolerance is computed per input by RuleBase.FirstTolerance, so strings differ in how
		// far a match may stray.
		return NearestMatchFinder.FindNearest(GetUserAgents(), userAgent, RuleBase.FirstTolerance(userAgent));
	}
}
