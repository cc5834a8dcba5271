using OnlineBookStore.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
namespace OnlineBookStore.Controllers
{
    public class AdminController : Controller
    {
        OnlineDraridexBookStoreEntities2 db = new OnlineDraridexBookStoreEntities2();
        // GET: Admin
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult SignInAdmin()
        {
            string name = Request["aName"];
            string pass = Request["aPass"];
            var result = from x in db.Admins
                         where x.a_userName == name && x.a_password == pass
                         select x;
            int count = 0;
            foreach (var item in result)
            {
                count += 1;
            }

            if (count == 1)
            {
                return Redirect("/Admin/Index");
            }
            else
            {
                return Redirect("/Home/SignIN");
            }
        }
        public ActionResult addBook()
        {
            return View();
        }
        [HttpPost]
        public ActionResult addBookDataToDB()
        {
            Product p = new Product();
            p.BookTitle = Request["title"];
            p.BookAuthor = Request["author"];
            HttpPostedFileBase im = Request.Files["BookImage"];
            im.SaveAs(Server.MapPath("~/Images/" + im.FileName));
            p.BookImage = im.FileName ?? "";
            p.BookPrice = Request["price"];
            db.Products.Add(p);
            db.SaveChanges();
            return View("Index");
        }
        public ActionResult updateBook()
        {
            return View();
        }
        public ActionResult updateInDB()
        {
            string title = Request["title"];
            var newbook = (from w in db.Products
                           where w.BookTitle == title
                           select w).First();
            newbook.BookPrice = Request["price"];
            db.SaveChanges();
            return View("Index");
        }
        public ActionResult deleteBook()
        {
            return View();
        }
        public ActionResult viewBooks()
        {
            var product = db.Products.ToList();
            var result = from r in db.Products
                         select r;

            return View(product.ToList());
        }
        public ActionResult deleteInDB()
        {
            string title = Request["title"];
            var newbook = (from w in db.Products
                           where w.BookTitle == title
                           select w).First();
            db.Products.Remove(newbook);
            db.SaveChanges();
            return View("Index");
        }
        public ActionResult searchBook()
        {
            return View();
        }
    }
}
