/*
 * viewmodeldemoEntities is the object context for the Category and Product entities. Each
 * constructor binds it to the viewmodeldemoEntities container and turns on lazy loading. The
 * entity sets are created on first access and then cached, and the AddTo methods add new entities
 * by entity set name so that they are inserted when changes are saved.
 */
namespace ViewModelDemo.Models {
    using System.Data.EntityClient;
    using System.Data.Objects;
    
    public class viewmodeldemoEntities : ObjectContext
    {
        private ObjectSet<Category> _Categories;
        private ObjectSet<Product> _Products;

        /// <summary>
        /// The "name=" form looks the connection string up by name in the application
        /// configuration.
        /// </summary>
        public viewmodeldemoEntities()
            : base("name=viewmodeldemoEntities", "viewmodeldemoEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        public viewmodeldemoEntities(string connectionString)
            : base(connectionString, "viewmodeldemoEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }

        public viewmodeldemoEntities(EntityConnection connection)
            : base(connection, "viewmodeldemoEntities")
        {
            ContextOptions.LazyLoadingEnabled = true;
        }
    
        public ObjectSet<Category> Categories
        {
            get
            {
                // Creates the set once per context instance; later reads return the same
                // ObjectSet.
                if (_Categories == null)
                {
                    _Categories = CreateObjectSet<Category>("Categories");
                }
                return _Categories;
            }
        }

        public ObjectSet<Product> Products
        {
            get
            {
                if (_Products == null)
                {
                    _Products = CreateObjectSet<Product>("Products");
                }
                return _Products;
            }
        }

        public void AddToCategories(Category category)
        {
            AddObject("Categories", category);
        }

        public void AddToProducts(Product product)
        {
            AddObject("Products", product);
        }
    }
}
