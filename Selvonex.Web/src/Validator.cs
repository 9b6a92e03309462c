/// <summary>
/// Represents a rule whose match is decided by one applicability test
/// </summary>
internal abstract class Validator : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Validator"/> class
	/// </summary>
	protected Validator(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		return IsApplicable(userAgent);
	}

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	protected abstract bool IsApplicable(string userAgent);
}
