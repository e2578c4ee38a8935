using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;

[assembly: EdmSchema]
[assembly: EdmRelationship("ViewModelDemo.Model", "FK_Products_Categories", "Category", RelationshipMultiplicity.ZeroOrOne, typeof(ViewModelDemo.Models.Category), "Product", RelationshipMultiplicity.Many, typeof(ViewModelDemo.Models.Product), true)]
