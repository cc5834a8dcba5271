/*
 * An ASP.NET MVC admin area that lists, searches and edits users, books, orders, receipts,
 * authors, categories and contact messages. Nearly every action first checks Session["name"],
 * which Panel sets after a successful login and logOut clears; without it the action redirects to
 * Index, which sends the visitor back to Panel. Most reads and writes go through the injected
 * IAdminRepository, but book updates and author renames also use a separate entity context
 * directly. Renaming or deleting an author takes two requests: the view action stores that
 * author's books in the session, and the POST action reads that list and then empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using onlineBookStore.Models;
using System.Data;
using System.Data.Entity;

namespace onlineBookStore.Controllers
{
    /// <summary>
    /// Each action builds its response from repo or ed and returns either a view or a redirect. The
    /// author's book list kept in the session is the only state carried between requests.
    /// </summary>
    public class AdminController : Controller
    {
        /// <summary>
        /// Data access used by most actions, supplied through the constructor.
        /// </summary>
        IAdminRepository repo;
        /// <summary>
        /// Entity context created with each controller instance and used directly by UpdateBookInDB
        /// and the author actions. Changes made through it are saved only by ed.SaveChanges,
        /// separately from anything repo saves.
        /// </summary>
        StoreDataBaseEntities2 ed = new StoreDataBaseEntities2();
        /// <summary>
        /// MVC's default controller factory needs a parameterless constructor, so something must be
        /// configured to build this controller with a repository.
        /// </summary>
        public AdminController(IAdminRepository repository)
        {
            repo = repository;
        }
        /// <summary>
        /// Index and Panel are the targets for unauthenticated redirects, so all login handling
        /// happens in Panel.
        /// </summary>
        public ActionResult Index()
        {
            return RedirectToAction("Panel");
        }
        /// <summary>
        /// The user, order and book counts are loaded before the session check, so they are queried
        /// even for visitors who are then turned away.
        /// </summary>
        public ActionResult Panel(User u)
        {
            User[] list = repo.getAllUsers();
            Order[] lo = repo.getAllOrders();
            Book[] lb = repo.getAllBooks();
            // Shows one fewer than the stored user count; for example, 5 users are displayed as 4.
            ViewBag.reg = list.Length - 1;
            ViewBag.ord = lo.Length;
            ViewBag.book = lb.Length;
            // When a session already exists, the login is not repeated and the bound User is
            // ignored.
            if (Session["name"] != null)
            {
                 return View();
            }
            else
            {
                // LogIn reports failure by throwing. Any exception sends the visitor to Home, and
                // Session["name"] is set to the submitted email only when LogIn returns normally.
                try
                {
                    repo.LogIn(u);
                    Session["name"] = u.email;
                    return View();
                }
                catch(Exception e)
                {
                    return RedirectToAction("Index", "Home");
                }
            }
        }

        /// <summary>
        /// Full user list, shown in the "Table" view that SearchUser also uses.
        /// </summary>
        public ActionResult Table()
        {
            if (Session["name"] != null)
            {
                List<User> li = repo.table();
                return View("Table", li);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult SearchUser()
        {
            if (Session["name"] != null)
            {
                // The search term is read from the "na" request value, the same field every search
                // action uses. Results are shown in the same view as the full listing.
                String n = Request["na"];
                List<User> li = repo.searchUser(n);
                return View("Table", li);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        public ActionResult BookTable()
        {
            if (Session["name"] != null)
            {
                List<Book> li = repo.bookTable();
                return View(li);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult SearchBook()
        {
            if (Session["name"] != null)
            { 
                String n = Request["na"];
                List<Book> li = repo.searchBook(n);
                return View("BookTable", li);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// The view takes categories as its model and authors through ViewBag. If either load
        /// throws, the admin is sent back to Panel.
        /// </summary>
        public ActionResult AddBookView()
        {
            if (Session["name"] != null)
            {
                try
                {
                    List<Category> li = repo.getAllCategory();
                    ViewBag.Authors = repo.getAllAuthors();
                    return View("AddBookView", li);
                }
                catch(Exception e)
                {
                    return RedirectToAction("Panel");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        /// Adds a book in several steps: map the posted category name to an id, reject exact
        /// duplicates, insert the book, save up to four uploaded images, then write the image name
        /// back with a second update.
        /// </summary>
        [HttpPost]
        public ActionResult AddBookInDB(Book b,String cat)
        {
            if (Session["name"] != null)
            { 
                var ck = 0;
                // If more than one returned category matches the name exactly, the last match
                // wins. If none matches, b.category keeps whatever value model binding gave it.
                List<Category> li1 = repo.checkCategory(cat);
                foreach (Category c in li1)
                {
                    if (c.name.Equals(cat))
                    {
                        b.category = c.Id;
                    }
                }
                Book[] li = repo.getAllBooks();
                // A book counts as a duplicate only when its name, category, Author and Class all
                // match. For example, the same title under a different Class is accepted.
                foreach (Book c in li)
                {
                    if (c.name.Equals(b.name) && c.category == b.category && c.Author.Equals(b.Author) && c.Class.Equals(b.Class))
                    {
                        ck++;
                    }
                }
                if (ck == 0)
                {
                    // Quantity is stored as text and every new book starts at "0".
                    b.quantity = "0";
                    repo.addBook(b);
                    // The id used for file names and the image name is whatever b.bookId holds
                    // after addBook returns.
                    int ans = b.bookId;
                    string[] str = null;
                    try
                    {
                        // Upload slots 0 to 3 are saved as ~/Files/{id}{slot}.jpg; for book 12,
                        // slot 0 becomes "120.jpg". Reading a slot that was not posted throws, and
                        // the empty catch ends the loop there. Files already saved stay on disk,
                        // and the book is still updated.
                        for (int j = 0; j < 4; j++)
                        {

                            HttpPostedFileBase f = Request.Files[j];
                            str = f.FileName.Split('.');
                            f.SaveAs(Server.MapPath("~/Files/" + ans + j + ".jpg"));
                        }
                    }
                    catch (Exception e)
                    {

                    }
                    Book bk = repo.getBook(ans);
                    // The image name takes the second dot-separated part of the last file handled.
                    // For id 12 and "cover.png" this gives "12.png"; with no file it falls back to
                    // "12.jpg".
                    bk.image = ans.ToString() + "." + (str != null && str.Length > 1 ? str[1] : "jpg");
                    repo.updateBook(bk);
                    return RedirectToAction("Panel");
                }
                else
                {
                    // The duplicate path must reload categories and authors because AddBookView
                    // needs both to render again.
                    List<Category> li2 = repo.getAllCategory();
                    ViewBag.Authors = repo.getAllAuthors();
                    ViewBag.mes = "Book Already Exists";
                    return View("AddBookView", li2);
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult UpdateBookView(int bId)
        {
            if (Session["name"] != null)
            {
                ViewBag.cat = repo.getAllCategory();
                ViewBag.Authors = repo.getAllAuthors();
                // Gives the view the values 1 to 5, matching the five upload slots that
                // UpdateBookInDB reads.
                var n = new[] { 1, 2, 3, 4, 5 };
                ViewBag.Count = n;
                Book bk = repo.getBook(bId);
                return View(bk);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        /// Writes the posted book through ed instead of repo. Marking the entry Modified makes
        /// every bound property overwrite the stored row, not only the fields that changed.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateBookInDB(Book b, String cat)
        {
            if (Session["name"] != null)
            { 
                // The category name is matched in the database, and the foreach then keeps the
                // last exact match, as AddBookInDB does.
                List<Category> li = ed.Categories.Where(x => x.name.Equals(cat)).ToList();
                foreach (Category c in li)
                {
                    if (c.name.Equals(cat))
                    {
                        b.category = c.Id;
                    }
                }
                string[] str = null;
                try
                {
                    // Checks upload slots 0 to 4 and skips slots with an empty file name. Each
                    // file is saved as {id}{slot}.jpg, and image is set to "{id}.jpg" if any file
                    // arrives; otherwise the posted image value is kept. An exception ends the
                    // loop, but the save below still runs.
                    for (int i = 0; i < 5; i++)
                    {
                        HttpPostedFileBase f = Request.Files[i];
                        if (f.FileName != "")
                        {
                            str = f.FileName.Split('.');
                            string s = b.bookId + "." + str[1];
                            f.SaveAs(Server.MapPath("~/Files/" + b.bookId + i + ".jpg"));
                            b.image = b.bookId + ".jpg";
                        }
                    }
                }
                catch(Exception e)
                { }
                ed.Entry(b).State = EntityState.Modified;
                ed.SaveChanges();
                return RedirectToAction("BookTable");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        /// Success and failure both redirect to BookTable, so the admin gets the same page either
        /// way.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteBookInDB(Book b)
        {
            if (Session["name"] != null)
            { 
                try
                {
                    repo.deleteBook(b);
                    return RedirectToAction("BookTable");
                }
                catch(Exception e)
                {
                    ViewBag.Message = "Book cannot be deleted";
                    return RedirectToAction("BookTable");

                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult ViewBooks()
        {
            if (Session["name"] != null)
            { 
                return View();
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        /// Shows the book for confirmation; the deletion itself happens in DeleteBookInDB.
        /// </summary>
        public ActionResult DeleteBook(int bId)
        {
            if (Session["name"] != null)
            { 
                Book bk = repo.getBook(bId);
                return View(bk);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        public ActionResult OrderTable()
        {
            if (Session["name"] != null)
            {
                try
                {
                    List<Order> li = repo.orderTable();
                    return View(li);
                }
                catch(Exception e)
                {
                    return RedirectToAction("Panel");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult SearchOrder()
        {
            if (Session["name"] != null)
            { 
                String s = Request["na"];
                List<Order> li = repo.searchOrder(s);
                return View("OrderTable", li);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// A failed load falls back to Panel instead of showing an error page.
        /// </summary>
        public ActionResult ReceiptTable()
        {
            if (Session["name"] != null)
            {
                try
                {
                    List<Receipt> li = repo.getAllReceipt();
                    return View("ReceiptTable", li);
                }
                catch(Exception e)
                {
                    return RedirectToAction("Panel");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult SearchReceipt()
        {
            if (Session["name"] != null)
            { 
                String s = Request["na"];
                try
                {
                    // Int32.Parse throws on null, empty or non-numeric input. For example, "abc"
                    // is caught and leads back to the full receipt list.
                    int n = Int32.Parse(s);
                    List<Receipt> li = repo.searchReceipt(n);
                    return View("ReceiptTable", li);
                }
                catch(Exception e)
                {
                    return RedirectToAction("ReceiptTable");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        public ActionResult AuthorTable()
        {
            if (Session["name"] != null)
            {
                try
                {
                    List<Author> li = repo.getAllAuthors();
                    return View("AuthorTable", li);
                }
                catch(Exception e)
                {
                    return RedirectToAction("Panel");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult SearchAuthor()
        {
            if (Session["name"] != null)
            {
                String s = Request["na"];
                try
                {
                    List<Author> li = repo.searchAuthor(s);
                    return View("AuthorTable", li);
                }
                catch(Exception e)
                {
                    return RedirectToAction("AuthorTable");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        public ActionResult OrderDetailTable()
        {
            if (Session["name"] != null)
            {
                try
                {
                    List<orderDetail> li = repo.orderDetailTable();
                    return View("OrderDetailTable", li);
                }
                catch(Exception e)
                {
                    return RedirectToAction("Panel");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult SearchOrderDe()
        {
            if (Session["name"] != null)
            {
                String s = Request["na"];
                try
                {
                    // Same parsing rule as SearchReceipt: a non-numeric term such as "x1" ends on
                    // the full order-detail list.
                    int n = Int32.Parse(s);
                    List<orderDetail> li = repo.searchOrderDe(n);
                    return View("OrderDetailTable", li);
                }
                catch(Exception e)
                {
                    return RedirectToAction("OrderDetailTable");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }



        /// <summary>
        /// Contact messages are loaded through repo; if that throws, the admin goes back to Panel.
        /// </summary>
        public ActionResult Message()
        {
            if (Session["name"] != null)
            { 
                try
                {
                    List<Contact> li = repo.getAllMessages();
                    return View("Message",li);
                }
                catch(Exception e)
                {
                    return RedirectToAction("Panel");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult SearchMessage()
        {
            if (Session["name"] != null)
            {
                String s = Request["na"];

                List<Contact> li = repo.searchMessage(s);
                return View("Message", li);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        public ActionResult AddCategory()
        {
            if (Session["name"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult AddAuthor()
        {
            if (Session["name"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// The duplicate check uses string.Equals, which is ordinal and case-sensitive, so
        /// "Fiction" and "fiction" are both allowed. ViewBag.mes only survives because the view is
        /// returned directly and not through a redirect.
        /// </summary>
        [HttpPost]
        public ActionResult AddCategoryToTable(Category c)
        {
            if (Session["name"] != null)
            { 
                var ch = 0;
                List<Category> li = repo.getAllCategory();
                foreach (Category x in li)
                {
                    if (x.name.Equals(c.name))
                    {
                        ch++;
                    }
                }
                if (ch == 0)
                {
                    repo.addCategory(c);
                    return RedirectToAction("CategoryTable");
                }
                else
                {
                    ViewBag.mes = "Category Already Exists";
                    return View("AddCategory");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        /// Authors follow the same case-sensitive duplicate rule as categories.
        /// </summary>
        [HttpPost]
        public ActionResult AddAuthorToTable(Author c)
        {
            if (Session["name"] != null)
            {
                var ch = 0;
                List<Author> li = repo.getAllAuthors();
                foreach (Author x in li)
                {
                    if (x.name.Equals(c.name))
                    {
                        ch++;
                    }
                }
                if (ch == 0)
                {
                    repo.addAuthor(c);
                    return RedirectToAction("AuthorTable");
                }
                else
                {
                    ViewBag.mes = "Author Already Exists";
                    return View("AddAuthor");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        public ActionResult CategoryTable()
        {
            if (Session["name"] != null)
            {
                List<Category> li = repo.getAllCategory();
                return View("CategoryTable", li);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult UpdateCategoryView(int cId)
        {
            if (Session["name"] != null)
            {
                Category c = repo.getCategory(cId);
                return View("UpdateCategoryView", c);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        // The books of the author being renamed or deleted, kept in the admin's session.
        List<Book> li
        {
            // The getter creates and stores an empty list when the session has none, so callers
            // never get null. Actions that declare their own local li hide this property; only the
            // author actions use it.
            get { return (List<Book>)(Session["authorBooks"] ?? (Session["authorBooks"] = new List<Book>())); }
            set { Session["authorBooks"] = value; }
        }
        /// <summary>
        /// Books refer to their author by name text, not by id. This action therefore collects
        /// every book whose Author equals the author's current name and stores them in the session
        /// before the rename form is shown.
        /// </summary>
        public ActionResult UpdateAuthorView(int cId)
        {
            if (Session["name"] != null)
            {
                Author ca = repo.getAuthor(cId);
                // Assigning a new list replaces anything left from an earlier author page, so the
                // list always belongs to the author being shown.
                li = new List<Book>();
                List<Author> lca = ed.Authors.Where(x =>x.Id==cId).ToList();
                    foreach(Author au in lca)
                {
                    var list = ed.Books.Where(x => x.Author.Equals(au.name));
                    foreach(Book bk in list)
                    {
                        // These entities come from this request's ed. The next request uses a new
                        // controller and context, so only their ids are relied on later.
                        li.Add(bk);
                    }
                }
                return View("UpdateAuthorView", ca);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        [HttpPost]
        public ActionResult UpdateCategoryToTable(Category c)
        {
            if (Session["name"] != null)
            {
                repo.updateCategory(c);
                return RedirectToAction("CategoryTable");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        /// Renames the author, then rewrites Author on each remembered book so the books still
        /// match the new name. If UpdateAuthorView was not opened first in this session, the list
        /// is empty and no book is changed.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateAuthorToTable(Author c)
        {
            if (Session["name"] != null)
            {
                repo.updateAuthor(c);
                foreach (Book x in li)
                {
                    // Each book is loaded again by id in this request's context because the
                    // session copies were tracked by an earlier one. First throws if the book no
                    // longer exists.
                    Book bk = ed.Books.First(book =>book.bookId==x.bookId);
                    bk.Author = c.name;
                    ed.Entry(bk).State = EntityState.Modified;
                    ed.SaveChanges();
                }
                // Clearing the list stops a later POST from renaming the same books again.
                li = new List<Book>();
                return RedirectToAction("AuthorTable");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public ActionResult DeleteCategoryView(int cId)
        {
            if (Session["name"] != null)
            {
                Category c = repo.getCategory(cId);
                return View("DeleteCategoryView", c);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        /// Collects the author's books in the same way as UpdateAuthorView, so DeleteAuthorToTable
        /// can refuse to delete an author who still has books.
        /// </summary>
        public ActionResult DeleteAuthorView(int cId)
        {
            if (Session["name"] != null)
            { 
                Author ca = repo.getAuthor(cId);
                li = new List<Book>();
                List<Author> lca = ed.Authors.Where(x => x.Id == cId).ToList();
                foreach (Author au in lca)
                {
                    var list = ed.Books.Where(x => x.Author.Equals(au.name));
                    foreach (Book bk in list)
                    {
                        li.Add(bk);
                    }
                }
                return View("DeleteAuthorView", ca);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        /// Any exception from deleteCategory is swallowed, so a failed delete looks the same as a
        /// successful one.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteCategoryToTable(Category c)
        {
            if (Session["name"] != null)
            {
                Category ca = repo.getCategory(c.Id);
                try
                {
                    repo.deleteCategory(ca);
                }
                catch(Exception e)
                {

                }
                return RedirectToAction("CategoryTable");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        /// <summary>
        /// The author is deleted only when the remembered book list is empty. If any book still
        /// uses the author's name, the request only clears the list and redirects. The counting
        /// loop gives the same number as li.Count.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteAuthorToTable(Author c)
        {
            if (Session["name"] != null)
            { 
                Author ca = repo.getAuthor(c.Id);
                try
                {
                    var n = 0;
                    foreach(Book x in li)
                    {
                        n++;
                    }
                    if (n==0)
                    {
                        repo.deleteAuthor(ca);
                    }
                    li = new List<Book>();
                }
                catch(Exception e)
                {

                }
                return RedirectToAction("AuthorTable");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        /// <summary>
        /// This local li hides the session-backed property, so searching does not affect the author
        /// book list.
        /// </summary>
        public ActionResult SearchCategory()
        {
            if (Session["name"] != null)
            { 
                String s = Request["na"];
                List<Category> li = repo.searchCat(s);
                return View("CategoryTable", li);
            }
            else
            {
                return RedirectToAction("Index");
            }
        }




        /// <summary>
        /// Only the login marker is cleared; other session values such as "authorBooks" remain.
        /// </summary>
        public ActionResult logOut()
        {
            Session["name"] = null;
            return RedirectToAction("Index", "Home");
        }
    }
}
