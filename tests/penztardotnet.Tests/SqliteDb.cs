using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Xunit;

// The database tests share prgvar's static connection strings and user, so no two run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace penztardotnet.Tests
{
    // EF6 on SQLite for the database tests; set for the whole test assembly when it loads, where
    // SQLite's native library (shipped for x64 only) can load.
    public class SqliteConfig : DbConfiguration, IDbConnectionFactory
    {
        public static readonly bool Van = Betolt();

        // The native library ships for x64 only; elsewhere opening a connection fails.
        static bool Betolt()
        {
            try { using var c = new SQLiteConnection("Data Source=:memory:"); c.Open(); return true; }
            catch (Exception) { return false; }
        }

        public SqliteConfig()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetDefaultConnectionFactory(this);
            SetDatabaseInitializer<kontir_elsoEntities>(null);
        }

        public DbConnection CreateConnection(string nameOrConnectionString) => new SQLiteConnection(nameOrConnectionString);

        [ModuleInitializer]
        internal static void Init() { if (Van) SetConfiguration(new SqliteConfig()); }
    }

    public sealed class DbFactAttribute : FactAttribute
    {
        public DbFactAttribute()
        {
            if (!SqliteConfig.Van)
                Skip = "SQLite's native library (System.Data.SQLite.Core, shipped for x64 only) does not load in this " + RuntimeInformation.ProcessArchitecture + " process";
        }
    }

    public static class SqliteDb
    {
        // A fresh file database with a table for each entity set of the model; the program's
        // connection strings point to it.
        public static void Uj()
        {
            prgvar.EFConnectionString = prgvar.ConnectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), "penztar" + Guid.NewGuid().ToString("N") + ".db");
            using var db = new kontir_elsoEntities(prgvar.EFConnectionString);
            var tarolo = ((IObjectContextAdapter)db).ObjectContext.MetadataWorkspace.GetItems<EntityContainer>(DataSpace.SSpace).Single();
            foreach (var set in tarolo.EntitySets)
            {
                var t = set.ElementType;
                var oszlopok = t.Properties.Select(p => $"\"{p.Name}\" " + (p.IsStoreGeneratedIdentity ? "INTEGER PRIMARY KEY AUTOINCREMENT" : p.TypeName + (p.Nullable ? "" : " NOT NULL")));
                if (!t.KeyProperties.Any(p => p.IsStoreGeneratedIdentity))
                    oszlopok = oszlopok.Append("PRIMARY KEY (" + string.Join(", ", t.KeyProperties.Select(p => $"\"{p.Name}\"")) + ")");
                db.Database.ExecuteSqlCommand($"CREATE TABLE \"{set.Table ?? set.Name}\" ({string.Join(", ", oszlopok)})");
            }
        }
    }
}
