namespace Selvonex.Web.Remoting
{
	/// <summary>
	/// Marks an interface whose methods are called on a remote server through RemoteProxyFactory.
	/// </summary>
	public interface IRemote
	{
	}
}
