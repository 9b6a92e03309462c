/*
 * Supplies the client plugin by returning a new ConnectorModels as ISolvofenClientPlugin.
 */
using SOLVOFEN.WebClient;
using SOLVOFEN.SharedData;
using Newtonsoft.Json;
using EPiServer.DataAbstraction;
using log4net;
using EPiServer;

namespace Connector.Models
{
    public class EpiserverConnectorStartup
    {
        /// <summary>
        /// Every call builds a separate instance; none is cached or shared between callers.
        /// </summary>
        public static ISolvofenClientPlugin Configure()
        {
            ConnectorModels connectorModels = new ConnectorModels();

            return connectorModels;
        }
    }
}
