using System.Collections.Generic;

/// <summary>
/// Applies its normalizers in the order they were given
/// </summary>
internal sealed class NormalizerChain : INormalizerChain
{
	private readonly List<Normalizer> _normalizers;

	/// <summary>
	/// Initializes a new instance of the <see cref="NormalizerChain"/> class
	/// </summary>
	public NormalizerChain(params Normalizer[] normalizers)
	{
		_normalizers = new List<Normalizer>(normalizers);
	}

	/// <summary>
	/// Returns a new chain with the normalizer added at the end
	/// </summary>
	public INormalizerChain Append(Normalizer normalizer)
	{
		List<Normalizer> normalizers = new List<Normalizer>(_normalizers);
		normalizers.Add(normalizer);
		return new NormalizerChain(normalizers.ToArray());
	}

	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	public string Apply(string userAgent)
	{
		foreach (Normalizer normalizer in _normalizers)
		{
			userAgent = normalizer.Apply(userAgent);
		}

		return userAgent;
	}
}
