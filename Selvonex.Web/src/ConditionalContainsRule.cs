/// <summary>
/// Represents a validating rule for user agent strings with a given prefix and marker
/// </summary>
internal sealed class ConditionalContainsRule : Validator
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ConditionalContainsRule"/> class
	/// </summary>
	public ConditionalContainsRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	protected override bool IsApplicable(string userAgent)
	{
		// Both conditions are required. The prefix is the one FallbackRule and
		// ConditionalPrefixRule also test, but the marker here differs.
		return userAgent.StartsWith(ResourceStrings.Get(1056158138))
			&& userAgent.Contains(ResourceStrings.Get(1056160120));
	}
}
