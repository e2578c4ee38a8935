// Stand-in for an Entity Framework 4 provider factory for PostgreSQL: hands connections, commands
// and parameters on to Npgsql, and serves the schemas that Mono's System.Data.Entity lacks.
namespace NpgsqlEf4 {
    using System;
    using System.Data.Common;
    using Npgsql;

    public sealed class NpgsqlEf4Factory : DbProviderFactory, IServiceProvider
    {
        public static readonly NpgsqlEf4Factory Instance = new NpgsqlEf4Factory();

        static NpgsqlEf4Factory()
        {
            // Mono raises this for each schema resource it lacks, and takes it from this assembly.
            AppDomain.CurrentDomain.ResourceResolve += (sender, args) => typeof(NpgsqlEf4Factory).Assembly;
        }

        public override DbConnection CreateConnection()
        {
            return new NpgsqlConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new NpgsqlCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new NpgsqlParameter();
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbProviderServices) ? NpgsqlEf4Services.Instance : null;
        }
    }
}
