/*
 * EF6 context over the store database, with one set per table; each repository creates its own
 * instance.
 */
using System.Data.Entity;

namespace onlineBookStore.Models
{
    public class StoreDataBaseEntities2 : DbContext
    {
        /// <summary>
        /// The "name=" form makes EF6 read the StoreDataBaseEntities2 connection string from the
        /// application config and fail if it is missing, rather than building a database by
        /// convention.
        /// </summary>
        public StoreDataBaseEntities2()
            : base("name=StoreDataBaseEntities2")
        {
        }

        public virtual DbSet<Book> Books { get; set; }
        public virtual DbSet<User> Users { get; set; }
        public virtual DbSet<Order> Orders { get; set; }
        public virtual DbSet<orderDetail> orderDetails { get; set; }
        public virtual DbSet<Receipt> Receipts { get; set; }
        public virtual DbSet<Category> Categories { get; set; }
        public virtual DbSet<Author> Authors { get; set; }
        public virtual DbSet<Contact> Contacts { get; set; }
    }
}
