using System;
using System.Collections.Generic;

/// <summary>
/// Represents a rule which holds the devices of one family of user agent strings
/// </summary>
internal abstract class RuleBase
{
	private readonly Normalizer _normalizer;
	private readonly IDictionary<string, string> _devices = new Dictionary<string, string>();

	/// <summary>
	/// Initializes a new instance of the <see cref="RuleBase"/> class
	/// </summary>
	protected RuleBase(Normalizer normalizer)
	{
		_normalizer = normalizer;
	}

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public abstract bool Matches(string userAgent);

	/// <summary>
	/// Registers a device under its normalized user agent string
	/// </summary>
	public void Add(string userAgent, string id)
	{
		_devices[_normalizer.Apply(userAgent)] = id;
	}

	/// <summary>
	/// Returns the id of the device for the user agent string
	/// </summary>
	public string Lookup(string userAgent)
	{
		string normalized = _normalizer.Apply(userAgent);
		string id;

		// An exact known user agent string wins; otherwise the name resolved from it, and when
		// that names no known device, the label.
		if (_devices.TryGetValue(normalized, out id))
		{
			return id;
		}

		string name = ResolveName(normalized);

		if (name != null && _devices.TryGetValue(name, out id))
		{
			return id;
		}

		return GetLabel(normalized);
	}

	/// <summary>
	/// Gets the label for the user agent string
	/// </summary>
	protected virtual string GetLabel(string userAgent)
	{
		return ResourceStrings.Get(1056093739);
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected virtual string Transform(string userAgent)
	{
		return NearestMatchFinder.FindNearest(GetUserAgents(), userAgent, FirstTolerance(userAgent));
	}

	/// <summary>
	/// Gets the known user agent string that stands for the user agent string
	/// </summary>
	protected virtual string ResolveName(string userAgent)
	{
		return Transform(userAgent);
	}

	/// <summary>
	/// Gets the normalized user agent strings of the registered devices
	/// </summary>
	protected ICollection<string> GetUserAgents()
	{
		return _devices.Keys;
	}

	/// <summary>
	/// The end of the first product token, the position of the first '/'
	/// </summary>
	public static int FirstTolerance(string userAgent)
	{
		return IndexOfOccurrence(userAgent, "/", 1, 0);
	}

	/// <summary>
	/// The end of the second product token, the position of the second '/'
	/// </summary>
	public static int SecondTolerance(string userAgent)
	{
		return IndexOfOccurrence(userAgent, "/", 2, 0);
	}

	/// <summary>
	/// Returns the position of the given occurrence of the target from the start index on; the
	/// length of the string when there is no such occurrence or the start index is negative
	/// </summary>
	public static int IndexOfOccurrence(string userAgent, string target, int occurrence, int startIndex)
	{
		if (startIndex < 0)
		{
			return userAgent.Length;
		}

		int index = startIndex;

		for (int found = 1; ; found++)
		{
			index = userAgent.IndexOf(target, index, StringComparison.Ordinal);

			if (index < 0)
			{
				return userAgent.Length;
			}

			if (found == occurrence)
			{
				return index;
			}

			index += target.Length;
		}
	}
}
