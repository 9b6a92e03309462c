/// <summary>
/// Builds a pattern matcher from a start string
/// </summary>
internal sealed class PatternBuilder
{
	private readonly string _start;

	/// <summary>
	/// Initializes a new instance of the <see cref="PatternBuilder"/> class
	/// </summary>
	public PatternBuilder(string start)
	{
		_start = start;
	}

	/// <summary>
	/// Creates a matcher which searches up to the given string
	/// </summary>
	public PatternMatcher CreateMatcher(string until)
	{
		// Occurrence is always 1 for matchers built here.
		return new PatternMatcher(_start, 1, until);
	}
}
