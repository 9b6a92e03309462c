/// <summary>
/// Finds the matching segment of a user agent string
/// </summary>
internal sealed class PatternMatcher
{
	private readonly string _start;
	private readonly int _occurrence;
	private readonly string _until;

	/// <summary>
	/// Initializes a new instance of the <see cref="PatternMatcher"/> class
	/// </summary>
	public PatternMatcher(string start, int occurrence, string until)
	{
		_start = start;
		_occurrence = occurrence;
		_until = until;
	}

	/// <summary>
	/// Finds the position of the segment in the user agent string
	/// </summary>
	public int FindSegment(string userAgent)
	{
		// IndexOf gives -1 when the until string does not occur, and that value is passed on
		// unchanged as the bound.
		return RuleBase.IndexOfOccurrence(userAgent, _start, _occurrence, userAgent.IndexOf(_until));
	}
}
