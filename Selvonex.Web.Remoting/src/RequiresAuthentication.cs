using System;

namespace Selvonex.Web.Remoting
{
	/// <summary>
	/// Use with Remote methods that require authentication.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RequiresAuthentication : Attribute
	{
	}
}
