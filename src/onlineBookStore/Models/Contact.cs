/*
 * Visitor message with sender name, e-mail and text, stored by HomeRepository.AddMessage.
 */
namespace onlineBookStore.Models
{
    public class Contact
    {
        public int Id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string message { get; set; }
    }
}
