/*
 * Renders the customer index view, passing a User that model binding fills from the request
 * values.
 */
using System;
using System.Web;
using System.Web.Mvc;
using onlineBookStore.Models;

namespace onlineBookStore.Controllers
{
    public class CustomerController : Controller
    {
        private StoreDataBaseEntities2 ed = new StoreDataBaseEntities2();
        // GET: Customer
        public ActionResult Index(User u)
        {
            return View(u);
        }
    }
}
