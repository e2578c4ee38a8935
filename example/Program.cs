using System;
using System.Linq;
using ViewModelDemo.Models;

// Adds a category with two products and a product with no category, reads them back, changes a
// price, removes a product, then removes the rest so that it can run again.
class Program
{
    static void Main()
    {
        using (viewmodeldemoEntities context = new viewmodeldemoEntities())
        {
            Category books = Category.CreateCategory(1, "Books", "T1");
            context.AddToCategories(books);
            books.Products.Add(new Product { productID = 1, name = "Atlas", price = 12.50m });
            books.Products.Add(new Product { productID = 2, name = "Bible", description = "Leather", price = 30m });
            context.AddToProducts(Product.CreateProduct(3));
            context.SaveChanges();
            Console.WriteLine("Added category 1 with products 1 and 2, and product 3 with no category");
        }
        using (viewmodeldemoEntities context = new viewmodeldemoEntities())
        {
            foreach (Category category in context.Categories.ToList())
            {
                Console.WriteLine("Category {0} {1} ({2}): {3}", category.categoryID, category.name, category.taxcode,
                    string.Join(", ", category.Products.Select(p => p.name)));
            }
            foreach (Product product in context.Products.OrderBy(p => p.productID).ToList())
            {
                Console.WriteLine("Product {0} {1} {2} in {3}", product.productID, product.name, product.price,
                    product.Category == null ? "no category" : product.Category.name);
            }
            Product atlas = context.Products.First(p => p.productID == 1);
            atlas.price = 15m;
            context.DeleteObject(context.Products.First(p => p.productID == 2));
            context.SaveChanges();
            Console.WriteLine("Changed the price of product 1 to 15.00 and removed product 2");
        }
        using (viewmodeldemoEntities context = new viewmodeldemoEntities())
        {
            Console.WriteLine("Products now: " + string.Join(", ", context.Products.ToList().Select(p => p.productID + " at " + p.price)));
            foreach (Product product in context.Products.Where(p => p.productID <= 3).ToList())
            {
                context.DeleteObject(product);
            }
            context.DeleteObject(context.Categories.First(c => c.categoryID == 1));
            context.SaveChanges();
        }
    }
}
