/// <summary>
/// Represents a rule for user agent strings starting with a given prefix
/// </summary>
internal sealed class ProbePrefixRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ProbePrefixRule"/> class
	/// </summary>
	public ProbePrefixRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		// Only a prefix test; the lookup itself is left to RuleBase.
		return userAgent.StartsWith(ResourceStrings.Get(1056161020));
	}
}
