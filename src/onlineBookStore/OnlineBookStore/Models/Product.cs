/*
 * Book entity kept in Products; the constructor starts OrderBooks as an empty set so a new book
 * needs no null check. BookPrice holds text, not a number.
 */
using System.Collections.Generic;

namespace OnlineBookStore.Models
{
    public class Product
    {
        public Product()
        {
            this.OrderBooks = new HashSet<OrderBook>();
        }
    
        public int p_Id { get; set; }
        public string BookTitle { get; set; }
        public string BookAuthor { get; set; }
        public string BookImage { get; set; }
        public string BookPrice { get; set; }
    
        public virtual ICollection<OrderBook> OrderBooks { get; set; }
    }
}
