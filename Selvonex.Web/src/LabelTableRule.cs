using System.Collections.Generic;

/// <summary>
/// Represents a rule which labels known user agent strings through a table
/// </summary>
internal sealed class LabelTableRule : RuleBase
{
	/// <summary>
	/// An instance field filled in the constructor, so each rule object builds its own copy of the
	/// table.
	/// </summary>
	private readonly IDictionary<string, string> _labels = new Dictionary<string, string>();

	/// <summary>
	/// Initializes a new instance of the <see cref="LabelTableRule"/> class
	/// </summary>
	public LabelTableRule(Normalizer normalizer)
		: base(normalizer)
	{
		InitializeLabels();
	}

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		return userAgent.Contains(ResourceStrings.Get(1056161186));
	}

	/// <summary>
	/// Gets the label for the user agent string
	/// </summary>
	protected override string GetLabel(string userAgent)
	{
		// The equality predicate means only an exact key gets a label; everything else gets the
		// shared default.
		string key = Enumerables.FirstMatch<string>(_labels.Keys, Predicates.CreateEqualityPredicate(userAgent));

		if (key == null)
		{
			return ResourceStrings.Get(1056093739);
		}

		return _labels[key];
	}

	/// <summary>
	/// Gets the closest known user agent string
	/// </summary>
	protected override string Transform(string userAgent)
	{
		// The tolerance is the position FindSegment returns, bounded by where this rule's marker
		// occurs. This follows ContainsKeyRule, but with a different start string.
		int tolerance = PatternFactory.Create(ResourceStrings.Get(1056093701))
			.CreateMatcher(ResourceStrings.Get(1056161186))
			.FindSegment(userAgent);

		return NearestMatchFinder.FindNearest(GetUserAgents(), userAgent, tolerance);
	}

	private void InitializeLabels()
	{
		_labels.Add(ResourceStrings.Get(1056093477), ResourceStrings.Get(1056093490));
		_labels.Add(ResourceStrings.Get(1056093456), ResourceStrings.Get(1056093549));
		_labels.Add(ResourceStrings.Get(1056093515), ResourceStrings.Get(1056093528));
		_labels.Add(ResourceStrings.Get(1056093574), ResourceStrings.Get(1056093587));
		// Dictionary.Add throws on a repeated key, so a collision here makes the constructor fail.
		_labels.Add(ResourceStrings.Get(1056161201), ResourceStrings.Get(1056161166));
	}
}
