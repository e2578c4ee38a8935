// Stand-in for an Entity Framework 4 provider for PostgreSQL: turns the command trees of the
// library's jobs into PostgreSQL SQL, with every value as a parameter.
namespace NpgsqlEf4 {
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.Common.CommandTrees;
    using System.Linq;

    sealed class SqlGenerator
    {
        private readonly DbCommand _command = NpgsqlEf4Factory.Instance.CreateCommand();

        public static DbCommand Generate(DbCommandTree tree)
        {
            SqlGenerator generator = new SqlGenerator();
            foreach (KeyValuePair<string, System.Data.Metadata.Edm.TypeUsage> parameter in tree.Parameters)
            {
                generator.AddParameter(parameter.Key, null);
            }
            generator._command.CommandText = generator.Statement(tree);
            return generator._command;
        }

        private string Statement(DbCommandTree tree)
        {
            if (tree is DbQueryCommandTree query)
            {
                return Sql(query.Query);
            }
            if (tree is DbInsertCommandTree insert)
            {
                return "INSERT INTO " + Target(insert.Target) + " (" + string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(c => Column(c.Property)))
                    + ") VALUES (" + string.Join(", ", insert.SetClauses.Cast<DbSetClause>().Select(c => Sql(c.Value))) + ")";
            }
            if (tree is DbUpdateCommandTree update)
            {
                return "UPDATE " + Target(update.Target) + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Column(c.Property) + " = " + Sql(c.Value)))
                    + " WHERE " + Sql(update.Predicate);
            }
            if (tree is DbDeleteCommandTree delete)
            {
                return "DELETE FROM " + Target(delete.Target) + " WHERE " + Sql(delete.Predicate);
            }
            throw new NotSupportedException(tree.GetType().Name);
        }

        private string Sql(DbExpression expression)
        {
            switch (expression.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                    return "SELECT * FROM " + Quote(((DbScanExpression)expression).Target.Name);
                case DbExpressionKind.Filter:
                    DbFilterExpression filter = (DbFilterExpression)expression;
                    return "SELECT * FROM " + Bind(filter.Input) + " WHERE " + Sql(filter.Predicate);
                case DbExpressionKind.Sort:
                    DbSortExpression sort = (DbSortExpression)expression;
                    return "SELECT * FROM " + Bind(sort.Input) + " ORDER BY "
                        + string.Join(", ", sort.SortOrder.Select(key => Sql(key.Expression) + (key.Ascending ? "" : " DESC")));
                case DbExpressionKind.Limit:
                    DbLimitExpression limit = (DbLimitExpression)expression;
                    return Sql(limit.Argument) + " LIMIT " + Sql(limit.Limit);
                case DbExpressionKind.Project:
                    DbProjectExpression project = (DbProjectExpression)expression;
                    if (!(project.Projection is DbNewInstanceExpression row))
                    {
                        throw new NotSupportedException(project.Projection.ExpressionKind.ToString());
                    }
                    IList<System.Data.Metadata.Edm.EdmProperty> columns = ((System.Data.Metadata.Edm.RowType)row.ResultType.EdmType).Properties;
                    return "SELECT " + string.Join(", ", row.Arguments.Select((argument, i) => Sql(argument) + " AS " + Quote(columns[i].Name)))
                        + " FROM " + Bind(project.Input);
                case DbExpressionKind.Property:
                    DbPropertyExpression property = (DbPropertyExpression)expression;
                    return Sql(property.Instance) + "." + Quote(property.Property.Name);
                case DbExpressionKind.VariableReference:
                    return Quote(((DbVariableReferenceExpression)expression).VariableName);
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)expression).ParameterName;
                case DbExpressionKind.Constant:
                    return "@" + AddParameter("p" + _command.Parameters.Count, ((DbConstantExpression)expression).Value);
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.IsNull:
                    return "(" + Sql(((DbIsNullExpression)expression).Argument) + " IS NULL)";
                case DbExpressionKind.Not:
                    return "(NOT " + Sql(((DbNotExpression)expression).Argument) + ")";
                case DbExpressionKind.And:
                    return Binary((DbBinaryExpression)expression, " AND ");
                case DbExpressionKind.Or:
                    return Binary((DbBinaryExpression)expression, " OR ");
                case DbExpressionKind.Equals:
                    return Binary((DbBinaryExpression)expression, " = ");
                case DbExpressionKind.NotEquals:
                    return Binary((DbBinaryExpression)expression, " <> ");
                case DbExpressionKind.LessThan:
                    return Binary((DbBinaryExpression)expression, " < ");
                case DbExpressionKind.LessThanOrEquals:
                    return Binary((DbBinaryExpression)expression, " <= ");
                case DbExpressionKind.GreaterThan:
                    return Binary((DbBinaryExpression)expression, " > ");
                case DbExpressionKind.GreaterThanOrEquals:
                    return Binary((DbBinaryExpression)expression, " >= ");
                default:
                    throw new NotSupportedException(expression.ExpressionKind.ToString());
            }
        }

        private string Binary(DbBinaryExpression expression, string sqlOperator)
        {
            return "(" + Sql(expression.Left) + sqlOperator + Sql(expression.Right) + ")";
        }

        private string Bind(DbExpressionBinding binding)
        {
            return "(" + Sql(binding.Expression) + ") AS " + Quote(binding.VariableName);
        }

        private static string Target(DbExpressionBinding target)
        {
            return Quote(((DbScanExpression)target.Expression).Target.Name) + " AS " + Quote(target.VariableName);
        }

        private static string Column(DbExpression property)
        {
            return Quote(((DbPropertyExpression)property).Property.Name);
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        private string AddParameter(string name, object value)
        {
            DbParameter parameter = NpgsqlEf4Factory.Instance.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            _command.Parameters.Add(parameter);
            return name;
        }
    }
}
