/// <summary>
/// Represents a rule for user agent strings with a marker and one of two further markers
/// </summary>
internal sealed class SpecialCaseRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SpecialCaseRule"/> class
	/// </summary>
	public SpecialCaseRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		// Needs the first marker plus at least one of the other two.
		return userAgent.Contains(ResourceStrings.Get(1056093285))
			&& (userAgent.Contains(ResourceStrings.Get(1056161300))
				|| userAgent.Contains(ResourceStrings.Get(1056093227)));
	}

	/// <summary>
	/// Gets the label for the user agent string
	/// </summary>
	protected override string GetLabel(string userAgent)
	{
		// Every matched string gets the same fixed label, whatever else it contains.
		return ResourceStrings.Get(1056093242);
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// Tolerance 3 is tighter than the 5 used by CompositeRule and FallbackRule.
		return SuggestionHelper.FindClosest(GetUserAgents(), userAgent, 3);
	}
}
