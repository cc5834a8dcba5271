/*
 * Category with a key and the name that books are grouped and searched by.
 */
namespace onlineBookStore.Models
{
    public class Category
    {
        public int Id { get; set; }
        public string name { get; set; }
    }
}
