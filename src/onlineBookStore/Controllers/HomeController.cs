/*
 * Runs the store's public pages: it lists and searches books, shows book details, keeps a shopping
 * cart in the session, logs users in and out, registers them and turns the cart into an order with
 * its detail rows and a receipt. Book queries, login checks and order writes go straight through
 * the entity context, while categories, book lists by category, new users and contact messages go
 * through the injected repository. Session keys "name" (the user whose Id is 1) and "u_name" (any
 * other user) mark who is logged in, and every cart action checks one of them first. "cart" holds
 * the cart list and "checkO" records a check-out that is waiting for a login; LogIn reads that
 * flag and places the order once the visitor has logged in.
 */
using onlineBookStore.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace onlineBookStore.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Injected data access, used for categories, category book lists, adding users and saving
        /// contact messages.
        /// </summary>
        private IHomeRepository repo;
        /// <summary>
        /// Entity context created with each controller instance; the actions below query and save
        /// through it directly.
        /// </summary>
        StoreDataBaseEntities2 ed = new StoreDataBaseEntities2();
        public HomeController(IHomeRepository repository)
        {
            repo = repository;
        }
        public ActionResult Index()
        {
            // Orders all books by their quantity field, highest first, and loads them into memory
            // before the trimming loop.
            List<Book> t = ed.Books.OrderByDescending(x => x.quantity).ToList();
            List<Book> top = new List<Book>();
            // i counts the books already added; the check comes after Add, so the loop stops once
            // indexes 0 to 7 are in, giving at most eight books.
            int i = 0;
            foreach (Book b in t)
            {
                top.Add(b);
                if (i== 7)
                {
                    break;
                }
                i++;
            }
            // ViewBag values feed the shared Index layout: category menu, heading, display flags
            // and the selected menu entry.
            ViewBag.cat = repo.getAllCategories();
            ViewBag.cla = "Top Most";
            ViewBag.dis = 1;
            ViewBag.Top = 1;
            ViewBag.Click = "Engineering";
            return View("Index", top);
        }


        public JsonResult Search(string n)
        {
            // The comma-separated term picks the query by how many parts it has. For example,
            // "Tolkien" matches on name or author, "Hobbit,450" matches name and price, and
            // "Hobbit,Tolkien" matches name and author.
            string[] it = n.Split(new char[] { ',' });
            List<Book> b = new List<Book>();
            if(it.Length == 0)
            {
                return Json(b, JsonRequestBehavior.AllowGet);
            }else if(it.Length == 1)
            {
                string x = it[0];
                try
                {
                    // Parsing is only a test: when it succeeds the raw text is compared to the
                    // stored price, and when it fails the catch below searches by name or author
                    // instead.
                    int.Parse(it[0]);
                    var a = from c in ed.Books
                            where c.unitPrice.Equals(x)
                            select c;
                    foreach (Book z in a)
                    {
                        b.Add(z);
                    }
                }
                catch (Exception)
                {
                    var a = from c in ed.Books
                            where c.name.Contains(x) || c.Author.Contains(x)
                            select c;
                    foreach (Book z in a)
                    {
                        b.Add(z);
                    }
                }
            }
            else if(it.Length == 2)
            {
                string x = it[0];
                string y = it[1];
                try
                {
                    // The second part decides the branch: if it parses as a number it is read as a
                    // price, otherwise it is read as an author.
                    int.Parse(it[1]);
                    var a = from c in ed.Books
                            where c.name.Contains(x) && c.unitPrice.Equals(y)
                            select c;
                    foreach (Book z in a)
                    {
                        b.Add(z);
                    }
                }
                catch (Exception)
                {
                    var a = from c in ed.Books
                            where c.name.Contains(x) && c.Author.Contains(y)
                            select c;
                    foreach (Book z in a)
                    {
                        b.Add(z);
                    }
                }
            }
            else if(it.Length == 4)
            {
                string x = it[0];
                string y = it[1];
                string z = it[2];
                string s = it[3];
                // Four parts mean name, author, price and category name; Include loads Category1
                // so its name can be filtered on.
                var a = from c in ed.Books.Include("Category1")
                        where c.name.Contains(x) && c.Author.Contains(y) && c.unitPrice.Contains(z) && c.Category1.name.Contains(s)
                        select c;
                foreach (Book v in a)
                {
                    b.Add(v);
                }
            }
            else
            {
                // Reached with three parts or five or more; only the first three are used, as
                // name, author and price.
                string x = it[0];
                string y = it[1];
                string z = it[2];
                var a = from c in ed.Books
                        where c.name.Contains(x) && c.Author.Contains(y) && c.unitPrice.Contains(z)
                        select c;
                foreach (Book v in a)
                {
                    b.Add(v);
                }
            }
            ViewBag.cat = repo.getAllCategories();
            ViewBag.cla = "BSC";
            ViewBag.dis = 1;
            ViewBag.Click = "Engineering";
            string n1 = "";
            // Builds the result grid as one HTML string. Book names, authors and prices are
            // HTML-encoded, and the values in the cart link are URL-encoded.
            n1 += " <div class=\"col-sm-11\" style=\"padding-top:5em; padding-left:6em\"> ";
            n1 += " <div class=\"products\">";
            n1 += " <ul>";
            foreach (Book x in b)
            {
                n1 += " <li>";
                n1 += " <div class=\"product\">";
                n1 += " <div class=\"info\">";
                n1 += " <span class=\"holder\">";
                // Each book's cover is expected at ~/Files/ followed by its id and "0.jpg".
                string imgSrc = "~/Files/" + x.bookId + "0.jpg";
                n1 += " <a class=\"fancybox-thumb\" href=" + Url.Content(imgSrc) + "><img src=" + Url.Content(imgSrc) + " alt=\"\" class=\"thumbnail\" /> </a>";
                n1 += " <span class=\"book-name\">" + HttpUtility.HtmlEncode(x.name) + "</span>";
                n1 += " <span class=\"book-name\">By:" + HttpUtility.HtmlEncode(x.Author) + "</span>";
                n1 += " <span class=\"book-name\">Rs." + HttpUtility.HtmlEncode(x.unitPrice) + "</span> ";
                n1 += " <span>";
                n1 += " <a href=\"/Home/BookDetail?bId=" + x.bookId + "\">SeeMore</a> ";
                n1 += " </span>";
                n1 += " <span >";
                n1 += " <a href=\"/Home/CartDetails?bookId=" + x.bookId + "&name=" + Url.Encode(x.name) + "&unitPrice=" + Url.Encode(x.unitPrice) + "\">AddToCart</a>";
                n1 += " </span>";
                n1 += " </span>";
                n1 += " <br />";
                n1 += " <br />";
                n1 += " </div>";
                n1 += " </div> ";
                n1 += " </li>";
            }
            n1 += " </ul> </div> </div>";
            // The HTML goes back as a JSON string. With no AllowGet, MVC rejects this result on
            // GET requests, so the client has to POST.
            return Json(n1);
        }
        public ActionResult BscCat(string cat,string cla)
        {
            // The repository chooses the books for the given category and class, and Index renders
            // them with those menu values.
            List <Book> b= repo.getBooks(cat, cla);
            ViewBag.cat = repo.getAllCategories();
            ViewBag.cla = cla;
            ViewBag.Click = cat;
            return View("Index",b);
        }
        public ActionResult Contact()
        {
            return View();
        }
        public ActionResult About()
        {
            return View();
        }
        public ActionResult Register()
        {
            return View();
        }
        // The visitor's cart, and whether a check-out waits for them to log in: kept in their session.
        List<Book> list
        {
            // On first use the getter stores an empty list in the session, so callers never see
            // null. Adding to the returned list changes the session cart in place.
            get { return (List<Book>)(Session["cart"] ?? (Session["cart"] = new List<Book>())); }
            set { Session["cart"] = value; }
        }
        int checkO
        {
            // When nothing is stored this reads 0; 1 means CheckOut sent the visitor to register
            // or log in with items still in the cart.
            get { return (int)(Session["checkO"] ?? 0); }
            set { Session["checkO"] = value; }
        }
        [HttpPost]
        public ActionResult LogInSession(User u)
        {

            // Only runs the login when nobody is logged in; an existing session goes straight to
            // Index.
            if (Session["u_name"] == null && Session["name"] == null)
            {
                try
                {

                    // Email is compared without regard to case and the password exactly. The
                    // session keeps the email as the user typed it, not as it is stored.
                    var a = from x in ed.Users
                            where x.email.ToLower().Equals(u.email.ToLower()) && x.password == u.password
                            select x;

                    foreach (User b in a)
                    {
                        // The user with Id 1 is kept under "name", every other user under
                        // "u_name"; the rest of the controller treats either key as logged in.
                        if (b.Id == 1)
                        {
                            Session["name"] = u.email;
                        }
                        else
                        {
                            Session["u_name"] = u.email;
                        }

                    }

                    // Also redirects when nothing matched, so a failed login here just leaves the
                    // session unchanged.
                    return RedirectToAction("Index");
                }
                catch (Exception)
                {
                    return View("Register");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }

        }

        public ActionResult CheckOut()
        {
            int k = 0;
            // Counts the cart items; an empty cart skips all order work and redirects to Index.
            foreach (Book b in list)
            {
                k++;
            }
            if (k!= 0)
            {
                if (Session["u_name"] == null && Session["name"] == null)
                {
                    // Raises the flag so that the next successful LogIn places this order.
                    checkO = 1;
                    return RedirectToAction("Register");
                }
                else
                {
                    string s;
                    if (Session["name"] != null)
                    {
                        // Uses the "name" email first, then "u_name", to find the customer row.
                        s = Session["name"].ToString();
                    }
                    else
                    {
                        s = Session["u_name"].ToString();
                    }
                    checkO = 0;
                    int d = 0;
                    foreach (Book b in list)
                    {
                        d++;
                    }
                    if (d != 0)
                    {
                        Order o = new Order();
                        var x = from p in ed.Users
                                where p.email.Equals(s)
                                select p;
                        // When several users share the email, the last one sets cusId.
                        List<User> u = x.ToList();
                        foreach (User c in u)
                        {
                            o.cusId = c.Id;
                        }
                        DateTime time = DateTime.Now;
                        o.date = time;
                        o.status = "Pending";
                        ed.Orders.Add(o);
                        // The order is saved first so the key the database assigns can be read
                        // from o.orderId for the detail rows and the receipt.
                        ed.SaveChanges();
                        int orderId = o.orderId;
                        foreach (Book b1 in list)
                        {
                            orderDetail d2 = new orderDetail();
                            d2.orderId = orderId;
                            d2.bookId = b1.bookId;
                            // Each detail row copies the cart line's quantity, and total gets the
                            // unit price for one copy, not the line total.
                            d2.quantity = b1.quantity;
                            d2.total = b1.unitPrice;
                            var e1 = from t1 in ed.Books
                                     where t1.bookId == d2.bookId
                                     select t1;
                            Book q = e1.First();
                            // Quantities are stored as text, so they are parsed, added together
                            // and written back; the book row is saved before its detail row is
                            // added.
                            q.quantity = (int.Parse(q.quantity) + int.Parse(d2.quantity)).ToString();
                            ed.Entry(q).State = System.Data.Entity.EntityState.Modified;
                            ed.SaveChanges();
                            ed.orderDetails.Add(d2);
                            ed.SaveChanges();
                        }
                        int amo = 0;
                        foreach (Book b1 in list)
                        {
                            // The receipt amount is the sum of price times quantity, for example 2
                            // copies at 450 plus 1 at 300 gives 1200.
                            amo += int.Parse(b1.unitPrice) * int.Parse(b1.quantity);
                        }
                        Receipt receipt = new Receipt();
                        receipt.Amount = amo.ToString();
                        receipt.Dtae = o.date;
                        receipt.ordId = orderId;
                        ed.Receipts.Add(receipt);
                        ed.SaveChanges();
                        // Replaces the session cart with a new empty list, so the view below shows
                        // an empty cart with the success message.
                        list = new List<Book>();
                        ViewBag.Message = "Order Placed Successfully..!";
                    }
                }
                return View("AddToCart",list);
            }
            return RedirectToAction("Index");
        }
        [HttpPost]
        public ActionResult LogIn(User u)
        {
            if (Session["u_name"] == null && Session["name"] == null)
            {
                int i = 0;
                try
                {
                    // j counts matching users; zero matches sends the visitor to the Register
                    // view.
                    int j = 0;
                    var a = from x in ed.Users
                            where x.email.ToLower().Equals(u.email.ToLower()) && x.password == u.password
                            select x;

                    foreach (User b in a)
                    {
                        if (b.Id == 1)
                        {
                            Session["name"] = u.email;
                        }
                        else
                        {
                            Session["u_name"] = u.email;
                        }
                        j++;
                    }
                    if (j == 0)
                    {
                        return RedirectToAction("Register");
                    }
                    foreach (Book c in list)
                    {
                        i++;
                    }
                    // Completes a check-out that was waiting for this login. CheckOut's view
                    // result is discarded; only its order, receipt and cart clearing take effect
                    // before the redirect.
                    if (i != 0 && checkO == 1)
                    {
                        CheckOut();
                    }
                    return RedirectToAction("Index");
                }
                catch (Exception)
                {
                    // Any exception during the query or login is reported to the user as a wrong
                    // user name or password.
                    ViewBag.Message = "User Name or Password is incorrect..!";
                    return View("Register");
                }
            }
            else
            {
                return RedirectToAction("Index");
            }
        }
        public JsonResult CheckPas(string password,string pass)
        {
            bool flag;
            // Returns true when the two strings are equal; a null password throws before the
            // comparison.
            if (password.Equals(pass))
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public ActionResult SignUp(User u,string pass)
        {
            if (Session["u_name"] == null && Session["name"] == null)
            {
                // Loads every user and returns on the first email that matches exactly, or on the
                // first pass where the two password fields differ.
                List<User> us = ed.Users.ToList();
                int i = 0;
                foreach (User user in us)
                {
                    if (user.email.Equals(u.email))
                    {
                        i++;
                        ViewBag.Message = "User Name Already Exists..!";
                        return View("Register");
                    }
                    if (u.password != pass)
                    {
                        ViewBag.Message = "Password MisMatch..!";
                        return View("Register");
                    }
                }

                if (i == 0)
                {
                    // Saves the new user through the repository, then calls LogIn to set the
                    // session. LogIn's result is ignored and this action redirects to Index
                    // itself.
                    repo.AddUser(u);
                    LogIn(u);
                }
                return RedirectToAction("Index");
            }
            else
            {
                return RedirectToAction("Index");
            }
        }

        public ActionResult SubmitMessage(Contact c)
        {
            // Hands the posted message to the repository and returns to the contact page.
            this.repo.AddMessage(c);
            return RedirectToAction("Contact");
        }

        public ActionResult BookDetail(int bId)
        {
            ViewBag.cat = repo.getAllCategories();
            ViewBag.cla = "BSC";
            // temp is set to 1 here and to 2 in CartDetails, and the shared BookDetails view
            // receives it either way.
            ViewBag.temp = 1;
            ViewBag.dis = 1;
            ViewBag.Click = "Engineering";
            var a = from x in ed.Books
                    where x.bookId == bId
                    select x;
            // First throws when no book has this id.
            Book b = a.First();
            return View("BookDetails", b);
        }
        public ActionResult BookDetails(Book b)
        {
            ViewBag.cat = repo.getAllCategories();
            ViewBag.cla = "BSC";
            ViewBag.temp = 1;
            ViewBag.dis = 1;
            ViewBag.Click = "Engineering";
            return View("BookDetails", b);
        }

        public ActionResult CartDetails(Book b)
        {
            // A logged-in visitor gets the quantity form (temp 2); anyone else gets the Register
            // view.
            if (Session["u_name"] != null || Session["name"] != null)
            {
                ViewBag.cat = repo.getAllCategories();
                ViewBag.cla = "BSC";
                ViewBag.temp = 2;
                return View("BookDetails", b);
            }

            return View("Register");
        }

        public ActionResult ViewCart()
        {
            if (Session["u_name"] != null || Session["name"] != null)
            {
                // Totals the cart and puts a receipt with today's date into TempData. This receipt
                // is never added to the database.
                int amo = 0;
                foreach (Book b1 in list)
                {
                    amo += int.Parse(b1.unitPrice) * int.Parse(b1.quantity);
                }
                Receipt receipt = new Receipt();
                receipt.Dtae = DateTime.Now;
                receipt.Amount = amo.ToString();
                TempData["Rec"] = receipt;
                TempData["Amo"] = amo;
                return View("AddToCart", list);
            }
            return View("Register");
        }

        public ActionResult AddToCart(Book b)
        {
            if (Session["u_name"] != null || Session["name"] != null)
            {
                // The quantity comes from the "value" request field; a missing or non-numeric
                // value makes int.Parse throw.
                int quan = int.Parse(Request["value"]);
                b.quantity = quan.ToString();
                // The price is read from the database, not taken from the posted book, before the
                // line is added.
                b.unitPrice = ed.Books.First(x => x.bookId == b.bookId).unitPrice;
                int amo = 0;
                // Adding the same book again creates a second cart line; lines are not merged.
                list.Add(b);
                foreach (Book b1 in list)
                {

                    amo += int.Parse(b1.unitPrice) * int.Parse(b1.quantity);
                }
                TempData["Amo"] = amo;
                return View("AddToCart", list);
            }
            return RedirectToAction("Index");
        }
        public ActionResult DeleteFromCart(int bId)
        {
            if (Session["u_name"] != null || Session["name"] != null)
            {
                int i = 0;
                int j = 0;
                // Finds the index of the first line with this book id and removes only that line.
                // For example, with ids [5, 9, 5] and bId 5, the line at index 0 is removed.
                foreach (Book b in list)
                {
                    if (b.bookId == bId)
                    {
                        j++;
                        break;
                    }
                    i++;
                }
                if (j > 0)
                {
                    list.RemoveAt(i);
                }
                int amo = 0;
                foreach (Book b1 in list)
                {
                    amo += int.Parse(b1.unitPrice) * int.Parse(b1.quantity);
                }
                TempData["Amo"] = amo;
                return View("AddToCart", list);
            }
            return View("Register");
        }

        public ActionResult LogOut()
        {
            // Clears whichever login key is set, "u_name" first, and then empties the cart.
            if (Session["u_name"] != null)
            {
                Session["u_name"] = null;
            }
            else
            {
                Session["name"] = null;
            }
            list = new List<Book>();
            return RedirectToAction("Index");
        }
        public ActionResult Receipt()
        {
            return View();
        }
        public JsonResult CheckUserName()
        {
            // Returns true when no stored email equals the lowercased input, so only stored emails
            // that are already lower case can match.
            var userName = Request["email"];
            var users = from o in ed.Users
                           where o.email.Equals(userName.ToLower())
                           select o;
            bool flag;
            if (users.Count() == 0)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Does the same availability check as CheckUserName, but takes the email as an action
        /// parameter; a null email throws.
        /// </summary>
        public JsonResult check(string email)
        {
            var users = from o in ed.Users
                           where o.email.Equals(email.ToLower())
                           select o;
            bool flag;
            if (users.Count() == 0)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }
    }
}
