using System;
using System.Collections.Generic;

/// <summary>
/// Finds the closest string by edit distance
/// </summary>
internal static class SuggestionHelper
{
	/// <summary>
	/// Computes the edit distance of two strings, giving up once it exceeds the threshold
	/// </summary>
	private static int Distance(string source, string target, int threshold)
	{
		if (source == null || target == null)
		{
			throw new ArgumentException(ResourceStrings.Get(1056159205));
		}

		// A zero threshold means only an exact match counts: 0 when equal, int.MaxValue otherwise.
		if (threshold == 0)
		{
			return source.Equals(target) ? 0 : int.MaxValue;
		}

		int sourceLength = source.Length;
		int targetLength = target.Length;

		if (sourceLength == 0)
		{
			return targetLength;
		}

		if (targetLength == 0)
		{
			return sourceLength;
		}

		int[] previous = new int[sourceLength + 1];
		int[] current = new int[sourceLength + 1];

		for (int i = 0; i <= sourceLength; i++)
		{
			previous[i] = i;
		}

		for (int j = 1; j <= targetLength; j++)
		{
			char targetChar = target[j - 1];
			current[0] = j;

			for (int i = 1; i <= sourceLength; i++)
			{
				int cost = source[i - 1] == targetChar ? 0 : 1;
				current[i] = Math.Min(Math.Min(current[i - 1] + 1, previous[i] + 1), previous[i - 1] + cost);

				// Gives up on the diagonal once cell (i, i) exceeds threshold + 3. For example,
				// threshold 5 stops at 9 and returns int.MaxValue.
				if (i == j && current[i] > threshold + 3)
				{
					return int.MaxValue;
				}
			}

			int[] swap = previous;
			previous = current;
			current = swap;
		}

		return previous[sourceLength];
	}

	/// <summary>
	/// Returns the candidate closest to the user agent string within the given tolerance
	/// </summary>
	public static string FindClosest(IEnumerable<string> candidates, string userAgent, int tolerance)
	{
		string best = null;
		// A candidate must be strictly closer than the tolerance to replace the best one.
		int bestDistance = tolerance;
		int distance = userAgent.Length;

		IEnumerator<string> enumerator = candidates.GetEnumerator();

		// Stops after an exact match. An empty user agent starts at 0, so the loop never runs and
		// null is returned.
		while (enumerator.MoveNext() && distance > 0)
		{
			string candidate = enumerator.Current;

			// A length gap larger than the tolerance already rules the candidate out, so the
			// distance is not computed.
			if (Math.Abs(candidate.Length - userAgent.Length) <= tolerance)
			{
				distance = Distance(candidate, userAgent, tolerance);

				// The == 0 test lets an exact match win even when the tolerance is 0, where 0 < 0
				// fails.
				if (distance < bestDistance || distance == 0)
				{
					bestDistance = distance;
					best = candidate;
				}
			}
		}

		return best;
	}
}
