/*
 * Contract for the public store's data, fulfilled by HomeRepository: categories, books by category
 * and class, new users and messages.
 */
using System.Collections.Generic;

namespace onlineBookStore.Models
{
    public interface IHomeRepository
    {
        List<Category> getAllCategories();
        List<Book> getBooks(string cat, string cla);
        void AddUser(User u);
        void AddMessage(Contact c);
    }
}
