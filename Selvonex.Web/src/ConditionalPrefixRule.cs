/// <summary>
/// Represents a validating rule for user agent strings with a given prefix and marker
/// </summary>
internal sealed class ConditionalPrefixRule : Validator
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ConditionalPrefixRule"/> class
	/// </summary>
	public ConditionalPrefixRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	protected override bool IsApplicable(string userAgent)
	{
		// Needs both the shared prefix and its own marker; ConditionalContainsRule tests the same
		// prefix with another marker.
		return userAgent.StartsWith(ResourceStrings.Get(1056158138))
			&& userAgent.Contains(ResourceStrings.Get(1056160961));
	}
}
