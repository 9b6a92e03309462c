/*
 * Creates and caches server proxies per project, authenticating with the username and password
 * from the configuration manager. Before any proxy is made, a shared WsseClient is registered once
 * with the .NET AuthenticationManager. A cached proxy is reused while its stored credentials and
 * endpoint still match the current configuration; otherwise, or when forced, a new proxy replaces
 * the cache entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Selvonex.Web.Authorization;
using SOLVOFEN.SharedData;

namespace SOLVOFEN.WebClient
{
    public class DefaultRemoteConnectionManager : IRemoteConnectionManager
    {
        private static readonly WsseClient WsseClient = new WsseClient();
        private static bool _registered;
        /// <summary>
        /// Per project id, holds the configuration a proxy was built from, paired with that proxy,
        /// for the reuse check.
        /// </summary>
        private readonly IDictionary<ulong, KeyValuePair<ClientProjectConfiguration, IRpcMethods>> _configurationCache;
        private readonly IConfigurationManager _configurationManager;

        public DefaultRemoteConnectionManager(IConfigurationManager configurationManager)
        {
            _configurationManager = configurationManager;
            _configurationCache = new Dictionary<ulong, KeyValuePair<ClientProjectConfiguration, IRpcMethods>>();
        }

        private static void InitAuthentication()
        {
            if (_registered) return;
            lock (WsseClient)
            {
                if (_registered) return;
                var modules = AuthenticationManager.RegisteredModules;
                while (modules.MoveNext())
                {
                    // If the module is already registered, this returns without setting
                    // _registered, so the list is scanned again on later calls.
                    if (modules.Current == WsseClient) return;
                }

                AuthenticationManager.Register(WsseClient);
                _registered = true;
            }
        }

        private bool UseExistingConnection(ulong projectId, ClientProjectConfiguration newConfiguration)
        {
            if (!_configurationCache.ContainsKey(projectId)) return false;
            var current = _configurationCache[projectId];
            // The token is not compared, only username, password and endpoint. Example: a cached
            // proxy for project 7 is reused until the stored password changes.
            return current.Value != null
                && string.Equals(current.Key.AuthorizationUsername, newConfiguration.AuthorizationUsername)
                && string.Equals(current.Key.AuthorizationPassword, newConfiguration.AuthorizationPassword)
                && string.Equals(current.Key.SolvofenServerEndPoint, newConfiguration.SolvofenServerEndPoint);
        }

        public IRpcMethods Create(ulong projectId, bool forceNewConnection = false, string solvofenServerEndPoint = null)
        {
            InitAuthentication();
            var clientConfiguration = _configurationManager.GetConfiguration(projectId);
            // A forced call skips reuse but still overwrites the cache entry below.
            if (!forceNewConnection && UseExistingConnection(projectId, clientConfiguration)) return _configurationCache[projectId].Value;

            var credentials = new NetworkCredential
            {
                UserName = clientConfiguration.AuthorizationUsername,
                Password = clientConfiguration.AuthorizationPassword
            };
            // An explicit endpoint overrides the stored one, as SaveConfiguration does when it
            // validates a new endpoint.
            var endPoint = solvofenServerEndPoint ?? clientConfiguration.SolvofenServerEndPoint;
            var result = Selvonex.Web.Remoting.RemoteProxyFactory.Create<IRpcMethods>(endPoint, credentials);
            
            _configurationCache[projectId] = new KeyValuePair<ClientProjectConfiguration, IRpcMethods>(clientConfiguration, result);
            return _configurationCache[projectId].Value;
        }
    }
}
