/*
 * Renders the book index view, and a cart view whose model is read from TempData.
 */
using onlineBookStore.Models;
using System;
using System.Web;
using System.Web.Mvc;

namespace onlineBookStore.Controllers
{
    public class BookController : Controller
    {
        // GET: Book
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult AddToCart()
        {
            // Reading TempData marks the entry for removal after this request; if the key is
            // absent, the view gets a null model.
            object book = TempData["Bok"];
            return View(book);
        }
    }
}
