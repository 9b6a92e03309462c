using System;

/// <summary>
/// Creates ordinal string predicates
/// </summary>
internal static class Predicates
{
	/// <summary>
	/// Accepts strings containing the token
	/// </summary>
	public static Predicate<string> CreateContainsPredicate(string token)
	{
		return candidate => candidate.IndexOf(token, StringComparison.Ordinal) >= 0;
	}

	/// <summary>
	/// Accepts strings equal to the value
	/// </summary>
	public static Predicate<string> CreateEqualityPredicate(string value)
	{
		return candidate => string.Equals(candidate, value, StringComparison.Ordinal);
	}

	/// <summary>
	/// Accepts strings ending with the suffix
	/// </summary>
	public static Predicate<string> CreateSuffixPredicate(string suffix)
	{
		return candidate => candidate.EndsWith(suffix, StringComparison.Ordinal);
	}
}
