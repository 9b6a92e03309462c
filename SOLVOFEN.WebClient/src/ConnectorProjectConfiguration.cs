/*
 * Serializable per-project entry that the plugin's GetConfiguration builds from each stored
 * project configuration and puts in ConnectorConfiguration.Projects. It copies token, endpoint,
 * name and id but has no username or password, so credentials stay out of the configuration
 * returned to callers.
 */
using System;

namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// Configuration POCO representing a save configuration
    /// This class is only for holding the configuration.
    /// </summary>
    [Serializable]
    public sealed class ConnectorProjectConfiguration
    {
        /// <summary>
        /// Gets the authorization token to be used for authorizing calls
        /// on this connector. The authorization token does not need to be a string.
        /// The calling client must be aware on how to assign the header
        /// in order to correctly use the toke.
        /// </summary>
        public string AuthorizationToken { get; set; }

        /// <summary>
        /// Gets the server end point that will receive all the Quote operations.
        /// </summary>
        /// <remarks>
        /// Usually this will be an URL
        /// </remarks>
        public string SolvofenServerEndPoint { get; set; }

        public string ProjectName { get; set; }
        public ulong ProjectId { get; set; }
    }
}
