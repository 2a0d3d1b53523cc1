// Stand-in EF6 provider over SQLite: SQL for the command trees these callers reach. Any other node
// throws NotSupportedException naming it, so nothing is silently wrong.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;

namespace SqliteEF6
{
    internal class SqlGenerator
    {
        /// <summary>
        /// The constants of the tree, each sent as a parameter (@c0, @c1, ...) with its value.
        /// </summary>
        public readonly Dictionary<string, object> Constants = new Dictionary<string, object>();

        private readonly Dictionary<string, string> _aliases = new Dictionary<string, string>();
        private readonly bool _literals;
        private int _limits;

        /// <param name="literals">Constants written into the SQL: for migration statements, which
        /// carry no parameters.</param>
        public SqlGenerator(bool literals = false)
        {
            _literals = literals;
        }

        private class Select
        {
            public string From, Alias, Columns, Where, OrderBy, Limit;

            public override string ToString()
            {
                return "SELECT " + (Columns ?? "*") + " FROM " + From + (Alias == null ? "" : " AS " + Quote(Alias))
                    + (Where == null ? "" : " WHERE " + Where) + (OrderBy == null ? "" : " ORDER BY " + OrderBy)
                    + (Limit == null ? "" : " LIMIT " + Limit);
            }
        }

        public string Generate(DbCommandTree tree)
        {
            if (tree is DbQueryCommandTree query)
                return Relation(query.Query).ToString();
            if (tree is DbInsertCommandTree insert)
            {
                string table = Target(insert.Target);
                List<DbSetClause> sets = insert.SetClauses.Cast<DbSetClause>().ToList();
                string sql = "INSERT INTO " + Quote(table) + " (" + string.Join(", ", sets.Select(s => Quote(((DbPropertyExpression)s.Property).Property.Name)))
                    + ") VALUES (" + string.Join(", ", sets.Select(s => Scalar(s.Value))) + ")";
                // The generated key is read back in the same command.
                if (insert.Returning != null)
                    sql += "; SELECT " + Columns(insert.Returning) + " FROM " + Quote(table) + " WHERE rowid = last_insert_rowid()";
                return sql;
            }
            if (tree is DbUpdateCommandTree update && update.Returning == null)
            {
                string table = Target(update.Target);
                return "UPDATE " + Quote(table) + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(s => Quote(((DbPropertyExpression)s.Property).Property.Name) + " = " + Scalar(s.Value)))
                    + " WHERE " + Scalar(update.Predicate);
            }
            if (tree is DbDeleteCommandTree delete)
                return "DELETE FROM " + Quote(Target(delete.Target)) + " WHERE " + Scalar(delete.Predicate);
            throw new NotSupportedException("Command tree " + tree.CommandTreeKind);
        }

        private string Target(DbExpressionBinding target)
        {
            string table = Table(((DbScanExpression)target.Expression).Target);
            _aliases[target.VariableName] = table;
            return table;
        }

        /// <summary>
        /// Code-first puts tables in schema dbo; SQLite has none.
        /// </summary>
        internal static string Table(EntitySetBase set)
        {
            return (set as EntitySet)?.Table ?? set.Name;
        }

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Each node adds its clause to the SELECT of its input while that clause is still free and
        /// comes after the ones already set; otherwise the input becomes a subquery. So ORDER BY
        /// stays in the outermost SELECT.
        /// </summary>
        private Select Relation(DbExpression e)
        {
            // Only scans, filters, sorts, projections, limits and a keyless single COUNT group are
            // handled; joins, Skip, Distinct and the other set operations throw here, while the
            // SQLite EF6 provider translates them.
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    return new Select { From = Quote(Table(((DbScanExpression)e).Target)) };
                case DbExpressionKind.Filter:
                    {
                        DbFilterExpression filter = (DbFilterExpression)e;
                        Select s = Bind(filter.Input.VariableName, filter.Input.Expression, x => x.Columns == null && x.Where == null && x.OrderBy == null && x.Limit == null);
                        s.Where = Scalar(filter.Predicate);
                        return s;
                    }
                case DbExpressionKind.Sort:
                    {
                        DbSortExpression sort = (DbSortExpression)e;
                        Select s = Bind(sort.Input.VariableName, sort.Input.Expression, x => x.Columns == null && x.OrderBy == null && x.Limit == null);
                        s.OrderBy = string.Join(", ", sort.SortOrder.Select(k => Scalar(k.Expression) + (k.Ascending ? "" : " DESC")));
                        return s;
                    }
                case DbExpressionKind.Project:
                    {
                        DbProjectExpression project = (DbProjectExpression)e;
                        Select s = Bind(project.Input.VariableName, project.Input.Expression, x => x.Columns == null && x.Limit == null);
                        s.Columns = Columns(project.Projection);
                        return s;
                    }
                case DbExpressionKind.Limit:
                    {
                        DbLimitExpression limit = (DbLimitExpression)e;
                        Select s = Relation(limit.Argument);
                        if (s.Limit != null)
                            s = new Select { From = "(" + s + ")", Alias = "Limit" + (++_limits) };
                        s.Limit = Scalar(limit.Limit);
                        return s;
                    }
                case DbExpressionKind.GroupBy:
                    {
                        DbGroupByExpression group = (DbGroupByExpression)e;
                        DbFunctionAggregate count = group.Aggregates.Count == 1 ? group.Aggregates[0] as DbFunctionAggregate : null;
                        if (group.Keys.Count != 0 || count == null || count.Function.Name != "Count")
                            throw new NotSupportedException("GroupBy other than a single Count");
                        Select s = Bind(group.Input.VariableName, group.Input.Expression, x => x.Columns == null && x.OrderBy == null && x.Limit == null);
                        RowType row = (RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType;
                        s.Columns = "COUNT(*) AS " + Quote(row.Properties[0].Name);
                        return s;
                    }
            }
            throw new NotSupportedException("Expression " + e.ExpressionKind);
        }

        private Select Bind(string variable, DbExpression input, Func<Select, bool> canAddClause)
        {
            Select s = Relation(input);
            if (!canAddClause(s))
                s = new Select { From = "(" + s + ")" };
            if (s.Alias == null)
                s.Alias = variable;
            _aliases[variable] = s.Alias;
            return s;
        }

        private string Columns(DbExpression projection)
        {
            DbNewInstanceExpression row = projection as DbNewInstanceExpression;
            RowType type = row?.ResultType.EdmType as RowType;
            if (type == null)
                throw new NotSupportedException("Projection " + projection.ExpressionKind);
            return string.Join(", ", row.Arguments.Select((a, i) => Scalar(a) + " AS " + Quote(type.Properties[i].Name)));
        }

        /// <summary>
        /// Only these scalar kinds are translated, and among comparisons only Equals. Not,
        /// LessThan, GreaterThan, NotEquals, Like, arithmetic and function calls throw here,
        /// whereas the SQLite EF6 provider writes SQL for them.
        /// </summary>
        private string Scalar(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Property:
                    DbPropertyExpression property = (DbPropertyExpression)e;
                    if (property.Instance is DbVariableReferenceExpression variable)
                        return Quote(_aliases[variable.VariableName]) + "." + Quote(property.Property.Name);
                    break;
                case DbExpressionKind.Constant:
                    return Constant(((DbConstantExpression)e).Value);
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.Equals:
                    DbComparisonExpression comparison = (DbComparisonExpression)e;
                    return "(" + Scalar(comparison.Left) + " = " + Scalar(comparison.Right) + ")";
                case DbExpressionKind.And:
                    DbAndExpression and = (DbAndExpression)e;
                    return "(" + Scalar(and.Left) + " AND " + Scalar(and.Right) + ")";
                case DbExpressionKind.Or:
                    DbOrExpression or = (DbOrExpression)e;
                    return "(" + Scalar(or.Left) + " OR " + Scalar(or.Right) + ")";
                case DbExpressionKind.IsNull:
                    return "(" + Scalar(((DbIsNullExpression)e).Argument) + " IS NULL)";
            }
            throw new NotSupportedException("Expression " + e.ExpressionKind);
        }

        private string Constant(object value)
        {
            if (!_literals)
            {
                string name = "@c" + Constants.Count;
                Constants.Add(name, value);
                return name;
            }
            switch (value)
            {
                case null: return "NULL";
                case string s: return "'" + s.Replace("'", "''") + "'";
                case byte[] bytes: return "X'" + Convert.ToHexString(bytes) + "'";
                case DateTime date: return "'" + date.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "'";
                case int number: return number.ToString(CultureInfo.InvariantCulture);
            }
            throw new NotSupportedException("Constant of type " + value.GetType().Name);
        }
    }
}
