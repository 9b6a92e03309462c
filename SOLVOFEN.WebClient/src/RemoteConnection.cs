using System.Net;
using Selvonex.Web.Authorization;
using Selvonex.Web.Remoting;
using SOLVOFEN.SharedData;

namespace SOLVOFEN.WebClient
{
	/// <summary>
	/// Keeps one shared proxy and rebuilds it only when the configured credentials or endpoint
	/// change or a new connection is forced; requests check and rebuild it one at a time.
	/// </summary>
	public static class RemoteConnection
	{
		private static bool _registered = false;
		private static readonly WsseClient _wsseClient = new WsseClient();
		private static IRpcMethods _methods;
		private static string _oldUsername = "k";
		private static string _oldPassword = "j";
		private static string _oldEndPoint;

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
					if (modules.Current == _wsseClient) return;
							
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

            lock (_wsseClient)
            {
                // Reuses the cached proxy only while username, password and endpoint still match
                // the configuration.
                if (!forceNewConnection && _methods != null && string.Equals(_oldUsername, username) && string.Equals(_oldPassword, password) && string.Equals(_oldEndPoint, clientConf.SolvofenServerEndPoint))
                    return _methods;

                _oldUsername = username;
                _oldPassword = password;
                _oldEndPoint = clientConf.SolvofenServerEndPoint;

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
}
