/// <summary>
/// Represents a rule combining a prefix with two markers
/// </summary>
internal sealed class CompositeRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="CompositeRule"/> class
	/// </summary>
	public CompositeRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		// Matches on the prefix at the start, or on either marker anywhere in the string.
		return userAgent.StartsWith(ResourceStrings.Get(1056159678))
			|| userAgent.Contains(ResourceStrings.Get(1056159619))
			|| userAgent.Contains(ResourceStrings.Get(1056159624));
	}

	/// <summary>
	/// Gets the label for the user agent string
	/// </summary>
	protected override string GetLabel(string userAgent)
	{
		// Two further markers pick the label; without either, the shared default value is
		// returned.
		if (userAgent.Contains(ResourceStrings.Get(1056159641))
			|| userAgent.Contains(ResourceStrings.Get(1056159723)))
		{
			return ResourceStrings.Get(1056159738);
		}

		return ResourceStrings.Get(1056093739);
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// The base transform runs only when one of the three starts the string; a marker found
		// mid-string falls back to edit distance with tolerance 5.
		if (userAgent.StartsWith(ResourceStrings.Get(1056159678))
			|| userAgent.StartsWith(ResourceStrings.Get(1056159619))
			|| userAgent.StartsWith(ResourceStrings.Get(1056159624)))
		{
			return base.Transform(userAgent);
		}

		return SuggestionHelper.FindClosest(GetUserAgents(), userAgent, 5);
	}
}
