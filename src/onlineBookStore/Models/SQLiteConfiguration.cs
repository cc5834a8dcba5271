using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace onlineBookStore.Models
{
    // The served System.Data.SQLite build names no provider factory for its connections: EF6 gets it here.
    public class SQLiteConfiguration : DbConfiguration, IDbProviderFactoryResolver
    {
        /// <summary>
        /// EF6 finds this class because it sits in the context's assembly; only one DbConfiguration
        /// may exist there.
        /// </summary>
        public SQLiteConfiguration()
        {
            // From here on EF6 asks this object for the factory of every connection.
            SetProviderFactoryResolver(this);
        }

        public DbProviderFactory ResolveProviderFactory(DbConnection connection)
        {
            // Other connections go through the standard lookup.
            return connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
        }
    }
}
