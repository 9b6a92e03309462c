/*
 * Plain holder for one project's stored settings, passed between the configuration manager and the
 * connection manager. DefaultConfigurationManager fills every property, while the plugin's save
 * path sets only token and endpoint. DefaultRemoteConnectionManager compares username, password
 * and endpoint to decide whether a cached connection can be reused.
 */
namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// Configuration POCO representing a save configuration.
    /// This class is only for holding the configuration.
    /// </summary>
    public class ClientProjectConfiguration
    {
        /// <summary>
        /// Gets the authorization token to be used for authorizing calls
        /// on this connector. The authorization token does not need to be a string.
        /// </summary>
        public string AuthorizationToken { get; set; }

        /// <summary>
        /// Gets the server end point that will receive all the Quote operations.
        /// </summary>
        /// <remarks>
        /// Usually this will be an URL
        /// </remarks>
        public string SolvofenServerEndPoint { get; set; }
        // ReSharper disable once MemberCanBePrivate.Global

        public string ProjectName { get; set; }
        public ulong ProjectId { get; set; }

        public string AuthorizationUsername { get; set; }

        public string AuthorizationPassword { get; set; }
    }
}
