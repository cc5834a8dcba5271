/*
 * Entity for an admin account, holding the name and password that admin sign-in matches.
 */
namespace OnlineBookStore.Models
{
    public class Admin
    {
        public int id { get; set; }
        public string a_userName { get; set; }
        public string a_password { get; set; }
    }
}
