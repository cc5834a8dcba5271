/*
 * Row of an order, with customer and product ids and navigation properties to the matching User
 * and Product.
 */
namespace OnlineBookStore.Models
{
    public class OrderBook
    {
        public int Id { get; set; }
        public int orderNo { get; set; }
        public int customer_ID { get; set; }
        public int product_ID { get; set; }
    
        public virtual User User { get; set; }
        public virtual Product Product { get; set; }
    }
}
