using System.Net;
using Selvonex.Web.Authorization;
using Selvonex.Web.Remoting;
using SOLVOFEN.SharedData;

namespace SOLVOFEN.WebClient
{
	/// <summary>
	/// Keeps one shared proxy and rebuilds it only when the configured credentials change or a new
	/// connection is forced.
	/// </summary>
	public static class RemoteConnection
	{
		private static bool _registered = false;
		private static readonly WsseClient _wsseClient = new WsseClient();
		private static IRpcMethods _methods;
		private static string _oldUsername = "k";
		private static string _oldPassword = "j";

		/// <summary>
		/// Double-checked under the lock so the WSSE module is registered with
		/// AuthenticationManager at most once per process.
		/// </summary>
		private static void InitAuthentication()
		{
			if (_registered) return;

			lock (_wsseClient)
			{
				if (_registered) return;

				var modules = AuthenticationManager.RegisteredModules;
				// If the same module is already registered this returns without setting
				// _registered, so the scan is repeated on later calls.
				while (modules.MoveNext())
					if (modules.Current == (object)_wsseClient) return;
							
				AuthenticationManager.Register(_wsseClient);
				_registered = true;
			}
		}

        public static IRpcMethods Create(bool forceNewConnection = false)
        {
            InitAuthentication();

            var clientConf = ClientConfiguration.Data;

            var username = clientConf.AuthorizationUsername;
            var password = clientConf.AuthorizationPassword;

            // Reuses the cached proxy only while username and password still match the
            // configuration.
            if (!forceNewConnection && _methods != null && _oldUsername.Equals(username) && _oldPassword.Equals(password))
                return _methods;

            _oldUsername = username;
            _oldPassword = password;

            // A missing username or password falls back to an empty credential rather than a
            // partial one.
            var credential = string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password)
                ? new NetworkCredential()
                : new NetworkCredential(username, password);

            _methods =
                RemoteProxyFactory.Create<IRpcMethods>(clientConf.SolvofenServerEndPoint, credential);

            return _methods;
        }
    }
}
