/*
 * Drives the main store's admin screens over HTTP against a running site and checks the HTML it
 * sends back. All tests share the Store fixture of the "store" collection, so the admin account,
 * Science, Sagan and Cosmos exist before any test runs, and the admin visitor's logged-in cookies
 * carry over from test to test. Data written by one test stays for the next, so each test adds
 * rows of its own, finds them by name and matches counts loosely. A visitor made with new Site
 * starts with no cookies and shows how the site treats someone who is not logged in.
 */
using System.Net;
using Xunit;

namespace BookStore.Tests
{
    [Collection("store")]
    public class AdminTests
    {
        readonly Store store;
        readonly Site admin;
        /// <summary>
        /// admin is the fixture's visitor, so every test here acts through the one logged-in admin
        /// session.
        /// </summary>
        public AdminTests(Store store) { this.store = store; admin = store.admin; }

        [Fact]
        public void PanelShowsTheCounts()
        {
            // "[1-9]" only requires the first digit of the book count to be non-zero, which holds
            // once the fixture's Cosmos exists, whatever other tests have added.
            Assert.Matches("Customers: \\d+ \\| Orders: \\d+ \\| Books: [1-9]", admin.Get("/Admin/Panel"));
        }

        [Fact]
        public void PanelLogsInTheAdminAndNoOtherUser()
        {
            // A fresh visitor posting the admin's credentials straight to Panel gets the panel;
            // the second visitor below uses a real customer's credentials and must be sent home.
            Assert.Contains("Admin panel", new Site(Site.Main).Post("/Admin/Panel", "email", Store.Admin, "password", Store.Password));
            // Customer signs mallory up and logs her in; logging out ends that session but keeps
            // the account, so her credentials are valid ones.
            store.Customer("mallory@store.test").Get("/Home/LogOut");
            var v = new Site(Site.Main);
            v.Post("/Admin/Panel", "email", "mallory@store.test", "password", "pw");
            Assert.Equal("/", v.Location);
        }

        [Theory]
        [InlineData("Panel")]
        [InlineData("Table")]
        [InlineData("SearchUser?na=a")]
        [InlineData("BookTable")]
        [InlineData("SearchBook?na=a")]
        [InlineData("ViewBooks")]
        [InlineData("AddBookView")]
        [InlineData("UpdateBookView?bId=1")]
        [InlineData("DeleteBook?bId=1")]
        [InlineData("OrderTable")]
        [InlineData("SearchReceipt?na=1")]
        [InlineData("OrderDetailTable")]
        [InlineData("Message")]
        [InlineData("CategoryTable")]
        [InlineData("AddCategory")]
        [InlineData("UpdateCategoryView?cId=1")]
        [InlineData("AuthorTable")]
        [InlineData("DeleteAuthorView?cId=1")]
        public void EveryScreenSendsAVisitorAway(string screen)
        {
            var v = new Site(Site.Main);
            var at = "/Admin/" + screen;
            // Redirects are not followed by Site, so the loop follows at most five of them by hand
            // and stops at the first answer with no Location. For example, "/Admin/Table" sends a
            // visitor to "/Admin", which must lead on to "/".
            for (int i = 0; i < 5 && v.Get(at) != null && v.Location != null; i++)
            {
                at = v.Location;
            }
            Assert.Equal("/", at);
            // The last page reached must be the home page, not an empty redirect answer.
            Assert.Contains("Top Most", v.Body);
        }

        [Fact]
        public void UsersTableAndSearch()
        {
            // The admin is user 1, so its row starts with id 1 followed by the e-mail.
            var row = "<td>1</td><td>" + Store.Admin + "</td>";
            Assert.Contains(row, admin.Get("/Admin/Table"));
            Assert.Contains(row, admin.Get("/Admin/SearchUser?na=admin@"));
            Assert.DoesNotContain(row, admin.Get("/Admin/SearchUser?na=zzz"));
        }

        [Fact]
        public void BooksTableSearchAndPage()
        {
            Assert.Contains("Cosmos", admin.Get("/Admin/BookTable"));
            Assert.Contains("Cosmos", admin.Get("/Admin/SearchBook?na=Sagan"));
            Assert.DoesNotContain("Cosmos", admin.Get("/Admin/SearchBook?na=zzz"));
            Assert.Contains("Books table", admin.Get("/Admin/ViewBooks"));
        }

        [Fact]
        public void AddsABookWithItsPicturesAndRefusesItTwice()
        {
            // The author picker lists the authors table, where the fixture put Sagan.
            Assert.Contains("<option>Sagan</option>", admin.Get("/Admin/AddBookView"));
            // AddBook uploads four pictures, p0 to p3, and reads the new id from the book table;
            // an empty string means no row with that name was found.
            var id = store.AddBook("Contact", "Sagan", "300");
            Assert.NotEqual("", id);
            var picture = new Site(Site.Main);
            // The fourth upload, p3, is expected at /Files/<id>3.jpg, so a picture's index follows
            // the book id in its file name.
            picture.Get("/Files/" + id + "3.jpg");
            Assert.Equal(HttpStatusCode.OK, picture.Status);
            // Same name and author as the book just added, so it must be refused even with a
            // different picture count.
            admin.PostFiles("/Admin/AddBookInDB", new[] { "p0" }, "name", "Contact", "Author", "Sagan", "unitPrice", "300", "Class", "BSC", "cat", "Science");
            Assert.Contains("Book Already Exists", admin.Body);
            // A book with no pictures at all is still accepted and leads back to the panel.
            admin.PostFiles("/Admin/AddBookInDB", new string[0], "name", "Bare", "Author", "Sagan", "unitPrice", "10", "Class", "BSC", "cat", "Science");
            Assert.Equal("/Admin/Panel", admin.Location);
        }

        [Fact]
        public void UpdatesABooksFieldsCategoryAndPictures()
        {
            // Adds Astronomy first so the update below can name it through cat.
            admin.Post("/Admin/AddCategoryToTable", "name", "Astronomy");
            var id = store.AddBook("Pale Blue Dot", "Sagan", "300");
            Assert.Contains("value=\"Pale Blue Dot\"", admin.Get("/Admin/UpdateBookView?bId=" + id));
            // Five pictures this time, so the fifth, p4, must appear as /Files/<id>4.jpg after the
            // update.
            admin.PostFiles("/Admin/UpdateBookInDB", new[] { "p0", "p1", "p2", "p3", "p4" }, "bookId", id, "quantity", "0",
                "category", "1", "name", "Pale Blue Dot II", "Author", "Sagan", "unitPrice", "350", "Class", "MSC", "cat", "Astronomy");
            Assert.Equal("/Admin/BookTable", admin.Location);
            // The row shows the price with an "Rs." prefix and the quantity as "sold 0".
            Assert.Contains("<td>" + id + "</td><td>Pale Blue Dot II</td><td>Sagan</td><td>Rs.350</td><td>sold 0</td><td>MSC</td>",
                admin.Get("/Admin/BookTable"));
            // The expected category is Astronomy, the one named by cat, read from the same table
            // page.
            Assert.Matches("Pale Blue Dot II</td>.*\\s*<td>Astronomy</td>", admin.Body);
            var picture = new Site(Site.Main);
            picture.Get("/Files/" + id + "4.jpg");
            Assert.Equal(HttpStatusCode.OK, picture.Status);
        }

        [Fact]
        public void DeletesABook()
        {
            var id = store.AddBook("Billions", "Sagan", "100");
            Assert.Contains("Delete Billions by Sagan?", admin.Get("/Admin/DeleteBook?bId=" + id));
            // A GET to the delete action must not delete; the book is still listed until the POST
            // below.
            admin.Get("/Admin/DeleteBookInDB?bookId=" + id);
            Assert.Contains("Billions", admin.Get("/Admin/BookTable"));
            admin.Post("/Admin/DeleteBookInDB", "bookId", id);
            Assert.DoesNotContain("Billions", admin.Get("/Admin/BookTable"));
        }

        [Fact]
        public void OrderReceiptAndOrderLineTablesAndSearches()
        {
            // A new customer puts one Cosmos in the cart and checks out, which must create an
            // order, its receipt and its order line.
            var c = store.Customer("tables@store.test");
            store.AddToCart(c, "1");
            c.Get("/Home/CheckOut");
            var orderId = store.OrderOf("tables@store.test");
            Assert.Contains("Pending", admin.Get("/Admin/SearchOrder?na=Pend"));
            Assert.DoesNotContain("Pending", admin.Get("/Admin/SearchOrder?na=zzz"));
            // Receipts and order lines are listed as "order <id>", and both tables must show this
            // order.
            Assert.Contains("order " + orderId + "</td>", admin.Get("/Admin/ReceiptTable"));
            Assert.Contains("order " + orderId + "</td>", admin.Get("/Admin/SearchReceipt?na=" + orderId));
            // A non-numeric order id cannot be searched, so the test expects a redirect back to
            // the receipt table.
            admin.Get("/Admin/SearchReceipt?na=abc");
            Assert.Equal("/Admin/ReceiptTable", admin.Location);
            Assert.Contains("order " + orderId + "</td>", admin.Get("/Admin/OrderDetailTable"));
            // Searching order id 0 must not list this order's line.
            Assert.DoesNotContain("order " + orderId + "</td>", admin.Get("/Admin/SearchOrderDe?na=0"));
            c.Get("/Home/LogOut");
        }

        [Fact]
        public void CategoriesAddRefuseRenameAndDelete()
        {
            // Posting a new category sends the admin back to the category table.
            admin.Post("/Admin/AddCategoryToTable", "name", "Poetry");
            Assert.Equal("/Admin/CategoryTable", admin.Location);
            Assert.Contains("Category Already Exists", admin.Post("/Admin/AddCategoryToTable", "name", "Poetry"));
            Assert.DoesNotContain("Science", admin.Get("/Admin/SearchCategory?na=Poet"));
            // Reads the id from the search page fetched just before, whose Body still holds
            // Poetry's edit link.
            var id = admin.Match("Poetry</td><td><a href=\"/Admin/UpdateCategoryView\\?cId=(\\d+)");
            Assert.Contains("value=\"Poetry\"", admin.Get("/Admin/UpdateCategoryView?cId=" + id));
            admin.Post("/Admin/UpdateCategoryToTable", "Id", id, "name", "Verse");
            Assert.Contains("Verse", admin.Get("/Admin/CategoryTable"));
            Assert.Contains("Delete Verse?", admin.Get("/Admin/DeleteCategoryView?cId=" + id));
            admin.Post("/Admin/DeleteCategoryToTable", "Id", id);
            Assert.DoesNotContain("Verse", admin.Get("/Admin/CategoryTable"));
            // A delete posted for Id 1 must still leave Science, the fixture's category that
            // Cosmos uses, in the table.
            admin.Post("/Admin/DeleteCategoryToTable", "Id", "1");
            Assert.Contains("Science", admin.Get("/Admin/CategoryTable"));
        }

        [Fact]
        public void AuthorsAddRefuseRenameOnTheBooksAndDeleteOnlyWithoutBooks()
        {
            admin.Post("/Admin/AddAuthorToTable", "name", "Asimov");
            Assert.Contains("Author Already Exists", admin.Post("/Admin/AddAuthorToTable", "name", "Asimov"));
            Assert.DoesNotContain("Sagan", admin.Get("/Admin/SearchAuthor?na=Asim"));
            // The id comes from the search page fetched just before, which lists Asimov with his
            // edit link.
            var id = admin.Match("Asimov</td><td><a href=\"/Admin/UpdateAuthorView\\?cId=(\\d+)");
            var book = store.AddBook("Foundation", "Asimov", "250");
            // Opening author 1's edit screen first must not change which author the rename
            // reaches; the Cosmos check below shows Sagan untouched.
            admin.Get("/Admin/UpdateAuthorView?cId=1");
            admin.Get("/Admin/UpdateAuthorView?cId=" + id);
            admin.Post("/Admin/UpdateAuthorToTable", "Id", id, "name", "Isaac Asimov");
            Assert.Contains("Isaac Asimov", admin.Get("/Admin/AuthorTable"));
            // A rename is expected to reach the books too, because a book keeps its author's name
            // as text.
            Assert.Contains("<td>" + book + "</td><td>Foundation</td><td>Isaac Asimov</td>", admin.Get("/Admin/BookTable"));
            Assert.Contains("<td>" + store.bookId + "</td><td>Cosmos</td><td>Sagan</td>", admin.Body);
            Assert.Contains("Delete Isaac Asimov?", admin.Get("/Admin/DeleteAuthorView?cId=" + id));
            // Asimov still has Foundation, so the delete must leave him in the table.
            admin.Post("/Admin/DeleteAuthorToTable", "Id", id);
            Assert.Contains("Isaac Asimov", admin.Get("/Admin/AuthorTable"));
            admin.Post("/Admin/AddAuthorToTable", "name", "Nobody Yet");
            // Reloads the table so that Match reads Nobody Yet's edit link from it.
            admin.Get("/Admin/AuthorTable");
            var unused = admin.Match("Nobody Yet</td><td><a href=\"/Admin/UpdateAuthorView\\?cId=(\\d+)");
            admin.Get("/Admin/DeleteAuthorView?cId=" + unused);
            // An author with no books is deleted.
            admin.Post("/Admin/DeleteAuthorToTable", "Id", unused);
            Assert.DoesNotContain("Nobody Yet", admin.Get("/Admin/AuthorTable"));
        }

        [Fact]
        public void LogOutEndsTheAdminSession()
        {
            // A separate visitor logs in and out, so the shared admin session stays logged in for
            // the other tests.
            var v = new Site(Site.Main);
            v.Post("/Home/LogIn", "email", Store.Admin, "password", Store.Password);
            Assert.Contains("Admin panel", v.Get("/Admin/Panel"));
            v.Get("/Admin/logOut");
            Assert.Equal("/", v.Location);
            v.Get("/Admin/Table");
            // After log-out the admin screens redirect to "/Admin".
            Assert.Equal("/Admin", v.Location);
        }
    }
}
