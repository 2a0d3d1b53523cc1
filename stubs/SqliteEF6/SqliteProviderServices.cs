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

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return SqliteProviderManifest.Token;
        }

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
            int? maxLength = MaxLength(storeType);
            switch (storeType.EdmType.Name)
            {
                case "integer": return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.Int32));
                case "text":
                    PrimitiveType edmString = PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.String);
                    return maxLength.HasValue ? TypeUsage.CreateStringTypeUsage(edmString, true, false, maxLength.Value) : TypeUsage.CreateStringTypeUsage(edmString, true, false);
                case "blob":
                    PrimitiveType edmBinary = PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.Binary);
                    return maxLength.HasValue ? TypeUsage.CreateBinaryTypeUsage(edmBinary, false, maxLength.Value) : TypeUsage.CreateBinaryTypeUsage(edmBinary, false);
                case "datetime": return TypeUsage.CreateDateTimeTypeUsage(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.DateTime), null);
            }
            throw new NotSupportedException("Store type " + storeType.EdmType.Name);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            int? maxLength = MaxLength(edmType);
            PrimitiveTypeKind kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            switch (kind)
            {
                case PrimitiveTypeKind.Int32: return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType["integer"]);
                case PrimitiveTypeKind.String:
                    PrimitiveType text = StoreTypeNameToStorePrimitiveType["text"];
                    return maxLength.HasValue ? TypeUsage.CreateStringTypeUsage(text, true, false, maxLength.Value) : TypeUsage.CreateStringTypeUsage(text, true, false);
                case PrimitiveTypeKind.Binary:
                    PrimitiveType blob = StoreTypeNameToStorePrimitiveType["blob"];
                    return maxLength.HasValue ? TypeUsage.CreateBinaryTypeUsage(blob, false, maxLength.Value) : TypeUsage.CreateBinaryTypeUsage(blob, false);
                case PrimitiveTypeKind.DateTime: return TypeUsage.CreateDateTimeTypeUsage(StoreTypeNameToStorePrimitiveType["datetime"], null);
            }
            throw new NotSupportedException("Type " + kind);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }

        private static int? MaxLength(TypeUsage type)
        {
            Facet facet;
            if (type.Facets.TryGetValue("MaxLength", false, out facet) && !facet.IsUnbounded && facet.Value != null)
                return (int)facet.Value;
            return null;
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
