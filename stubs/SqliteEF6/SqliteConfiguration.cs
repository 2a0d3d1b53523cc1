// Stand-in EF6 provider over SQLite (Microsoft.Data.Sqlite), used where no SQL Server runs: its
// configuration and the connection factory that maps a context name to a file.
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;
using Microsoft.Data.Sqlite;

namespace SqliteEF6
{
    /// <summary>
    /// Set with DbConfiguration.SetConfiguration before the first context is used.
    /// </summary>
    public class SqliteConfiguration : DbConfiguration
    {
        public const string ProviderName = "Microsoft.Data.Sqlite";

        public SqliteConfiguration()
        {
            SetProviderFactory(ProviderName, SqliteFactory.Instance);
            SetProviderServices(ProviderName, SqliteProviderServices.Instance);
            SetMigrationSqlGenerator(ProviderName, () => new SqliteMigrationSqlGenerator());
            SetDefaultConnectionFactory(new SqliteConnectionFactory());
        }
    }

    /// <summary>
    /// A context name such as "GlissCaseDB" becomes the file &lt;DataDirectory&gt;/GlissCaseDB.sqlite.
    /// Connections open an existing file only (an empty file would look like a database), and
    /// are not pooled, so a deleted database file is not held open.
    /// </summary>
    public class SqliteConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            string folder = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder
            {
                DataSource = Path.Combine(folder, nameOrConnectionString + ".sqlite"),
                Mode = SqliteOpenMode.ReadWrite,
                Pooling = false,
            };
            return new SqliteConnection(builder.ToString());
        }
    }
}
