/*
 * One line of an order: which book, how many, and the line total, the last two held as text.
 */
namespace onlineBookStore.Models
{
    public class orderDetail
    {
        public int Id { get; set; }
        public int orderId { get; set; }
        public int bookId { get; set; }
        public string quantity { get; set; }
        public string total { get; set; }
    }
}
