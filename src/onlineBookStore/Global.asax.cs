/*
 * Sets up MVC at start-up: one default route, then a controller factory that gives the home and
 * admin controllers a new repository each time one is built. Each repository creates its own data
 * context in a field initializer, so each of those controllers works with a context of its own.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using onlineBookStore.Controllers;
using onlineBookStore.Models;

namespace onlineBookStore
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // With these defaults "/" goes to Home/Index and "/Admin/Panel" to Admin/Panel, with
            // id optional.
            RouteTable.Routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
            ControllerBuilder.Current.SetControllerFactory(new StoreControllerFactory());
        }
    }

    // Hands HomeController and AdminController their repositories; the other controllers as MVC makes them.
    public class StoreControllerFactory : DefaultControllerFactory
    {
        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            if (controllerType == typeof(HomeController))
            {
                return new HomeController(new HomeRepository());
            }
            if (controllerType == typeof(AdminController))
            {
                return new AdminController(new AdminRepository());
            }
            return base.GetControllerInstance(requestContext, controllerType);
        }
    }
}
