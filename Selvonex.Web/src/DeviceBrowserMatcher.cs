/*
 * Builds an ordered list of user agent rules, files each known device under the first rule whose
 * Matches accepts its user agent string, then wraps the list in a RuleSet for lookups. CreateRules
 * must run before the device loop because it also assigns the fallback rule that devices with an
 * empty user agent go to. Most rules get the plain chain, while a few get it extended by one extra
 * filter.
 */
using System.Collections.Generic;
using Selvonex.Web.BrowserCaps;

/// <summary>
/// Sorts the known devices into the matching rules
/// </summary>
internal sealed class DeviceBrowserMatcher
{
	private readonly INormalizerChain _chain;
	/// <summary>
	/// Set only by CreateRules to the last, catch-all rule, so devices without a user agent can be
	/// added to it directly.
	/// </summary>
	private FallbackRule _fallback;

	/// <summary>
	/// Initializes a new instance of the <see cref="DeviceBrowserMatcher"/> class
	/// </summary>
	public DeviceBrowserMatcher(INormalizerChain chain)
	{
		_chain = chain;
	}

	private Normalizer DefaultNormalizer()
	{
		// Returns the same chain object each time, so every rule built this way shares one
		// normalizer instance.
		return _chain;
	}

	/// <summary>
	/// Registers every device with the first rule that handles its user agent string
	/// </summary>
	public RuleSet MatchDevices(IEnumerable<DeviceInfo> devices)
	{
		// Builds a fresh rule list on every call and reassigns _fallback.
		IEnumerable<RuleBase> rules = CreateRules();

		foreach (DeviceInfo device in devices)
		{
			foreach (RuleBase rule in rules)
			{
				// Checked inside the rule loop, so it fires on the first rule and breaks: the
				// device gets an agent made of a resource prefix plus its Id and goes straight to
				// the fallback rule.
				if (string.IsNullOrEmpty(device.UserAgent))
				{
					device.UserAgent = ResourceStrings.Get(1056161392) + device.Id;
					_fallback.Add(device.UserAgent, device.Id);
					break;
				}

				// First match wins, and the last rule accepts everything, so each device with a
				// non-empty agent lands in exactly one rule.
				if (rule.Matches(device.UserAgent))
				{
					rule.Add(device.UserAgent, device.Id);
					break;
				}
			}
		}

		return new RuleSet(rules);
	}

	private INormalizerChain ChainWith(Normalizer normalizer)
	{
		return _chain.Append(normalizer);
	}

	private IEnumerable<RuleBase> CreateRules()
	{
		ICollection<RuleBase> rules = new List<RuleBase>();
		rules.Add(new SlashSeparatedRule(DefaultNormalizer()));
		rules.Add(new AuxiliaryPrefixRule(DefaultNormalizer()));
		rules.Add(new LabelRule(DefaultNormalizer()));
		rules.Add(new ConditionalOffsetRule(DefaultNormalizer()));
		rules.Add(new CompositeRule(DefaultNormalizer()));
		rules.Add(new LookupRule(DefaultNormalizer()));
		rules.Add(new ProbePrefixRule(DefaultNormalizer()));
		rules.Add(new VariantPrefixRule(DefaultNormalizer()));
		rules.Add(new MultiSuffixRule(DefaultNormalizer()));
		rules.Add(new SimplePrefixRule(DefaultNormalizer()));
		rules.Add(new ProbeRule(DefaultNormalizer()));
		rules.Add(new SimpleStartsWithRule(DefaultNormalizer()));
		rules.Add(new PrefixOnlyRule(DefaultNormalizer()));
		rules.Add(new PrefixOrStartsRule(DefaultNormalizer()));
		rules.Add(new ConditionalRule(DefaultNormalizer()));
		rules.Add(new KnownPrefixRule(DefaultNormalizer()));
		rules.Add(new ExtendedPrefixRule(DefaultNormalizer()));
		rules.Add(new HeaderPrefixRule(DefaultNormalizer()));
		rules.Add(new EitherPrefixRule(DefaultNormalizer()));
		rules.Add(new EarlyRule(DefaultNormalizer()));
		rules.Add(new PrefixRule(DefaultNormalizer()));
		rules.Add(new DefaultPrefixRule(DefaultNormalizer()));
		rules.Add(new StartsWithSuggestRule(DefaultNormalizer()));
		rules.Add(new StartsOrStartsRule(DefaultNormalizer()));
		rules.Add(new PrefixOrContainsRule(DefaultNormalizer()));
		rules.Add(new EntryRule(DefaultNormalizer()));
		rules.Add(new ContainsKeyRule(DefaultNormalizer()));
		rules.Add(new SpecialCaseRule(DefaultNormalizer()));
		rules.Add(new ListedValueRule(DefaultNormalizer()));
		rules.Add(new StartsWithRule(DefaultNormalizer()));
		rules.Add(new BaseContainsRule(DefaultNormalizer()));
		rules.Add(new ContainsRule(DefaultNormalizer()));
		rules.Add(new LabelTableRule(DefaultNormalizer()));
		rules.Add(new MarkerRule(ChainWith(new TrailingSegmentFilter())));
		rules.Add(new ContainsMarkerRule(ChainWith(new VersionSuffixFilter())));
		rules.Add(new ValidationRule(DefaultNormalizer()));
		rules.Add(new ReplacementRule(DefaultNormalizer()));
		rules.Add(new ConditionalContainsRule(ChainWith(new GroupJoinFilter())));
		rules.Add(new TokenRule(ChainWith(new TokenExtractor())));
		rules.Add(new ConditionalPrefixRule(ChainWith(new MatchExtractor())));
		// Added last because its Matches is always true, so any rule placed after it would never
		// be reached.
		_fallback = new FallbackRule(DefaultNormalizer());
		rules.Add(_fallback);
		return rules;
	}
}
