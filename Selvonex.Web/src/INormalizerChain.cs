/// <summary>
/// Represents normalizers applied one after another
/// </summary>
internal interface INormalizerChain : Normalizer
{
	/// <summary>
	/// Returns a new chain with the normalizer added at the end; this chain stays as it is
	/// </summary>
	INormalizerChain Append(Normalizer normalizer);
}
