using System;
using System.Collections.Generic;

/// <summary>
/// Finds the candidate sharing the longest prefix with a user agent string
/// </summary>
internal static class NearestMatchFinder
{
	/// <summary>
	/// Returns the candidate with the longest common prefix, if that prefix is at least the
	/// tolerance long; the first such candidate wins a tie, null when none qualifies
	/// </summary>
	public static string FindNearest(IEnumerable<string> candidates, string userAgent, int tolerance)
	{
		string best = null;
		int bestLength = -1;

		foreach (string candidate in candidates)
		{
			int length = CommonPrefixLength(candidate, userAgent);

			if (length >= tolerance && length > bestLength)
			{
				best = candidate;
				bestLength = length;
			}
		}

		return best;
	}

	private static int CommonPrefixLength(string first, string second)
	{
		int max = Math.Min(first.Length, second.Length);
		int length = 0;

		while (length < max && first[length] == second[length])
		{
			length++;
		}

		return length;
	}
}
