/*
 * Customer order: its key, the customer's id, when it was placed, and a free-text status searched
 * by substring.
 */
using System;

namespace onlineBookStore.Models
{
    public class Order
    {
        public int orderId { get; set; }
        public int cusId { get; set; }
        public DateTime date { get; set; }
        public string status { get; set; }
    }
}
