/*
 * Gives the admin screens read, search, add, update and delete access to users, books, orders,
 * order lines, receipts, messages, categories and authors over one data context. Each search is
 * either a substring test on text columns or an equality on an order id, and the database runs it.
 * Each write calls SaveChanges at once, so every add, update or delete is stored on its own.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace onlineBookStore.Models
{
    public class AdminRepository : IAdminRepository
    {
        /// <summary>
        /// One context for the repository's whole life; the controller factory builds a new
        /// repository per controller, so entities tracked here are not shared with other
        /// controllers' repositories.
        /// </summary>
        StoreDataBaseEntities2 ed = new StoreDataBaseEntities2();

        public User[] getAllUsers()
        {
            return ed.Users.ToArray();
        }

        public Order[] getAllOrders()
        {
            return ed.Orders.ToArray();
        }

        public Book[] getAllBooks()
        {
            return ed.Books.ToArray();
        }

        // The admin is user 1; First throws when the e-mail and password are not the admin's.
        public User LogIn(User u)
        {
            return ed.Users.First(x => x.Id == 1 && x.email == u.email && x.password == u.password);
        }

        public List<User> table()
        {
            return ed.Users.ToList();
        }

        public List<User> searchUser(string n)
        {
            return ed.Users.Where(x => x.email.Contains(n)).ToList();
        }

        public List<Book> bookTable()
        {
            // Include loads each book's Category1 in the same query, so every row can show its
            // category name.
            return ed.Books.Include(x => x.Category1).ToList();
        }

        public List<Book> searchBook(string n)
        {
            return ed.Books.Include(x => x.Category1).Where(x => x.name.Contains(n) || x.Author.Contains(n)).ToList();
        }

        public Book getBook(int id)
        {
            // Find looks first among entities this context already tracks, then in the database,
            // and returns null for an unknown id.
            return ed.Books.Find(id);
        }

        public void addBook(Book b)
        {
            ed.Books.Add(b);
            ed.SaveChanges();
        }

        public void updateBook(Book b)
        {
            // Marking the entity Modified attaches it if needed and writes every mapped column
            // from b, so empty fields in b overwrite stored values; if this context already tracks
            // another instance with the same key, EF6 throws instead.
            ed.Entry(b).State = EntityState.Modified;
            ed.SaveChanges();
        }

        public void deleteBook(Book b)
        {
            // Reloads by bookId so a detached Book built from a form can be removed; for an
            // unknown id, Find returns null and Remove throws.
            ed.Books.Remove(ed.Books.Find(b.bookId));
            ed.SaveChanges();
        }

        public List<Order> orderTable()
        {
            return ed.Orders.ToList();
        }

        public List<Order> searchOrder(string s)
        {
            return ed.Orders.Where(x => x.status.Contains(s)).ToList();
        }

        public List<orderDetail> orderDetailTable()
        {
            return ed.orderDetails.ToList();
        }

        public List<orderDetail> searchOrderDe(int orderId)
        {
            return ed.orderDetails.Where(x => x.orderId == orderId).ToList();
        }

        public List<Receipt> getAllReceipt()
        {
            return ed.Receipts.ToList();
        }

        public List<Receipt> searchReceipt(int orderId)
        {
            // ordId is the receipt's own key, so at most one receipt matches.
            return ed.Receipts.Where(x => x.ordId == orderId).ToList();
        }

        public List<Contact> getAllMessages()
        {
            return ed.Contacts.ToList();
        }

        public List<Contact> searchMessage(string s)
        {
            return ed.Contacts.Where(x => x.name.Contains(s) || x.email.Contains(s) || x.message.Contains(s)).ToList();
        }

        public List<Category> getAllCategory()
        {
            return ed.Categories.ToList();
        }

        public List<Category> checkCategory(string name)
        {
            // Exact equality, unlike searchCat; a non-empty list means the name is already stored.
            return ed.Categories.Where(x => x.name == name).ToList();
        }

        public List<Category> searchCat(string s)
        {
            return ed.Categories.Where(x => x.name.Contains(s)).ToList();
        }

        public Category getCategory(int id)
        {
            return ed.Categories.Find(id);
        }

        public void addCategory(Category c)
        {
            ed.Categories.Add(c);
            ed.SaveChanges();
        }

        public void updateCategory(Category c)
        {
            ed.Entry(c).State = EntityState.Modified;
            ed.SaveChanges();
        }

        public void deleteCategory(Category c)
        {
            // Unlike deleteBook, c is removed as given, so it must be an entity this context
            // tracks, such as one returned by getCategory.
            ed.Categories.Remove(c);
            ed.SaveChanges();
        }

        public List<Author> getAllAuthors()
        {
            return ed.Authors.ToList();
        }

        public List<Author> searchAuthor(string s)
        {
            return ed.Authors.Where(x => x.name.Contains(s)).ToList();
        }

        public Author getAuthor(int id)
        {
            return ed.Authors.Find(id);
        }

        public void addAuthor(Author a)
        {
            ed.Authors.Add(a);
            ed.SaveChanges();
        }

        public void updateAuthor(Author a)
        {
            ed.Entry(a).State = EntityState.Modified;
            ed.SaveChanges();
        }

        public void deleteAuthor(Author a)
        {
            ed.Authors.Remove(a);
            ed.SaveChanges();
        }
    }
}
