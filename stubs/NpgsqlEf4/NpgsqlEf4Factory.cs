// Stand-in EF 4 provider for PostgreSQL: factory over Npgsql, services, and store types.
namespace NpgsqlEf4 {
    using System;
    using System.Data.Common;
    using System.Data.Common.CommandTrees;
    using System.Data.Metadata.Edm;
    using System.IO;
    using System.Xml;
    using Npgsql;

    public sealed class NpgsqlEf4Factory : DbProviderFactory, IServiceProvider
    {
        public static readonly NpgsqlEf4Factory Instance = new NpgsqlEf4Factory();

        static NpgsqlEf4Factory()
        {
            // Mono asks for each schema it lacks; this assembly embeds them.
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
            // Throws here, where a full EF provider returns a manifest token, usually derived from
            // the connected server's version.
            throw new NotSupportedException("GetDbProviderManifestToken");
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new NpgsqlEf4Manifest();
        }
    }

    sealed class NpgsqlEf4Manifest : DbXmlEnabledProviderManifest
    {
        private const string Manifest = @"<ProviderManifest Namespace='NpgsqlEf4' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'>
  <Types>
    <Type Name='int4' PrimitiveTypeKind='Int32' />
    <Type Name='text' PrimitiveTypeKind='String'>
      <FacetDescriptions>
        <MaxLength DefaultValue='1073741823' Constant='true' />
        <Unicode DefaultValue='true' Constant='true' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
    <Type Name='numeric' PrimitiveTypeKind='Decimal'>
      <FacetDescriptions>
        <Precision Minimum='1' Maximum='1000' DefaultValue='18' Constant='false' />
        <Scale Minimum='0' Maximum='1000' DefaultValue='0' Constant='false' />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        public NpgsqlEf4Manifest()
            : base(XmlReader.Create(new StringReader(Manifest)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        /// <summary>
        /// Throws here, where a full provider maps each EDM type to a store type; the manifest
        /// above also lists only int4, text and numeric.
        /// </summary>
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
