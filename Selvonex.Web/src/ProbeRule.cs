/// <summary>
/// Represents a rule for user agent strings starting with one of two prefixes
/// </summary>
internal sealed class ProbeRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ProbeRule"/> class
	/// </summary>
	public ProbeRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		return userAgent.StartsWith(ResourceStrings.Get(1056161380))
			|| userAgent.StartsWith(ResourceStrings.Get(1056161386));
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// Strings with the second prefix use edit distance with tolerance 2; only the first prefix
		// goes through the base transform.
		if (!userAgent.StartsWith(ResourceStrings.Get(1056161380)))
		{
			return SuggestionHelper.FindClosest(GetUserAgents(), userAgent, 2);
		}

		return base.Transform(userAgent);
	}
}
