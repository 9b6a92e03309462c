using System.Collections.Generic;

/// <summary>
/// Holds the rules in the order in which they are tried
/// </summary>
internal sealed class RuleSet
{
	private readonly ICollection<RuleBase> _rules;

	/// <summary>
	/// Initializes a new instance of the <see cref="RuleSet"/> class
	/// </summary>
	public RuleSet(IEnumerable<RuleBase> rules)
	{
		// Copied into a new list, so the order is fixed at construction.
		_rules = new List<RuleBase>(rules);
	}

	/// <summary>
	/// Returns the result of the first rule that handles the user agent string, or null
	/// </summary>
	public string FindFirst(string userAgent)
	{
		foreach (RuleBase rule in _rules)
		{
			if (rule.Matches(userAgent))
			{
				return rule.Lookup(userAgent);
			}
		}

		// Reached only if no rule matches; with FallbackRule last, as DeviceBrowserMatcher builds
		// it, this does not happen.
		return null;
	}
}
