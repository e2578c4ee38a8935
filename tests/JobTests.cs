/*
 * Runs the entity context and its relationship against the store. The constructor deletes every
 * category and product keyed 100 or above, then seeds category 100 with products 101 and 102 and a
 * category-less product 103. Because xUnit builds a fresh instance for each Fact, every test
 * starts from those rows, even after one changes or removes them. The Facts cover the three
 * context constructors, the factory null checks, filtered and sorted reads, navigation with lazy
 * loading on and off, updates and deletes, and two serialisers.
 */
using System.Data;
using System.Data.EntityClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ViewModelDemo.Models;
using Xunit;

// One test a job; the keys from 100 up are the tests'.
public class JobTests
{
    private readonly viewmodeldemoEntities _context = new viewmodeldemoEntities();

    public JobTests()
    {
        // Leftovers are only marked for deletion here, and they reach the store together with the
        // new rows in the single SaveChanges below.
        _context.Products.Where(p => p.productID >= 100).ToList().ForEach(_context.DeleteObject);
        _context.Categories.Where(c => c.categoryID >= 100).ToList().ForEach(_context.DeleteObject);
        Category tools = Category.CreateCategory(100, "Tools", "T2");
        _context.AddToCategories(tools);
        tools.Products.Add(new Product { productID = 101, name = "Saw", price = 20m });
        tools.Products.Add(new Product { productID = 102, name = "Axe", price = 5m });
        _context.AddToProducts(Product.CreateProduct(103));
        _context.SaveChanges();
    }

    [Fact]
    public void OpensTheStoreThroughEachConstructor()
    {
        string name = "name=viewmodeldemoEntities";
        // All three forms must reach the same store; the string names a connection string in the
        // configuration.
        foreach (viewmodeldemoEntities context in new[] { new viewmodeldemoEntities(), new viewmodeldemoEntities(name), new viewmodeldemoEntities(new EntityConnection(name)) })
        {
            Assert.Equal("T2", context.Categories.First(c => c.categoryID == 100).taxcode);
        }
    }

    [Fact]
    public void AddsACategoryAndRefusesANullNameOrTaxCode()
    {
        // Neither call touches a context, so the exception has to come from the factory method
        // itself.
        Assert.Throws<ConstraintException>(() => Category.CreateCategory(104, null, "T2"));
        Assert.Throws<ConstraintException>(() => Category.CreateCategory(104, "Tools", null));
    }

    [Fact]
    public void AddsProductsWithAndWithoutACategory()
    {
        Assert.Equal(100, _context.Products.First(p => p.productID == 101).categoryID);
        // Product 103 was built from its key alone, so every other column should read back as
        // null.
        Assert.NotNull(_context.Products.First(p => p.productID == 103 && p.categoryID == null && p.price == null && p.description == null));
    }

    [Fact]
    public void ReadsTheSetsBackFilteredSortedAndFirst()
    {
        Assert.Equal(3, _context.Products.ToList().Count(p => p.productID >= 100));
        // This checks NOT, a filter and a descending sort together: both seeded prices pass the
        // filter, and sorting by name descending puts "Saw" before "Axe".
        Assert.Equal(new[] { "Saw", "Axe" }, _context.Products.Where(p => p.productID >= 100 && !(p.price > 100m)).OrderByDescending(p => p.name).ToList().Select(p => p.name));
        // Axe at 5 sorts before Saw at 20, and the null price of product 103 does not come first
        // because PostgreSQL sorts nulls last in ascending order.
        Assert.Equal(102, _context.Products.OrderBy(p => p.price).First(p => p.productID >= 100).productID);
    }

    [Fact]
    public void FollowsTheRelationshipBothWays()
    {
        // This relies on the fresh context loading Category and then its Products on access, and
        // Saw plus Axe make 2.
        Assert.Equal(2, new viewmodeldemoEntities().Products.First(p => p.productID == 101).Category.Products.Count);
        viewmodeldemoEntities context = new viewmodeldemoEntities();
        context.ContextOptions.LazyLoadingEnabled = false;
        Product saw = context.Products.First(p => p.productID == 101), alone = context.Products.First(p => p.productID == 103);
        // With lazy loading off, the reference stays null until it is loaded explicitly.
        Assert.Null(saw.Category);
        saw.CategoryReference.Load();
        // The collection holds only saw and alone, because Axe was never queried in this context;
        // assigning the reference also sets alone's foreign key.
        alone.Category = saw.Category;
        Assert.Equal(new[] { saw, alone }, saw.Category.Products);
        Assert.Equal(100, alone.categoryID);
        alone.Category = null;
        // Clearing the reference takes alone back out of the collection.
        Assert.Equal(new[] { saw }, saw.Category.Products);
    }

    [Fact]
    public void ChangesAndRemovesRows()
    {
        _context.Products.First(p => p.productID == 101).price = 25m;
        _context.DeleteObject(_context.Products.First(p => p.productID == 102));
        _context.SaveChanges();
        // A fresh context reads from the store rather than from tracked objects, and the deleted
        // 102 returns no row, leaving one price.
        Assert.Equal(new decimal?[] { 25m }, new viewmodeldemoEntities().Products.Where(p => p.productID == 101 || p.productID == 102).ToList().Select(p => p.price));
    }

    [Fact]
    public void SerialisesACategoryWithItsProducts()
    {
        Product saw = new viewmodeldemoEntities().Products.First(p => p.productID == 101);
        DataContractSerializer serializer = new DataContractSerializer(typeof(Category));
        MemoryStream stream = new MemoryStream();
        serializer.WriteObject(stream, saw.Category);
        stream.Position = 0;
        Category copy = (Category)serializer.ReadObject(stream);
        // The same instance shows that the product's back-reference is restored as a reference,
        // not as a second copy of the category.
        Assert.Same(copy, copy.Products.Single(p => p.name == "Axe").Category);
        StringWriter xml = new StringWriter();
        new XmlSerializer(typeof(Product)).Serialize(xml, saw);
        // XmlSerializer writes the product without its Category, so the category name never
        // appears in the output.
        Assert.DoesNotContain("Tools", xml.ToString());
    }
}
