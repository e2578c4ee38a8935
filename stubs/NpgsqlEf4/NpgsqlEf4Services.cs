// Stand-in for an Entity Framework 4 provider for PostgreSQL: its services and its manifest of the
// store types that the model uses.
namespace NpgsqlEf4 {
    using System;
    using System.Data.Common;
    using System.Data.Common.CommandTrees;
    using System.Data.Metadata.Edm;
    using System.Xml;

    public sealed class NpgsqlEf4Services : DbProviderServices
    {
        public static readonly NpgsqlEf4Services Instance = new NpgsqlEf4Services();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return CreateCommandDefinition(SqlGenerator.Generate(commandTree));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // The SSDL names its token, and one manifest serves every server version.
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
            foreach (PrimitiveType storeType in GetStoreTypes())
            {
                if (storeType.PrimitiveTypeKind == ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind)
                {
                    return TypeUsage.CreateDefaultTypeUsage(storeType);
                }
            }
            throw new NotSupportedException(edmType.EdmType.Name);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }
    }
}
