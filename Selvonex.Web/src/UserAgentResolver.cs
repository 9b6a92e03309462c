using System;
using System.Web;
using System.Collections.Generic;

/// <summary>
/// Finds the user agent string of a request
/// </summary>
internal static class UserAgentResolver
{
	private static readonly List<Func<HttpRequest, string>> _checkers;

	/// <summary>
	/// Type initializer
	/// </summary>
	static UserAgentResolver()
	{
		// The order sets priority: the query string overrides every header, and the User-Agent
		// header is consulted last.
		_checkers = new List<Func<HttpRequest, string>>();
		_checkers.Add(_CheckQueryString);
		_checkers.Add(_CheckWapProfile);
		_checkers.Add(_CheckXOperaMiniPhoneUA);
		_checkers.Add(_CheckUserAgent);
	}

	/// <summary>
	/// Returns the first non-empty user agent string found in the request
	/// </summary>
	public static string Resolve(HttpRequest request)
	{
		string user_agent=string.Empty;

		foreach(var check in _checkers)
		{

			user_agent=check(request);

			// Null and empty both mean not found. If every check fails, the last result is
			// returned, which may be null.
			if(!string.IsNullOrEmpty(user_agent)) break;
		}

		return user_agent;
	}

	#region Spying Methods

	// <summary>
	// Checks the profile header.
	// </summary>
	private static string _CheckWapProfile(HttpRequest request)
	{
		// Only the presence of the profile header matters: any non-empty value yields one fixed
		// string, not the header's own value.
		string x_wap_profile=request.Headers[ResourceStrings.Get(1056161075)];

		if(!string.IsNullOrEmpty(x_wap_profile))
		{
			return ResourceStrings.Get(1056161035);
		}

		return null;
	}

	// <summary>
	// Checks the "User-Agent" header.
	// </summary>
	private static string _CheckUserAgent(HttpRequest request)
	{
		return request.UserAgent;
	}

	// <summary>
	// Checks the alternative user agent header.
	// </summary>
	private static string _CheckXOperaMiniPhoneUA(HttpRequest request)
	{
		return request.Headers[ResourceStrings.Get(1056160989)];
	}

	/// <summary>
	/// Checks the query string.
	/// </summary>
	private static string _CheckQueryString(HttpRequest request)
	{
		return request.QueryString[ResourceStrings.Get(1056160982)];
	}

	#endregion
}
