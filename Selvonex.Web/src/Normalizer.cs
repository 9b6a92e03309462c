/// <summary>
/// Represents a step which normalizes a user agent string before it is stored or looked up
/// </summary>
internal interface Normalizer
{
	/// <summary>
	/// Normalizes the user agent string
	/// </summary>
	string Apply(string userAgent);
}
