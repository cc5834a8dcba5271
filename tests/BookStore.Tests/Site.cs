using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BookStore.Tests
{
    // One visitor of a started site: its own cookies, redirects not followed, so that each answer can be read.
    public class Site
    {
        /// <summary>
        /// The environment can point tests at other hosts; the defaults are local ports.
        /// </summary>
        public static readonly string Main = Environment.GetEnvironmentVariable("MAIN_URL") ?? "http://127.0.0.1:8080";
        public static readonly string Early = Environment.GetEnvironmentVariable("EARLY_URL") ?? "http://127.0.0.1:8081";

        readonly HttpClient http;
        public HttpStatusCode Status;
        /// <summary>
        /// Every file PostFiles sends carries FileName; tests change it to check how uploads are
        /// named.
        /// </summary>
        public string Location, Body, FileName = "cover.jpg";

        public Site(string url)
        {
            // With redirects off, a redirect's Location can be asserted. Each handler keeps its
            // own cookies, so each Site is a separate visitor.
            http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(url) };
        }

        public string Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path));

        public string Post(string path, params string[] fields) =>
            Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = new FormUrlEncodedContent(Pairs(fields)) });

        // Posts fields and, for each name in files, a small picture.
        public string PostFiles(string path, string[] files, params string[] fields)
        {
            var form = new MultipartFormDataContent();
            foreach (var f in Pairs(fields)) form.Add(new StringContent(f.Value), f.Key);
            // Every file gets the same four bytes; only the field name and FileName differ.
            foreach (var f in files) form.Add(new ByteArrayContent(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }), f, FileName);
            return Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = form });
        }

        /// <summary>
        /// Group 1 of the first match in the last body; "" when nothing matches.
        /// </summary>
        public string Match(string pattern) => Regex.Match(Body, pattern).Groups[1].Value;

        static IEnumerable<KeyValuePair<string, string>> Pairs(string[] f) =>
            Enumerable.Range(0, f.Length / 2).Select(i => new KeyValuePair<string, string>(f[2 * i], f[2 * i + 1]));

        string Send(HttpRequestMessage request)
        {
            // Blocks until the answer arrives. Status, Location and Body are overwritten on every
            // call, so read them before the next request.
            var response = http.Send(request);
            Status = response.StatusCode;
            // Null when there is no redirect; OriginalString keeps a relative path such as
            // "/Admin/Panel" as sent.
            Location = response.Headers.Location?.OriginalString;
            Body = response.Content.ReadAsStringAsync().Result;
            return Body;
        }
    }

    // The main store as the tests find it: its first user (the admin, logged in here), a category, an author
    // and a book with its pictures, all made through the admin's own screens.
    public class Store
    {
        public const string Admin = "admin@store.test", Password = "admin-pass";
        public readonly Site admin = new Site(Site.Main);
        public readonly string bookId;

        public Store()
        {
            // Signing up first makes the admin user 1 on a fresh store; "pass" repeats the
            // password.
            admin.Post("/Home/SignUp", "email", Admin, "password", Password, "pass", Password);
            admin.Post("/Home/LogIn", "email", Admin, "password", Password);
            // These go through the admin screens, so they depend on the login just made.
            admin.Post("/Admin/AddCategoryToTable", "name", "Science");
            admin.Post("/Admin/AddAuthorToTable", "name", "Sagan");
            bookId = AddBook("Cosmos", "Sagan", "400");
        }

        public string AddBook(string name, string author, string price)
        {
            admin.PostFiles("/Admin/AddBookInDB", new[] { "p0", "p1", "p2", "p3" },
                "name", name, "Author", author, "unitPrice", price, "Class", "BSC", "cat", "Science");
            admin.Get("/Admin/BookTable");
            // name goes into the pattern unescaped, so it must hold no regex metacharacters. The
            // result is "" if the book is not listed.
            return admin.Match("<td>(\\d+)</td><td>" + name + "</td>");
        }

        // A customer, logged in, with an empty cart.
        public Site Customer(string email)
        {
            var c = new Site(Site.Main);
            c.Post("/Home/SignUp", "email", email, "password", "pw", "pass", "pw");
            // Log out and in again so the visitor ends logged in through LogIn, also when the
            // e-mail was already signed up.
            c.Get("/Home/LogOut");
            c.Post("/Home/LogIn", "email", email, "password", "pw");
            return c;
        }

        /// <summary>
        /// value is the quantity; the book is always the fixture's Cosmos at 400.
        /// </summary>
        public string AddToCart(Site customer, string quantity) =>
            customer.Post("/Home/AddToCart", "bookId", bookId, "name", "Cosmos", "unitPrice", "400", "value", quantity);

        // The id of the customer's last order, read from the admin's orders table; "" when there is none.
        public string OrderOf(string email)
        {
            admin.Get("/Admin/SearchUser?na=" + email);
            var cusId = admin.Match("<td>(\\d+)</td><td>" + email);
            // Takes the last row matching cusId.
            var orders = Regex.Matches(admin.Get("/Admin/OrderTable"), "<td>(\\d+)</td><td>customer " + cusId + "</td>");
            return orders.Count == 0 ? "" : orders[orders.Count - 1].Groups[1].Value;
        }
    }

    /// <summary>
    /// xUnit makes one Store for the run and shares it with every class marked
    /// [Collection("store")]; tests run one at a time by the assembly setting above.
    /// </summary>
    [CollectionDefinition("store")]
    public class StoreCollection : ICollectionFixture<Store> { }
}
