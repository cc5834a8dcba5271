/*
 * Serves the store's public pages, each action returning its same-named view with no model or
 * database access; signIN is the page other controllers redirect to when sign-in fails or is
 * missing.
 */
using System;
using System.Web;
using System.Web.Mvc;
namespace OnlineBookStore.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult AboutStore()
        {
            return View();
        }
        public ActionResult PrivacyPolicy()
        {
            return View();
        }
        public ActionResult ContactUS()
        {
            return View();
        }
        public ActionResult signIN()
        {
            return View();
        }
    }
}
