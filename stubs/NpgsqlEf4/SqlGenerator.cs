// Stand-in EF 4 provider for PostgreSQL: command trees to SQL, with every value a parameter.
namespace NpgsqlEf4 {
    using System;
    using System.Collections.Generic;
    using System.Data.Common.CommandTrees;
    using System.Data.Metadata.Edm;
    using System.Linq;
    using Npgsql;
    using static System.Data.Common.CommandTrees.DbExpressionKind;

    sealed class SqlGenerator
    {
        private static readonly Dictionary<DbExpressionKind, string> Operators = new Dictionary<DbExpressionKind, string>
        {
            { And, " AND " }, { Or, " OR " }, { DbExpressionKind.Equals, " = " }, { NotEquals, " <> " },
            { LessThan, " < " }, { LessThanOrEquals, " <= " }, { GreaterThan, " > " }, { GreaterThanOrEquals, " >= " },
        };

        private readonly NpgsqlCommand _command = new NpgsqlCommand();

        public static NpgsqlCommand Generate(DbCommandTree tree)
        {
            SqlGenerator generator = new SqlGenerator();
            foreach (string name in tree.Parameters.Select(parameter => parameter.Key))
            {
                generator._command.Parameters.Add(new NpgsqlParameter(name, null));
            }
            generator._command.CommandText = generator.Statement(tree);
            return generator._command;
        }

        private string Statement(DbCommandTree tree)
        {
            switch (tree)
            {
                case DbQueryCommandTree query:
                    return Sql(query.Query);
                case DbInsertCommandTree insert:
                    List<DbSetClause> values = insert.SetClauses.Cast<DbSetClause>().ToList();
                    // Ignores the tree's Returning expression, where a full provider adds a clause
                    // that reads store-generated values back after the insert.
                    return "INSERT INTO " + Target(insert.Target) + " (" + string.Join(", ", values.Select(Column))
                        + ") VALUES (" + string.Join(", ", values.Select(value => Sql(value.Value))) + ")";
                case DbUpdateCommandTree update:
                    return "UPDATE " + Target(update.Target) + " SET " + string.Join(", ", update.SetClauses.Cast<DbSetClause>()
                        .Select(value => Column(value) + " = " + Sql(value.Value))) + " WHERE " + Sql(update.Predicate);
                default:
                    // Any other tree, such as a function command tree, also lands in this cast and
                    // fails, where a full provider would call the mapped store function.
                    DbDeleteCommandTree delete = (DbDeleteCommandTree)tree;
                    return "DELETE FROM " + Target(delete.Target) + " WHERE " + Sql(delete.Predicate);
            }
        }

        private string Sql(DbExpression expression)
        {
            switch (expression)
            {
                case DbScanExpression scan:
                    return "SELECT * FROM " + Quote(scan.Target.Name);
                case DbFilterExpression filter:
                    return "SELECT * FROM " + Bind(filter.Input) + " WHERE " + Sql(filter.Predicate);
                case DbSortExpression sort:
                    return "SELECT * FROM " + Bind(sort.Input) + " ORDER BY "
                        + string.Join(", ", sort.SortOrder.Select(key => Sql(key.Expression) + (key.Ascending ? "" : " DESC")));
                case DbLimitExpression limit:
                    return Sql(limit.Argument) + " LIMIT " + Sql(limit.Limit);
                case DbProjectExpression project when project.Projection is DbNewInstanceExpression row:
                    IList<EdmProperty> columns = ((RowType)row.ResultType.EdmType).Properties;
                    return "SELECT " + string.Join(", ", row.Arguments.Select((argument, i) => Sql(argument) + " AS " + Quote(columns[i].Name)))
                        + " FROM " + Bind(project.Input);
                case DbPropertyExpression property:
                    return Sql(property.Instance) + "." + Quote(property.Property.Name);
                case DbVariableReferenceExpression variable:
                    return Quote(variable.VariableName);
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbConstantExpression constant:
                    return "@" + _command.Parameters.AddWithValue("p" + _command.Parameters.Count, constant.Value).ParameterName;
                case DbNullExpression _:
                    return "NULL";
                case DbIsNullExpression isNull:
                    return "(" + Sql(isNull.Argument) + " IS NULL)";
                case DbNotExpression not:
                    return "(NOT " + Sql(not.Argument) + ")";
                case DbBinaryExpression binary when Operators.ContainsKey(binary.ExpressionKind):
                    return "(" + Sql(binary.Left) + Operators[binary.ExpressionKind] + Sql(binary.Right) + ")";
                default:
                    // Any other expression kind, such as a join, a function call or arithmetic,
                    // throws here, where a full provider translates it to SQL.
                    throw new NotSupportedException(expression.ExpressionKind.ToString());
            }
        }

        private string Bind(DbExpressionBinding binding)
        {
            return "(" + Sql(binding.Expression) + ") AS " + Quote(binding.VariableName);
        }

        private static string Target(DbExpressionBinding target)
        {
            return Quote(((DbScanExpression)target.Expression).Target.Name) + " AS " + Quote(target.VariableName);
        }

        private static string Column(DbSetClause clause)
        {
            return Quote(((DbPropertyExpression)clause.Property).Property.Name);
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }
    }
}
