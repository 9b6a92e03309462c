/*
 * Contract for reading all client project configurations, reading one by project ID, and saving
 * one under a project ID.
 */
using System.Collections.Generic;

namespace SOLVOFEN.WebClient
{
    public interface IConfigurationManager
    {
        IEnumerable<ClientProjectConfiguration> GetConfigurations();

        ClientProjectConfiguration GetConfiguration(ulong projectId);

        void SaveConfiguration(ulong projectId, ClientProjectConfiguration configuration);
    }
}
