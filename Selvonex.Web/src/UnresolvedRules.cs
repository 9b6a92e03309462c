/// <summary>
/// Represents a rule whose markers were hidden strings of the library. They are not recovered
/// here, so the rule has nothing of its own to test: it matches no user agent string and lets
/// every one fall to the rules after it.
/// </summary>
internal abstract class UnresolvedRule : RuleBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="UnresolvedRule"/> class
	/// </summary>
	protected UnresolvedRule(Normalizer normalizer)
		: base(normalizer)
	{ }

	/// <summary>
	/// Determines whether the user agent string can be handled by this rule
	/// </summary>
	public override bool Matches(string userAgent)
	{
		return false;
	}
}

// The rules DeviceBrowserMatcher names whose markers are not known.

internal sealed class SlashSeparatedRule : UnresolvedRule
{
	public SlashSeparatedRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class AuxiliaryPrefixRule : UnresolvedRule
{
	public AuxiliaryPrefixRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class LabelRule : UnresolvedRule
{
	public LabelRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class ConditionalOffsetRule : UnresolvedRule
{
	public ConditionalOffsetRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class MultiSuffixRule : UnresolvedRule
{
	public MultiSuffixRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class SimplePrefixRule : UnresolvedRule
{
	public SimplePrefixRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class SimpleStartsWithRule : UnresolvedRule
{
	public SimpleStartsWithRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class PrefixOrStartsRule : UnresolvedRule
{
	public PrefixOrStartsRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class ConditionalRule : UnresolvedRule
{
	public ConditionalRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class KnownPrefixRule : UnresolvedRule
{
	public KnownPrefixRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class EarlyRule : UnresolvedRule
{
	public EarlyRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class PrefixRule : UnresolvedRule
{
	public PrefixRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class DefaultPrefixRule : UnresolvedRule
{
	public DefaultPrefixRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class StartsWithSuggestRule : UnresolvedRule
{
	public StartsWithSuggestRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class StartsOrStartsRule : UnresolvedRule
{
	public StartsOrStartsRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class PrefixOrContainsRule : UnresolvedRule
{
	public PrefixOrContainsRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class EntryRule : UnresolvedRule
{
	public EntryRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class StartsWithRule : UnresolvedRule
{
	public StartsWithRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class BaseContainsRule : UnresolvedRule
{
	public BaseContainsRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class ContainsRule : UnresolvedRule
{
	public ContainsRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class ValidationRule : UnresolvedRule
{
	public ValidationRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class ReplacementRule : UnresolvedRule
{
	public ReplacementRule(Normalizer normalizer) : base(normalizer) { }
}

internal sealed class TokenRule : UnresolvedRule
{
	public TokenRule(Normalizer normalizer) : base(normalizer) { }
}
