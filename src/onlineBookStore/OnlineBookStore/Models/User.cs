/*
 * Customer entity that registration fills from form fields and sign-in matches by name and
 * password; the constructor starts OrderBooks as an empty set.
 */
using System.Collections.Generic;

namespace OnlineBookStore.Models
{
    public class User
    {
        public User()
        {
            this.OrderBooks = new HashSet<OrderBook>();
        }
    
        public int c_Id { get; set; }
        public string uName { get; set; }
        public string uPassword { get; set; }
        public string uCreditCardNo { get; set; }
        public string uAddress { get; set; }
        public string uContactNo { get; set; }
    
        public virtual ICollection<OrderBook> OrderBooks { get; set; }
    }
}
