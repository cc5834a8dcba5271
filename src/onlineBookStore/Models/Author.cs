/*
 * Author with a key and a name; a book stores its author as text, not this key.
 */
namespace onlineBookStore.Models
{
    public class Author
    {
        public int Id { get; set; }
        public string name { get; set; }
    }
}
