/*
 * Runs the admin side of the store. SignInAdmin checks the posted name and password against the
 * Admins table and, on exactly one match, stores the name in Session["aName"]. The add, update and
 * delete actions each send the caller back to the sign-in page when that value is missing, so
 * sign-in must happen first in the same session. Book changes go through the shared context and
 * are written by SaveChanges, after which the Index view is shown.
 */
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
        /// <summary>
        /// One context per controller instance; every action here reads and writes through it, and
        /// changes are stored only when SaveChanges is called.
        /// </summary>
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
            // Matching rows are counted by enumerating the query, so both zero matches and two
            // admin rows with the same credentials fail sign-in.
            int count = 0;
            foreach (var item in result)
            {
                count += 1;
            }

            if (count == 1)
            {
                // The later admin actions test this key for null to decide whether the caller is
                // signed in.
                Session["aName"] = name;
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
            if (Session["aName"] == null)
            {
                return Redirect("/Home/SignIN");
            }
            Product p = new Product();
            p.BookTitle = Request["title"];
            p.BookAuthor = Request["author"];
            HttpPostedFileBase im = Request.Files["BookImage"];
            string imageName = System.IO.Path.GetFileName(im.FileName);
            // The extension is lowercased before the check, so "Cover.PNG" passes, while
            // "cover.bmp" returns the form view with nothing saved.
            if (!new[] { ".jpg", ".jpeg", ".png", ".gif" }.Contains(System.IO.Path.GetExtension(imageName).ToLower()))
            {
                return View("addBook");
            }
            // The file is written under its client-supplied name, so a later upload with the same
            // name replaces it on disk.
            im.SaveAs(Server.MapPath("~/Images/" + imageName));
            p.BookImage = imageName ?? "";
            p.BookPrice = Request["price"];
            db.Products.Add(p);
            db.SaveChanges();
            return View("Index");
        }
        public ActionResult updateBook()
        {
            return View();
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult updateInDB()
        {
            if (Session["aName"] == null)
            {
                return Redirect("/Home/SignIN");
            }
            string title = Request["title"];
            // Matches the exact title and takes the first row, so when several products share a
            // title only one is changed.
            var newbook = (from w in db.Products
                           where w.BookTitle == title
                           select w).FirstOrDefault();
            if (newbook == null)
            {
                return View("updateBook");
            }
            // The price is stored as the raw request string, without number parsing.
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
            return View(product);
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult deleteInDB()
        {
            if (Session["aName"] == null)
            {
                return Redirect("/Home/SignIN");
            }
            string title = Request["title"];
            var newbook = (from w in db.Products
                           where w.BookTitle == title
                           select w).FirstOrDefault();
            if (newbook == null)
            {
                return View("deleteBook");
            }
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
