/*
 * Stores one project configuration through ClientConfiguration.Data, mapping it to and from
 * ClientProjectConfiguration. Project ids are accepted but do not select between records.
 */
using System.Collections.Generic;
using System.Linq;

namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// Implements an example storage system for the configuration.
    /// This example configuration storage uses the ClientConfiguration.cs
    /// class to manage the configurations.
    /// </summary>
    public class DefaultConfigurationManager : IConfigurationManager
    {
        public IEnumerable<ClientProjectConfiguration> GetConfigurations()
        {
            // This is an iterator method: the shared configuration is read when enumeration
            // starts, and exactly one item is yielded.
            var clientConfiguration = ClientConfiguration.Data;
            yield return new ClientProjectConfiguration
            {
                AuthorizationPassword = clientConfiguration.AuthorizationPassword,
                AuthorizationToken = clientConfiguration.AuthorizationToken,
                AuthorizationUsername = clientConfiguration.AuthorizationUsername,
                ProjectId = clientConfiguration.ProjectID,
                ProjectName = clientConfiguration.ProjectName,
                SolvofenServerEndPoint = clientConfiguration.SolvofenServerEndPoint
            };
        }

        public ClientProjectConfiguration GetConfiguration(ulong projectId)
        {
            // Single always succeeds here because exactly one item is yielded, whatever projectId
            // is.
            return GetConfigurations().Single();
        }

        public void SaveConfiguration(ulong projectId, ClientProjectConfiguration configuration)
        {
            var clientConfiguration = ClientConfiguration.Data;
            // Assigning the token runs the ClientConfiguration setter, which refreshes project id,
            // name and credentials from it before Save persists the settings.
            clientConfiguration.AuthorizationToken = configuration.AuthorizationToken;
            clientConfiguration.SolvofenServerEndPoint = configuration.SolvofenServerEndPoint;
            clientConfiguration.Save();
        }
    }
}
