/*
 * Registers the default MVC route {controller}/{action}/{id}, which falls back to Home/Index.
 */
using System;
using System.Web.Routing;

using System.Web.Mvc;

namespace AlmeFen
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd handlers are kept out of routing, so their handlers still serve
            // them.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
