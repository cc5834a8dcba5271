/*
 * Book row whose price and stock count are held as strings, with a nullable category key.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace onlineBookStore.Models
{
    public class Book
    {
        public int bookId { get; set; }
        public string name { get; set; }
        public string Author { get; set; }
        public string unitPrice { get; set; }
        public string quantity { get; set; }
        public int? category { get; set; }
        public string Class { get; set; }
        public string image { get; set; }

        /// <summary>
        /// ForeignKey ties this navigation to the category column; a null category leaves Category1
        /// empty.
        /// </summary>
        [ForeignKey("category")]
        public virtual Category Category1 { get; set; }
    }
}
