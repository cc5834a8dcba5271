/*
 * Public book browsing: viewBooks loads every product into a list for its view, while searchBooks
 * only renders its form view.
 */
using OnlineBookStore.Models;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace OnlineBookStore.Controllers
{
    public class BooksController : Controller
    {
        OnlineDraridexBookStoreEntities2 db = new OnlineDraridexBookStoreEntities2();
        // GET: Books
        public ActionResult searchBooks()
        {
            return View();
        }
        public ActionResult viewBooks()
        {
            var product = db.Products.ToList();
            return View(product);
        }
    }
}
