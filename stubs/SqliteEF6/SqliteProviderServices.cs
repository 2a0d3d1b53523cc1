// Stand-in EF6 provider over SQLite: provider services, manifest and command definitions.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Data.Sqlite;

namespace SqliteEF6
{
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        /// <summary>
        /// The token is fixed and the connection is never opened, whereas EF's SQL Server provider
        /// reads the server version to choose it.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return SqliteProviderManifest.Token;
        }

        /// <summary>
        /// The token is not checked: any token gives the same manifest, whereas the SQL Server
        /// provider rejects a token it does not know.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new SqliteProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            SqlGenerator generator = new SqlGenerator();
            string sql = generator.Generate(commandTree);
            return new SqliteCommandDefinition(sql, generator.Constants, commandTree.Parameters.Select(p => p.Key).ToList());
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            FileInfo file = new FileInfo(FileOf(connection));
            return file.Exists && file.Length > 0;
        }

        /// <summary>
        /// storeItemCollection is ignored, so no tables are made here, unlike the SQL Server
        /// provider, which also creates the model's tables; commandTimeout is not used either.
        /// </summary>
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(connection.ConnectionString) { Mode = SqliteOpenMode.ReadWriteCreate };
            using (SqliteConnection create = new SqliteConnection(builder.ToString()))
            {
                create.Open();
                // Writing the schema version gives the new file its first page.
                using (SqliteCommand command = new SqliteCommand("PRAGMA user_version = 1", create))
                    command.ExecuteNonQuery();
            }
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            File.Delete(FileOf(connection));
        }

        private static string FileOf(DbConnection connection)
        {
            return new SqliteConnectionStringBuilder(connection.ConnectionString).DataSource;
        }
    }

    /// <summary>
    /// The store types these entities need: integer, text, blob (the history table's model) and
    /// datetime (kept as ISO text).
    /// </summary>
    public class SqliteProviderManifest : DbXmlEnabledProviderManifest
    {
        public const string Token = "SQLite";

        private const string Xml =
            "<ProviderManifest Namespace=\"SQLite\" xmlns=\"http://schemas.microsoft.com/ado/2006/04/edm/providermanifest\"><Types>" +
            "<Type Name=\"integer\" PrimitiveTypeKind=\"Int32\" />" +
            "<Type Name=\"text\" PrimitiveTypeKind=\"String\"><FacetDescriptions>" +
            "<MaxLength Minimum=\"1\" Maximum=\"2147483647\" DefaultValue=\"2147483647\" Constant=\"false\" />" +
            "<Unicode DefaultValue=\"true\" Constant=\"true\" /><FixedLength DefaultValue=\"false\" Constant=\"true\" /></FacetDescriptions></Type>" +
            "<Type Name=\"blob\" PrimitiveTypeKind=\"Binary\"><FacetDescriptions>" +
            "<MaxLength Minimum=\"1\" Maximum=\"2147483647\" DefaultValue=\"2147483647\" Constant=\"false\" />" +
            "<FixedLength DefaultValue=\"false\" Constant=\"true\" /></FacetDescriptions></Type>" +
            "<Type Name=\"datetime\" PrimitiveTypeKind=\"DateTime\"><FacetDescriptions>" +
            "<Precision Minimum=\"0\" Maximum=\"7\" DefaultValue=\"7\" Constant=\"false\" /></FacetDescriptions></Type>" +
            "</Types><Functions /></ProviderManifest>";

        public SqliteProviderManifest() : base(XmlReader.Create(new StringReader(Xml)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            switch (storeType.EdmType.Name)
            {
                case "integer": return Sized(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.Int32), storeType);
                case "text": return Sized(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.String), storeType);
                case "blob": return Sized(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.Binary), storeType);
                case "datetime": return Sized(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.DateTime), storeType);
            }
            throw new NotSupportedException("Store type " + storeType.EdmType.Name);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            PrimitiveTypeKind kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            switch (kind)
            {
                case PrimitiveTypeKind.Int32: return Sized(StoreTypeNameToStorePrimitiveType["integer"], edmType);
                case PrimitiveTypeKind.String: return Sized(StoreTypeNameToStorePrimitiveType["text"], edmType);
                case PrimitiveTypeKind.Binary: return Sized(StoreTypeNameToStorePrimitiveType["blob"], edmType);
                case PrimitiveTypeKind.DateTime: return Sized(StoreTypeNameToStorePrimitiveType["datetime"], edmType);
            }
            throw new NotSupportedException("Type " + kind);
        }

        /// <summary>
        /// Every information type throws, so the store schema definition and mapping that a real
        /// provider manifest returns are unavailable.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }

        /// <summary>
        /// The type with the other side's MaxLength; strings are Unicode and not fixed-length.
        /// </summary>
        private static TypeUsage Sized(PrimitiveType type, TypeUsage from)
        {
            Facet facet;
            int? maxLength = null;
            if (from.Facets.TryGetValue("MaxLength", false, out facet) && !facet.IsUnbounded && facet.Value != null)
                maxLength = (int)facet.Value;
            switch (type.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    return maxLength.HasValue ? TypeUsage.CreateStringTypeUsage(type, true, false, maxLength.Value) : TypeUsage.CreateStringTypeUsage(type, true, false);
                case PrimitiveTypeKind.Binary:
                    return maxLength.HasValue ? TypeUsage.CreateBinaryTypeUsage(type, false, maxLength.Value) : TypeUsage.CreateBinaryTypeUsage(type, false);
                // The DateTime precision facet is passed as null whatever the other side's
                // precision, unlike the SQL Server manifest, which carries it over.
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(type, null);
            }
            return TypeUsage.CreateDefaultTypeUsage(type);
        }
    }

    /// <summary>
    /// SqliteCommand cannot be cloned, so each command is made fresh: the constants of the tree
    /// with their values, its parameters by name for EF to fill.
    /// </summary>
    public class SqliteCommandDefinition : DbCommandDefinition
    {
        private readonly string _sql;
        private readonly IDictionary<string, object> _constants;
        private readonly IEnumerable<string> _parameters;

        public SqliteCommandDefinition(string sql, IDictionary<string, object> constants, IEnumerable<string> parameters)
        {
            _sql = sql;
            _constants = constants;
            _parameters = parameters;
        }

        public override DbCommand CreateCommand()
        {
            SqliteCommand command = new SqliteCommand(_sql);
            foreach (KeyValuePair<string, object> constant in _constants)
                command.Parameters.Add(new SqliteParameter(constant.Key, constant.Value ?? DBNull.Value));
            foreach (string name in _parameters)
                command.Parameters.Add(new SqliteParameter { ParameterName = name });
            return command;
        }
    }
}
