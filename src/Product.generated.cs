/*
 * Product is an Entity Framework entity whose scalar setters wrap each write in change-reporting
 * calls, so the owning context can track edits. Its Category and CategoryReference properties both
 * read the same end of the FK_Products_Categories association from the relationship manager.
 * Category exposes the related object directly, while CategoryReference exposes the reference
 * itself for loading or initialising it. Apart from the key, every column is nullable, so
 * CreateProduct only needs a productID.
 */
namespace ViewModelDemo.Models {
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "ViewModelDemo.Model", Name = "Product")]
    public class Product : EntityObject
    {
        private int _productID;
        private string _name;
        private string _description;
        private Nullable<decimal> _price;
        private Nullable<int> _categoryID;

        public static Product CreateProduct(int productID)
        {
            Product product = new Product();
            product.productID = productID;
            return product;
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public int productID
        {
            get
            {
                return _productID;
            }
            set
            {
                // As with Category's key, this check means reassigning the current productID
                // raises no change notifications, whereas the other setters in this class report
                // even when the value is unchanged.
                if (_productID != value)
                {
                    ReportPropertyChanging("productID");
                    _productID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("productID");
                }
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                ReportPropertyChanging("name");
                // The true flag allows null, so clearing the name stores null rather than
                // throwing; description follows the same rule.
                _name = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("name");
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public string description
        {
            get
            {
                return _description;
            }
            set
            {
                ReportPropertyChanging("description");
                _description = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("description");
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public Nullable<decimal> price
        {
            get
            {
                return _price;
            }
            set
            {
                ReportPropertyChanging("price");
                // price is a nullable decimal, so null stands for no price and is accepted.
                _price = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("price");
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public Nullable<int> categoryID
        {
            get
            {
                return _categoryID;
            }
            set
            {
                // This foreign-key value is held in its own field, separate from the Category
                // navigation property below, which is reached through the relationship manager
                // rather than through _categoryID.
                ReportPropertyChanging("categoryID");
                _categoryID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("categoryID");
            }
        }
    
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("ViewModelDemo.Model", "FK_Products_Categories", "Category")]
        public Category Category
        {
            get
            {
                // Returns Value of the association's EntityReference, which is null when no
                // related Category is set or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Category>("ViewModelDemo.Model.FK_Products_Categories", "Category").Value;
            }
            // Writes through the same EntityReference that CategoryReference returns, so assigning
            // null removes the relationship to the category.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Category>("ViewModelDemo.Model.FK_Products_Categories", "Category").Value = value;
            }
        }

        [DataMember]
        [Browsable(false)]
        public EntityReference<Category> CategoryReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Category>("ViewModelDemo.Model.FK_Products_Categories", "Category");
            }
            set
            {
                // A null assignment is ignored, so the existing reference stays in place.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Category>("ViewModelDemo.Model.FK_Products_Categories", "Category", value);
                }
            }
        }
    }
}
