/*
 * Labels user agent strings that contain either of two markers by pulling a model string out with
 * a regular expression and looking it up in a fixed table built once for the type. The model comes
 * from the first capture group. The first table key accepted by the suffix predicate built from
 * that model then gives the label. A miss on either step yields the same default label.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Represents a rule which labels user agent strings through a lookup table
/// </summary>
internal sealed class LookupRule : RuleBase
{
	/// <summary>
	/// Built once in the type initializer. Dictionary.Add throws on a duplicate key, so the
	/// resource keys must all differ or the type fails to load.
	/// </summary>
	private static readonly IDictionary<string, string> _labels = CreateLabels();

	private static readonly Regex _modelPattern = new Regex(
		ResourceStrings.Get(1056160772),
		RegexOptions.Compiled | RegexOptions.CultureInvariant);

	/// <summary>
	/// Initializes a new instance of the <see cref="LookupRule"/> class
	/// </summary>
	public LookupRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		return userAgent.Contains(ResourceStrings.Get(1056160075))
			|| userAgent.Contains(ResourceStrings.Get(1056160090));
	}

	/// <summary>
	/// Gets the label for the user agent string
	/// </summary>
	protected override string GetLabel(string userAgent)
	{
		string model = ExtractModel(userAgent);

		if (model == null)
		{
			return ResourceStrings.Get(1056093739);
		}

		// Keys are tried in the dictionary's enumeration order, so if several keys are accepted,
		// which label wins depends on that order.
		string key = Enumerables.FirstMatch<string>(_labels.Keys, Predicates.CreateSuffixPredicate(model));

		if (key == null)
		{
			return ResourceStrings.Get(1056093739);
		}

		return _labels[key];
	}

	private static string ExtractModel(string userAgent)
	{
		Match match = _modelPattern.Match(userAgent);

		if (!match.Success)
		{
			return null;
		}

		// A match whose first group did not take part gives an empty string here, not null.
		return match.Groups[1].Value;
	}

	private static IDictionary<string, string> CreateLabels()
	{
		IDictionary<string, string> labels = new Dictionary<string, string>();
		labels.Add(ResourceStrings.Get(1056160169), ResourceStrings.Get(1056160176));
		labels.Add(ResourceStrings.Get(1056160146), ResourceStrings.Get(1056160152));
		labels.Add(ResourceStrings.Get(1056160197), ResourceStrings.Get(1056160203));
		labels.Add(ResourceStrings.Get(1056160311), ResourceStrings.Get(1056160317));
		labels.Add(ResourceStrings.Get(1056160281), ResourceStrings.Get(1056160367));
		labels.Add(ResourceStrings.Get(1056160331), ResourceStrings.Get(1056160337));
		labels.Add(ResourceStrings.Get(1056160445), ResourceStrings.Get(1056160387));
		labels.Add(ResourceStrings.Get(1056160495), ResourceStrings.Get(1056160501));
		labels.Add(ResourceStrings.Get(1056160465), ResourceStrings.Get(1056160551));
		labels.Add(ResourceStrings.Get(1056160515), ResourceStrings.Get(1056160521));
		labels.Add(ResourceStrings.Get(1056160629), ResourceStrings.Get(1056160635));
		labels.Add(ResourceStrings.Get(1056160679), ResourceStrings.Get(1056160685));
		labels.Add(ResourceStrings.Get(1056160649), ResourceStrings.Get(1056160656));
		labels.Add(ResourceStrings.Get(1056160754), ResourceStrings.Get(1056160761));
		labels.Add(ResourceStrings.Get(1056160731), ResourceStrings.Get(1056160802));
		return labels;
	}
}
