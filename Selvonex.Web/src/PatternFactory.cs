/// <summary>
/// Creates pattern builders
/// </summary>
internal static class PatternFactory
{
	/// <summary>
	/// Creates a pattern builder starting at the given string
	/// </summary>
	public static PatternBuilder Create(string start)
	{
		// A new builder on every call; nothing is cached or shared.
		return new PatternBuilder(start);
	}
}
