using System.Data.Objects.DataClasses;

[assembly: EdmSchema]
[assembly: EdmRelationship("ViewModelDemo.Model", "FK_Products_Categories", "Category", System.Data.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(ViewModelDemo.Models.Category), "Product", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(ViewModelDemo.Models.Product), true)]
