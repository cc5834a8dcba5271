/*
 * Tests the bookstore site end to end by sending GET and POST requests through Site objects and
 * checking the returned HTML, JSON or redirect target in Location. Each Site object carries its
 * own login from one request to the next, so a fresh one acts as an anonymous visitor. The shared
 * Store supplies a seeded book (Cosmos by Sagan, Rs.400, Science, class BSC), an admin login and
 * helpers that make customers, fill carts and look up orders.
 */
using System.Text.Json;
using Xunit;

namespace BookStore.Tests
{
    [Collection("store")]
    public class StorefrontTests
    {
        /// <summary>
        /// Shared by every test in the store collection, so data one test adds, such as the Cats
        /// &amp; Dogs book, stays visible to the others.
        /// </summary>
        readonly Store store;
        public StorefrontTests(Store store) { this.store = store; }

        [Fact]
        public void HomePageListsBooksAndCategories()
        {
            var body = new Site(Site.Main).Get("/");
            Assert.Contains("Cosmos by Sagan, Rs.400", body);
            Assert.Contains("<option>Science</option>", body);
        }

        [Fact]
        public void BrowsesByCategoryAndClass()
        {
            var v = new Site(Site.Main);
            Assert.Contains("Cosmos", v.Get("/Home/BscCat?cat=Science&cla=BSC"));
            Assert.DoesNotContain("Cosmos", v.Get("/Home/BscCat?cat=Science&cla=MSC"));
        }

        /// <summary>
        /// Each query is a comma-separated list: a price, a name or author prefix, or a name
        /// followed by further fields, down to a partial category.
        /// </summary>
        [Theory]
        [InlineData("400")]
        [InlineData("Cosm")]
        [InlineData("Saga")]
        [InlineData("Cosmos,Sagan")]
        [InlineData("Cosmos,400")]
        [InlineData("Cosmos,Sagan,40")]
        [InlineData("Cosmos,Sagan,40,Scien")]
        public void SearchFindsTheBookByEachShapeOfQuery(string n)
        {
            // Search answers with a JSON string holding HTML, so the body is deserialized before
            // the link text is matched.
            var html = JsonSerializer.Deserialize<string>(new Site(Site.Main).Post("/Home/Search", "n", n));
            Assert.Contains("CartDetails?bookId=" + store.bookId + "&name=Cosmos&unitPrice=400", html);
        }

        [Fact]
        public void SearchWritesTheBookNameAsText()
        {
            store.AddBook("Cats & Dogs", "Sagan", "90");
            // The ampersand must come back as &amp;, so the name is expected to be HTML-encoded
            // rather than written as raw markup.
            Assert.Contains(">Cats &amp; Dogs<", JsonSerializer.Deserialize<string>(new Site(Site.Main).Post("/Home/Search", "n", "Cats")));
        }

        [Fact]
        public void SearchLeavesOutBooksThatDoNotMatch()
        {
            // The body is left as raw JSON here, which is enough because any match would still
            // contain the text Cosmos.
            Assert.DoesNotContain("Cosmos", new Site(Site.Main).Post("/Home/Search", "n", "Cosmos,Nobody"));
        }

        [Fact]
        public void BookDetailShowsTheBook()
        {
            Assert.Contains("By Sagan, class BSC, Rs.400", new Site(Site.Main).Get("/Home/BookDetail?bId=" + store.bookId));
        }

        [Fact]
        public void SignUpRefusesATakenEmailAndDifferentPasswords()
        {
            var v = new Site(Site.Main);
            Assert.Contains("User Name Already Exists", v.Post("/Home/SignUp", "email", Store.Admin, "password", "x", "pass", "x"));
            Assert.Contains("Password MisMatch", v.Post("/Home/SignUp", "email", "new@store.test", "password", "x", "pass", "y"));
            // A failed sign-up must not create the account, so the new address still reads as
            // free.
            Assert.Equal("true", v.Get("/Home/check?email=new@store.test"));
        }

        [Fact]
        public void SignUpLogsTheNewCustomerIn()
        {
            var c = new Site(Site.Main);
            c.Post("/Home/SignUp", "email", "dora@store.test", "password", "pw", "pass", "pw");
            Assert.Equal("/", c.Location);
            Assert.Contains("dora@store.test", c.Get("/"));
        }

        [Fact]
        public void LogInWithAWrongPasswordGoesBackToRegister()
        {
            var v = new Site(Site.Main);
            v.Post("/Home/LogIn", "email", Store.Admin, "password", "wrong");
            Assert.Equal("/Home/Register", v.Location);
            // The same Site object carries the admin login on, so the panel opens on the next
            // request.
            v.Post("/Home/LogIn", "email", Store.Admin, "password", Store.Password);
            Assert.Equal("/", v.Location);
            Assert.Contains("Admin panel", v.Get("/Admin/Panel"));
        }

        [Fact]
        public void EmailAndPasswordChecks()
        {
            var v = new Site(Site.Main);
            Assert.Equal("false", v.Get("/Home/CheckUserName?email=" + Store.Admin));
            Assert.Equal("true", v.Get("/Home/CheckUserName?email=free@store.test"));
            Assert.Equal("false", v.Get("/Home/check?email=" + Store.Admin));
            Assert.Equal("true", v.Get("/Home/CheckPas?password=a&pass=a"));
            Assert.Equal("false", v.Get("/Home/CheckPas?password=a&pass=b"));
        }

        [Fact]
        public void CartAddsTotalsAndRemoves()
        {
            var c = store.Customer("cart@store.test");
            Assert.Contains("Quantity", c.Get("/Home/CartDetails?bookId=" + store.bookId + "&name=Cosmos&unitPrice=400"));
            Assert.Contains("Total: Rs.800", store.AddToCart(c, "2"));
            // The posted unitPrice of 1 does not count: one more copy at the stored Rs.400 takes
            // 2×400=800 to 1200.
            Assert.Contains("Total: Rs.1200", c.Post("/Home/AddToCart", "bookId", store.bookId, "name", "Cosmos", "unitPrice", "1", "value", "1"));
            // A second customer sees an empty cart, so carts are kept per login.
            Assert.Contains("Total: Rs.0", store.Customer("other@store.test").Get("/Home/ViewCart"));
            Assert.Contains("Total: Rs.1200", c.Get("/Home/ViewCart"));
            Assert.Contains("Amount: Rs.1200", c.Get("/Home/Receipt"));
            // The test expects Rs.400 to remain after the delete, matching the single copy added
            // by the second request.
            Assert.Contains("Total: Rs.400", c.Get("/Home/DeleteFromCart?bId=" + store.bookId));
            c.Get("/Home/LogOut");
            Assert.Equal("/", c.Location);
            Assert.DoesNotContain("cart@store.test", c.Get("/"));
        }

        [Fact]
        public void CartNeedsALoggedInCustomer()
        {
            var v = new Site(Site.Main);
            Assert.Contains("Sign up", v.Get("/Home/CartDetails?bookId=" + store.bookId));
            Assert.Contains("Sign up", v.Get("/Home/ViewCart"));
        }

        [Fact]
        public void CheckOutWritesTheOrderItsLinesTheSoldCountAndTheReceipt()
        {
            var c = store.Customer("buyer@store.test");
            store.AddToCart(c, "3");
            Assert.Contains("Order Placed Successfully", c.Get("/Home/CheckOut"));
            var orderId = store.OrderOf("buyer@store.test");
            store.admin.Get("/Admin/SearchOrderDe?na=" + orderId);
            // Three copies at Rs.400 make one order line, and the receipt below must show
            // 3×400=1200.
            Assert.Contains("book " + store.bookId + "</td><td>x 3</td><td>Rs.400", store.admin.Body);
            store.admin.Get("/Admin/SearchReceipt?na=" + orderId);
            Assert.Contains("order " + orderId + "</td><td>Rs.1200", store.admin.Body);
            store.admin.Get("/Admin/SearchBook?na=Cosmos");
            // Passes on any sold count from 1 to 9 at the start, since other tests may also have
            // checked out the same book.
            Assert.Matches("sold [1-9]", store.admin.Body);
            c.Get("/Home/CheckOut");
            // Once the cart has been checked out, a second CheckOut redirects to the home page.
            Assert.Equal("/", c.Location);
            c.Get("/Home/LogOut");
        }

        [Fact]
        public void CheckOutSendsAVisitorToRegisterAndLoggingInCompletesIt()
        {
            // Creates the late customer, then logs out so the visitor below can later log in with
            // that account.
            store.Customer("late@store.test").Get("/Home/LogOut");
            var visitor = new Site(Site.Main);
            visitor.Post("/Home/LogIn", "email", Store.Admin, "password", Store.Password);
            // The cart is filled while logged in as admin, and the admin logout then leaves the
            // visitor anonymous with items still in the cart.
            store.AddToCart(visitor, "1");
            visitor.Get("/Admin/logOut");
            visitor.Get("/Home/CheckOut");
            Assert.Equal("/Home/Register", visitor.Location);
            // Logging in with pw relies on Store.Customer having registered that password; the
            // login is expected to finish the pending checkout.
            visitor.Post("/Home/LogIn", "email", "late@store.test", "password", "pw");
            Assert.NotEqual("", store.OrderOf("late@store.test"));
            visitor.Get("/Home/LogOut");
        }

        [Fact]
        public void ContactMessageReachesTheAdmin()
        {
            var v = new Site(Site.Main);
            Assert.Contains("Contact us", v.Get("/Home/Contact"));
            v.Post("/Home/SubmitMessage", "name", "Eve", "email", "eve@store.test", "message", "Where is my book?");
            Assert.Equal("/Home/Contact", v.Location);
            Assert.Contains("Where is my book?", store.admin.Get("/Admin/Message"));
            // A partial email such as eve@ is enough to find the message, while zzz matches
            // nothing.
            Assert.Contains("Where is my book?", store.admin.Get("/Admin/SearchMessage?na=eve@"));
            Assert.DoesNotContain("Where is my book?", store.admin.Get("/Admin/SearchMessage?na=zzz"));
        }

        [Fact]
        public void OtherPagesOpen()
        {
            var v = new Site(Site.Main);
            Assert.Contains("About", v.Get("/Home/About"));
            // With nothing bought in this session, the receipt page shows its empty message
            // instead of an amount.
            Assert.Contains("No receipt yet", v.Get("/Home/Receipt"));
            Assert.Contains("Books", v.Get("/Book/Index"));
            Assert.Contains("No book chosen", v.Get("/Book/AddToCart"));
            Assert.Contains("eve@store.test", v.Get("/Customer/Index?email=eve@store.test"));
        }
    }
}
