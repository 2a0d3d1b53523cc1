// Stand-in EF6 provider over SQLite: the statements of the operations that automatic migrations
// produce for the case model. Any other operation throws NotSupportedException naming it.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Linq;

namespace SqliteEF6
{
    public class SqliteMigrationSqlGenerator : MigrationSqlGenerator
    {
        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            List<MigrationStatement> statements = new List<MigrationStatement>();
            foreach (MigrationOperation operation in migrationOperations)
            {
                // index.IsClustered is ignored here; EF's SQL Server generator writes CLUSTERED
                // for it.
                if (operation is CreateTableOperation table)
                    statements.Add(new MigrationStatement { Sql = CreateTable(table) });
                else if (operation is CreateIndexOperation index)
                    statements.Add(new MigrationStatement
                    {
                        Sql = "CREATE " + (index.IsUnique ? "UNIQUE " : "") + "INDEX " + SqlGenerator.Quote(index.Name) + " ON " + SqlGenerator.Quote(Name(index.Table))
                            + " (" + string.Join(", ", index.Columns.Select(SqlGenerator.Quote)) + ")"
                    });
                else if (operation is HistoryOperation history)
                    statements.AddRange(history.CommandTrees.Select(tree => new MigrationStatement { Sql = new SqlGenerator(true).Generate(tree) }));
                else if (!(operation is AddForeignKeyOperation))
                    throw new NotSupportedException("Migration operation " + operation.GetType().Name);
                // SQLite cannot add a foreign key to an existing table; the stand-in leaves it out.
            }
            return statements;
        }

        private static string CreateTable(CreateTableOperation table)
        {
            // A single identity key becomes the rowid, so SQLite generates its values.
            ColumnModel identity = table.PrimaryKey.Columns.Count == 1
                ? table.Columns.SingleOrDefault(c => c.IsIdentity && c.Name == table.PrimaryKey.Columns[0]) : null;
            // An identity column that is not the sole key gets no generated values, unlike SQL
            // Server's IDENTITY.
            IEnumerable<string> columns = table.Columns.Select(c => SqlGenerator.Quote(c.Name) + " "
                + (c == identity ? "INTEGER PRIMARY KEY" : Type(c.Type) + (c.IsNullable == false ? " NOT NULL" : "")));
            if (identity == null)
                columns = columns.Concat(new[] { "PRIMARY KEY (" + string.Join(", ", table.PrimaryKey.Columns.Select(SqlGenerator.Quote)) + ")" });
            return "CREATE TABLE " + SqlGenerator.Quote(Name(table.Name)) + " (" + string.Join(", ", columns) + ")";
        }

        /// <summary>
        /// Other kinds, such as Int64, Boolean or Decimal, throw here; EF's SQL Server generator
        /// maps each primitive kind.
        /// </summary>
        private static string Type(PrimitiveTypeKind kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Int32: return "INTEGER";
                case PrimitiveTypeKind.String:
                case PrimitiveTypeKind.DateTime: return "TEXT";
                case PrimitiveTypeKind.Binary: return "BLOB";
            }
            throw new NotSupportedException("Column type " + kind);
        }

        /// <summary>
        /// "dbo.Cases" is the table "Cases": SQLite has no schemas.
        /// </summary>
        private static string Name(string name)
        {
            return name.Substring(name.LastIndexOf('.') + 1);
        }
    }
}
