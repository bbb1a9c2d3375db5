/*
 * Configures the MVC application at startup: Application_Start registers areas, a global
 * HandleErrorAttribute filter and one default route.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace E_Commerce_Backoffice
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // For example, /Order/Index/3 calls OrderController.Index with Id 3, and a bare / goes
            // to Home's Index without an id.
            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );

        }

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();

            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);
        }
    }
}
