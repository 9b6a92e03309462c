using System.Collections.Generic;

/// <summary>
/// Represents the rule which accepts every user agent string
/// </summary>
internal sealed class FallbackRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="FallbackRule"/> class
	/// </summary>
	public FallbackRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		// Always true, so it must stay last in the rule list, or it would hide every rule after
		// it.
		return true;
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// Strings with the shared prefix are compared, with tolerance 5, only to known strings
		// containing the narrowest token that applies. All other strings use the base transform.
		if (userAgent.StartsWith(ResourceStrings.Get(1056158138)))
		{
			if (userAgent.StartsWith(ResourceStrings.Get(1056161260)))
			{
				return SuggestionHelper.FindClosest(
					FilterContaining(GetUserAgents(), ResourceStrings.Get(1056161260)),
					userAgent,
					5);
			}

			return SuggestionHelper.FindClosest(
				userAgent.StartsWith(ResourceStrings.Get(1056161276))
					? FilterContaining(GetUserAgents(), ResourceStrings.Get(1056161276))
					: FilterContaining(GetUserAgents(), ResourceStrings.Get(1056158138)),
				userAgent,
				5);
		}

		return base.Transform(userAgent);
	}

	private static ICollection<string> FilterContaining(IEnumerable<string> userAgents, string token)
	{
		return Enumerables.FilterAll<string>(userAgents, Predicates.CreateContainsPredicate(token));
	}
}
