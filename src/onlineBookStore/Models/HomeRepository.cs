/*
 * Gives the public side of the store its data: the category list, books by category name and
 * class, and writes of new users and messages. Each write is saved at once through one context
 * held for the repository's life.
 */
using System.Collections.Generic;
using System.Linq;

namespace onlineBookStore.Models
{
    public class HomeRepository : IHomeRepository
    {
        StoreDataBaseEntities2 ed = new StoreDataBaseEntities2();

        public List<Category> getAllCategories()
        {
            return ed.Categories.ToList();
        }

        public List<Book> getBooks(string cat, string cla)
        {
            return ed.Books.Where(x => x.Category1.name == cat && x.Class == cla).ToList();
        }

        public void AddUser(User u)
        {
            ed.Users.Add(u);
            ed.SaveChanges();
        }

        public void AddMessage(Contact c)
        {
            ed.Contacts.Add(c);
            ed.SaveChanges();
        }
    }
}
