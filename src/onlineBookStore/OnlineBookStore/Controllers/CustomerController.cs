/*
 * Handles customer sign-in and registration against the Users table, plus several actions that
 * only render views. Register copies the posted form fields into a new User and saves it only when
 * the two password fields match and checkUserExist reports the name as free; otherwise it shows
 * the sign-up view again. Sign-in redirects on exactly one match of name and password but, unlike
 * the admin sign-in, stores nothing in the session.
 */
using OnlineBookStore.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
namespace OnlineBookStore.Controllers
{
    public class CustomerController : Controller
    {
        OnlineDraridexBookStoreEntities2 db = new OnlineDraridexBookStoreEntities2();
        // GET: Customer
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult changePassword()
        {
            string pass = Request["uPass"];
            var updateResult = from x in db.Users
                               where x.uPassword == pass
                               select x;
            return View();
        }
        public ActionResult SignINCustomer()
        {
            string name = Request["cName"];
            string pass = Request["cPass"];
            var result = from x in db.Users
                         where x.uName == name && x.uPassword == pass
                         select x;
            // Exactly one matching row is required, so two users with the same name and password
            // fail sign-in just as no match does.
            int count = 0;
            foreach (var item in result)
            {
                count += 1;
            }

            if (count == 1)
            {
                return Redirect("/Customer/Index");
            }
            else
            {
                return Redirect("/Home/SignIN");
            }
        }
        public ActionResult SignUP()
        {
            return View();
        }
        /// <summary>
        /// Returns true when no user has the name nm, meaning the name is free, and false when one
        /// already exists.
        /// </summary>
        public bool checkUserExist(string nm)
        {
            var result = from x in db.Users
                         where x.uName == nm
                         select x;
            if (result.Any())
            {
                db.SaveChanges();
                return false;
            }
            else
            {
                db.SaveChanges();
                return true;
            }
        }
        public ActionResult Register()
        {
            User user = new User();
            user.uName = Request["uName"];
            user.uPassword = Request["uPass"];
            string repass = Request["uRePass"];
            user.uCreditCardNo = Request["uCreditCardNo"];
            user.uAddress = Request["uAddress"];
            user.uContactNo = Request["uContactNo"];
            // With &&, the name lookup runs only when the passwords match; a mismatched retype
            // skips the database and falls through to the form view.
            if (user.uPassword == repass && checkUserExist(user.uName))
            {
                db.Users.Add(user);
                db.SaveChanges();
                return Redirect("../Home/Index");
            }
            
            return View();
        }
        public ActionResult orderBook()
        {
            return View();
        }
        public ActionResult viewOrder()
        {
            return View();
        }
        public ActionResult updateCustomerInfo()
        {
            return View();
        }
    }
}
