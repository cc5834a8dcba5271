/*
 * Entity Framework context bound to the connection string named OnlineDraridexBookStoreEntities2,
 * with one set per table.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace OnlineBookStore.Models
{
    public class OnlineDraridexBookStoreEntities2 : DbContext
    {
        public OnlineDraridexBookStoreEntities2()
            : base("name=OnlineDraridexBookStoreEntities2")
        {
        }

        /// <summary>
        /// The model must come from the mapping metadata named in the connection string; if EF
        /// instead tries to build it from these classes by convention, this throws.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<Admin> Admins { get; set; }
        public virtual DbSet<OrderBook> OrderBooks { get; set; }
        public virtual DbSet<Product> Products { get; set; }
        public virtual DbSet<User> Users { get; set; }
    }
}
