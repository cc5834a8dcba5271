/*
 * Checks the earlier store site over HTTP: that its pages open, that admin sign-in guards book
 * changes, that books are added, repriced and deleted by title, and that customer sign-up and
 * sign-in keep to their rules. Each test gets a fresh visitor and a random suffix, so runs against
 * the same database do not collide. Posts that need an anti-forgery token first load the form and
 * copy the token out of it.
 */
using System;
using System.Net;
using Xunit;

namespace BookStore.Tests
{
    // The earlier store, a site of its own; its admin account is the one .ci/run adds as the README tells an operator.
    public class EarlierStoreTests
    {
        /// <summary>
        /// This site signs in by name, not by e-mail.
        /// </summary>
        const string Admin = "admin", AdminPassword = "admin-pass";
        /// <summary>
        /// xUnit makes a new instance for every test, so each test starts with an empty cookie jar
        /// and is signed out.
        /// </summary>
        readonly Site v = new Site(Site.Early);
        /// <summary>
        /// The first eight hex digits of a new GUID, appended to titles and names, so "Dune
        /// 1a2b3c4d" from one run differs from the next.
        /// </summary>
        readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

        [Theory]
        [InlineData("/", "Online Draridex Book Store")]
        [InlineData("/Home/AboutStore", "About the store")]
        [InlineData("/Home/PrivacyPolicy", "Privacy policy")]
        [InlineData("/Home/ContactUS", "Contact us")]
        [InlineData("/Home/SignIN", "Admin sign-in")]
        [InlineData("/Home/signIN", "Admin sign-in")]
        [InlineData("/Books/searchBooks", "Search books")]
        [InlineData("/Admin/searchBook", "Search books")]
        [InlineData("/Customer/Index", "Your account")]
        [InlineData("/Customer/changePassword?uPass=x", "Change password")]
        [InlineData("/Customer/orderBook", "Order a book")]
        [InlineData("/Customer/viewOrder", "Your orders")]
        [InlineData("/Customer/updateCustomerInfo", "Your details")]
        public void PageOpens(string path, string text)
        {
            // The status must be 200 and not a redirect, which Site would leave unfollowed.
            Assert.Contains(text, v.Get(path));
            Assert.Equal(HttpStatusCode.OK, v.Status);
        }

        [Fact]
        public void AdminSignInRightAndWrong()
        {
            SignIn();
            // A good sign-in lands on /Admin/Index; a wrong password is sent back to /Home/SignIN.
            Assert.Equal("/Admin/Index", v.Location);
            v.Post("/Admin/SignInAdmin", "aName", Admin, "aPass", "wrong");
            Assert.Equal("/Home/SignIN", v.Location);
        }

        [Fact]
        public void BookChangesNeedTheAdminSignedIn()
        {
            // Without sign-in the upload is sent to the sign-in page and the book must not reach
            // the public list.
            v.PostFiles("/Admin/addBookDataToDB", new[] { "BookImage" }, "title", "Anon " + unique, "author", "A", "price", "1");
            Assert.Equal("/Home/SignIN", v.Location);
            Assert.DoesNotContain("Anon " + unique, v.Get("/Books/viewBooks"));
        }

        [Fact]
        public void AddsABookWithItsPictureListedForAdminAndCustomers()
        {
            SignIn();
            v.PostFiles("/Admin/addBookDataToDB", new[] { "BookImage" }, "title", "Dune " + unique, "author", "Herbert", "price", "300");
            // After a successful add the admin sees the add form again.
            Assert.Contains("Add a book", v.Body);
            Assert.Contains("Dune " + unique + "</td><td>Herbert</td><td>300", v.Get("/Admin/viewBooks"));
            Assert.Contains("Dune " + unique, v.Get("/Books/viewBooks"));
            // The default upload name, cover.jpg, must be served from /Images/.
            v.Get("/Images/cover.jpg");
            Assert.Equal(HttpStatusCode.OK, v.Status);
            // A name with a folder part is expected under /Images/ with only its file name.
            v.FileName = "shelf/" + unique + ".jpg";
            v.PostFiles("/Admin/addBookDataToDB", new[] { "BookImage" }, "title", "Shelf " + unique, "author", "A", "price", "1");
            v.Get("/Images/" + unique + ".jpg");
            Assert.Equal(HttpStatusCode.OK, v.Status);
            // A file that is not a picture must make the whole add fail, so the title is not
            // listed.
            v.FileName = "notes.txt";
            v.PostFiles("/Admin/addBookDataToDB", new[] { "BookImage" }, "title", "Notes " + unique, "author", "A", "price", "1");
            Assert.DoesNotContain("Notes " + unique, v.Get("/Admin/viewBooks"));
        }

        [Fact]
        public void ChangesAPriceAndDeletesABookByTitle()
        {
            SignIn();
            v.PostFiles("/Admin/addBookDataToDB", new[] { "BookImage" }, "title", "Emma " + unique, "author", "Austen", "price", "200");
            Assert.Contains("New price", v.Get("/Admin/updateBook"));
            // The token is taken from the update form loaded just before, which is still in Body.
            v.Post("/Admin/updateInDB", "title", "Emma " + unique, "price", "250", Token, v.Match(TokenValue));
            Assert.Contains("Emma " + unique + "</td><td>Austen</td><td>250", v.Get("/Admin/viewBooks"));
            Assert.Contains("Delete a book", v.Get("/Admin/deleteBook"));
            // A GET to the delete action must leave the book in place.
            v.Get("/Admin/deleteInDB?title=Emma " + unique);
            Assert.Contains("Emma " + unique, v.Get("/Admin/viewBooks"));
            // Reloads the delete form because Body now holds the book list, which carries no
            // token.
            v.Get("/Admin/deleteBook");
            // An unknown title brings back the delete form, whose fresh token the next post then
            // copies.
            Assert.Contains("Delete a book", v.Post("/Admin/deleteInDB", "title", "Nobody " + unique, Token, v.Match(TokenValue)));
            v.Post("/Admin/deleteInDB", "title", "Emma " + unique, Token, v.Match(TokenValue));
            Assert.DoesNotContain("Emma " + unique, v.Get("/Admin/viewBooks"));
            v.Get("/Admin/updateBook");
            // Updating a title that no longer exists brings back the update form.
            Assert.Contains("New price", v.Post("/Admin/updateInDB", "title", "Emma " + unique, "price", "1", Token, v.Match(TokenValue)));
        }

        [Fact]
        public void RegisterWithDifferentPasswordsRegistersNobody()
        {
            Assert.Contains("Repeat password", v.Get("/Customer/SignUP"));
            // Different passwords refuse the sign-up, so the name must still be free:
            // checkUserExist answers "True" for a name nobody has.
            Assert.Contains("the passwords do not match", Register("ann" + unique, "a", "b"));
            Assert.Equal("True", v.Get("/Customer/checkUserExist?nm=ann" + unique));
        }

        [Fact]
        public void SignedUpCustomerSignsInOnlyWithTheirPassword()
        {
            Register("bob" + unique, "pw", "pw");
            // A successful sign-up lands on /Home/Index.
            Assert.Equal("/Home/Index", v.Location);
            v.Post("/Customer/SignINCustomer", "cName", "bob" + unique, "cPass", "pw");
            Assert.Equal("/Customer/Index", v.Location);
            v.Post("/Customer/SignINCustomer", "cName", "bob" + unique, "cPass", "wrong");
            Assert.Equal("/Home/SignIN", v.Location);
        }

        [Fact]
        public void CheckUserExistAnswersForTakenAndFreeNames()
        {
            Register("cid" + unique, "pw", "pw");
            // A taken name answers "False".
            Assert.Equal("False", v.Get("/Customer/checkUserExist?nm=cid" + unique));
            Assert.Equal("True", v.Get("/Customer/checkUserExist?nm=free" + unique));
            // Signing up again under a taken name is refused, and the first password still signs
            // in.
            Assert.Contains("That name is taken", Register("cid" + unique, "pw", "pw"));
            v.Post("/Customer/SignINCustomer", "cName", "cid" + unique, "cPass", "pw");
            Assert.Equal("/Customer/Index", v.Location);
        }

        /// <summary>
        /// Captures the value of the hidden anti-forgery field; Match returns that first group.
        /// </summary>
        const string Token = "__RequestVerificationToken", TokenValue = "name=\"" + Token + "\" type=\"hidden\" value=\"([^\"]*)";

        void SignIn() => v.Post("/Admin/SignInAdmin", "aName", Admin, "aPass", AdminPassword);

        /// <summary>
        /// Posts a full sign-up form with fixed card, address and phone values, returning the page
        /// the site answers with.
        /// </summary>
        string Register(string name, string pass, string repeat) =>
            v.Post("/Customer/Register", "uName", name, "uPass", pass, "uRePass", repeat,
                "uCreditCardNo", "4111", "uAddress", "1 Main St", "uContactNo", "555");
    }
}
