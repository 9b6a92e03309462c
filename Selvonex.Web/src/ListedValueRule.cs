using System.Linq;

/// <summary>
/// Represents a rule which only accepts user agent strings that are already known
/// </summary>
internal sealed class ListedValueRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ListedValueRule"/> class
	/// </summary>
	public ListedValueRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		return userAgent.Contains(ResourceStrings.Get(1056159097));
	}

	/// <summary>
	/// Returns the user agent string if it is known, the default value otherwise
	/// </summary>
	protected override string ResolveName(string userAgent)
	{
		// Only an exact, case-sensitive member of the known list passes; anything else, even a
		// near match, gets the default name.
		if (!GetUserAgents().Contains(userAgent))
		{
			return ResourceStrings.Get(1056093739);
		}

		return userAgent;
	}
}
