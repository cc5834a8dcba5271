/*
 * Contract that AdminRepository fulfils for the admin controller. The array methods return whole
 * tables, the List methods feed the admin tables and searches, and in the implementation each add,
 * update and delete is saved before it returns.
 */
using System.Collections.Generic;

namespace onlineBookStore.Models
{
    public interface IAdminRepository
    {
        User[] getAllUsers();
        Order[] getAllOrders();
        Book[] getAllBooks();
        /// <summary>
        /// Returns the admin user for matching credentials; AdminRepository throws rather than
        /// returning null when none match.
        /// </summary>
        User LogIn(User u);
        List<User> table();
        List<User> searchUser(string n);
        List<Book> bookTable();
        List<Book> searchBook(string n);
        Book getBook(int id);
        void addBook(Book b);
        void updateBook(Book b);
        void deleteBook(Book b);
        List<Order> orderTable();
        List<Order> searchOrder(string s);
        List<orderDetail> orderDetailTable();
        List<orderDetail> searchOrderDe(int orderId);
        List<Receipt> getAllReceipt();
        List<Receipt> searchReceipt(int orderId);
        List<Contact> getAllMessages();
        List<Contact> searchMessage(string s);
        List<Category> getAllCategory();
        List<Category> checkCategory(string name);
        List<Category> searchCat(string s);
        Category getCategory(int id);
        void addCategory(Category c);
        void updateCategory(Category c);
        void deleteCategory(Category c);
        List<Author> getAllAuthors();
        List<Author> searchAuthor(string s);
        Author getAuthor(int id);
        void addAuthor(Author a);
        void updateAuthor(Author a);
        void deleteAuthor(Author a);
    }
}
