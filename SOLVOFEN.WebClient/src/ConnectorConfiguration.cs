using System;
using System.Collections.Generic;
using SOLVOFEN.SharedData.POCOs;

namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// Configuration POCO representing a save configuration
    /// This class is only for holding the configuration.
    /// </summary>
    [Serializable]
    public sealed class ConnectorConfiguration
    {
        /// <summary>
        /// Gets the current user name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets the authorization token to be used for authorizing calls
        /// on this connector. The authorization token does not need to be a string.
        /// The calling client must be aware on how to assign the header
        /// in order to correctly use the toke.
        /// </summary>
        [NonSerialized]
        public string AuthorizationToken;

        /// <summary>
        /// Gets the server end point that will receive all the Quote operations.
        /// </summary>
        /// <remarks>
        /// Usually this will be an URL
        /// </remarks>
        [NonSerialized]
        public string SolvofenServerEndPoint;

        /// <summary>
        /// Gets a list of all source languages.
        /// </summary>
        public IEnumerable<NameIDPair> SourceLanguages { get; set; }

        /// <summary>
        /// Gets a list of available target languages.
        /// </summary>
        public IEnumerable<NameIDPair> TargetLanguages { get; set; }

        /// <summary>
        /// Gets however this connector is going to associate ELMERIA TIMS projects with connector projects.
        /// </summary>
        public IEnumerable<ConnectorProjectConfiguration> Projects { get; set; }

        /// <summary>
        /// Gets the list of languages XLT names available in this client.
        /// </summary>
        [NonSerialized]
        public IEnumerable<LanguageXlt> LanguagesXlt;

        /// <summary>
        /// Gets the list of available document browser panes, such as "Navigation" or "Preview".
        /// </summary>
        public IEnumerable<NameIDPair> DocumentBrowserPanes { get; set; }
    }
}
