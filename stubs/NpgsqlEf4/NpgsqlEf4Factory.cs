// Stand-in for an Entity Framework 4 provider for PostgreSQL: a factory that hands connections on
// to Npgsql and serves the schemas that Mono's System.Data.Entity lacks, its services, and a
// manifest of the store types that the model uses.
namespace NpgsqlEf4 {
    using System;
    using System.Data.Common;
    using System.Data.Common.CommandTrees;
    using System.Data.Metadata.Edm;
    using System.Xml;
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

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbProviderServices) ? new NpgsqlEf4Services() : null;
        }
    }

    sealed class NpgsqlEf4Services : DbProviderServices
    {
        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return CreateCommandDefinition(SqlGenerator.Generate(commandTree));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            throw new NotSupportedException("GetDbProviderManifestToken");
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new NpgsqlEf4Manifest();
        }
    }

    sealed class NpgsqlEf4Manifest : DbXmlEnabledProviderManifest
    {
        public NpgsqlEf4Manifest()
            : base(XmlReader.Create(typeof(NpgsqlEf4Manifest).Assembly.GetManifestResourceStream("Manifest.xml")))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            throw new NotSupportedException("GetStoreType");
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }
    }
}
