/*
 * Starts the web application: the assembly attribute has log4net configure itself from XML
 * configuration, and Application_Start adds RouteConfig's routes to the global route table once at
 * startup.
 */
using EPiServer.ServiceLocation;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Connector.Models.Web;
using GPI.JsonRPC;
using AlmeFen.Models;
using AlmeFen.Views;
using SOLVOFEN.SharedData;
using SOLVOFEN.WebClient;


[assembly: log4net.Config.XmlConfigurator]

namespace AlmeFen
{
    public class MvcApplication : System.Web.HttpApplication
    {
        /// <summary>
        /// Registers the routes of RouteConfig at startup.
        /// </summary>
        protected void Application_Start()
        {
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
