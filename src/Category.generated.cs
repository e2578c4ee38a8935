/*
 * Category is an entity object tracked by an Entity Framework object context. Each scalar property
 * reports the change before and after writing its backing field, so the context can track
 * modifications. Its Products collection is resolved through the relationship manager using the
 * FK_Products_Categories association. CreateCategory builds an instance with every non-nullable
 * column filled in.
 */
namespace ViewModelDemo.Models {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ViewModelDemo.Model", Name = "Category")]
    public class Category : EntityObject
    {
        private int _categoryID;
        private string _name;
        private string _taxcode;

        /// <summary>
        /// All three arguments are required because name and taxcode are non-nullable; passing null
        /// for either makes SetValidValue throw while that setter runs.
        /// </summary>
        public static Category CreateCategory(int categoryID, string name, string taxcode)
        {
            Category category = new Category();
            category.categoryID = categoryID;
            category.name = name;
            category.taxcode = taxcode;
            return category;
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int categoryID
        {
            get
            {
                return _categoryID;
            }
            set
            {
                // Skips the change notifications when the key is given its current value, so
                // CreateCategory(0, ...) on a fresh object, whose key starts at 0, reports nothing
                // for categoryID.
                if (_categoryID != value)
                {
                    ReportPropertyChanging("categoryID");
                    _categoryID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("categoryID");
                }
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                ReportPropertyChanging("name");
                // The false flag marks the column as non-nullable, so a null name is rejected with
                // an exception instead of being stored; taxcode below follows the same rule.
                _name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("name");
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string taxcode
        {
            get
            {
                return _taxcode;
            }
            set
            {
                ReportPropertyChanging("taxcode");
                _taxcode = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("taxcode");
            }
        }
    
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("ViewModelDemo.Model", "FK_Products_Categories", "Product")]
        public EntityCollection<Product> Products
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Product>("ViewModelDemo.Model.FK_Products_Categories", "Product");
            }
            set
            {
                // A null assignment is ignored, leaving the collection already held by the
                // relationship manager in place.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Product>("ViewModelDemo.Model.FK_Products_Categories", "Product", value);
                }
            }
        }
    }
}
