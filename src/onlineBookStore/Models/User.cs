/*
 * Account with a key, an e-mail and a password; Id 1 is the admin.
 */
namespace onlineBookStore.Models
{
    public class User
    {
        public int Id { get; set; }
        public string email { get; set; }
        public string password { get; set; }
    }
}
