using System;
using System.Collections.Generic;

/// <summary>
/// Filters sequences with predicates
/// </summary>
internal static class Enumerables
{
	/// <summary>
	/// Returns every item the predicate accepts, in order
	/// </summary>
	public static ICollection<T> FilterAll<T>(IEnumerable<T> items, Predicate<T> predicate)
	{
		List<T> result = new List<T>();

		foreach (T item in items)
		{
			if (predicate(item))
			{
				result.Add(item);
			}
		}

		return result;
	}

	/// <summary>
	/// Returns the first item the predicate accepts, or the default value
	/// </summary>
	public static T FirstMatch<T>(IEnumerable<T> items, Predicate<T> predicate)
	{
		foreach (T item in items)
		{
			if (predicate(item))
			{
				return item;
			}
		}

		return default(T);
	}
}
