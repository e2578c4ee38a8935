/*
 * Inserts category 1 with products 1 and 2 and a third product with no category, reads them back
 * in a second context with their category name and size, then updates and deletes through that
 * context. Keys 1 to 3 and category 1 are removed at the end, so a rerun can insert the same keys
 * again.
 */
using System;
using System.Linq;
using ViewModelDemo.Models;

class Program
{
    static void Main()
    {
        using (viewmodeldemoEntities context = new viewmodeldemoEntities())
        {
            Category books = Category.CreateCategory(1, "Books", "T1");
            context.AddToCategories(books);
            books.Products.Add(new Product { productID = 1, name = "Atlas", price = 12.50m });
            books.Products.Add(new Product { productID = 2, name = "Bible" });
            // Product 3 gets only its key, so below its price and both category values print as
            // blanks through the null-conditional reads.
            context.AddToProducts(Product.CreateProduct(3));
            context.SaveChanges();
        }
        using (viewmodeldemoEntities context = new viewmodeldemoEntities())
        {
            foreach (Product product in context.Products.Where(p => p.productID <= 3).ToList())
            {
                Console.WriteLine("Product {0} {1} {2} in {3} of {4}", product.productID, product.name, product.price, product.Category?.name, product.Category?.Products.Count);
            }
            context.Products.First(p => p.productID == 1).price = 15m;
            context.DeleteObject(context.Products.First(p => p.productID == 2));
            context.SaveChanges();
            Console.WriteLine("Changed product 1, removed product 2");
            // Product 2 is already gone here, so this marks products 1 and 3, and the category
            // goes in the same SaveChanges.
            context.Products.Where(p => p.productID <= 3).ToList().ForEach(context.DeleteObject);
            context.DeleteObject(context.Categories.First(c => c.categoryID == 1));
            context.SaveChanges();
        }
    }
}
