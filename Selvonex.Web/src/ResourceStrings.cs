/// <summary>
/// Stand-in for the library's hidden strings. The real strings are hidden from readers of the
/// code and are not recovered here: each id gives a distinct opaque placeholder, a literal regex
/// that no real text contains, so the static tables and patterns load and no key repeats. What
/// depends on these strings (the entity table, the patterns of WebUtilities, the markers of the
/// user agent rules) cannot give its real results.
/// </summary>
internal static class ResourceStrings
{
	/// <summary>
	/// Returns the placeholder of the given id
	/// </summary>
	public static string Get(int id)
	{
		return "~hidden~" + id + "~";
	}

	/// <summary>
	/// Returns the placeholder of the given id
	/// </summary>
	public static string fw(int id)
	{
		return Get(id);
	}
}
