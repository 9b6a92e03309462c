using GPI.JsonRPC.Channels.Http;
using System.Web;

using System.Web.UI;
using System.Web.UI.WebControls;
using AlmeFen.Models;
using SOLVOFEN.WebClient;


namespace Connector.Models.Web
{
    public class EpiserverSolvofenHttpHandler : JsonRpcHttpHandler
    {
        /// <summary>
        /// Registers the configured SOLVOFEN client plugin as the JSON-RPC service whenever the handler
        /// initializes.
        /// </summary>
        protected override void Initialize()
        {
            ISolvofenClientPlugin service = EpiserverConnectorStartup.Configure();
            UseService<ISolvofenClientPlugin>(service);

        }
    }
}
