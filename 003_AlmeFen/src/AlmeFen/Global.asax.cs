using EPiServer.ServiceLocation;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Connector.Models.Web;
using GPI.JsonRPC;
using AlmeFen.Models;
using AlmeFen.Views;
using SOLVOFEN.SharedData;
using SOLVOFEN.Localization;
using SOLVOFEN.WebClient;


namespace AlmeFen
{
    public class MvcApplication : System.Web.HttpApplication
    {
        /// <summary>
        /// Sets nothing up at startup; RouteConfig.RegisterRoutes is not called here.
        /// </summary>
        protected void Application_Start()
        {
        }
    }
}
