/*
 * Checks the public category endpoints, which leave out category 5 (seeded with VisibilityId 1)
 * and answer even a single category as a JSON array.
 */
using System.Linq;
using Xunit;

namespace SeldaZa.WebApi.Tests
{
    public class CategoriesTests
    {
        [Fact]
        public void Lists_visible_categories_only()
        {
            Assert.Equal(new[] { 1, 2, 3, 4 }, Site.Ids("api/categories").OrderBy(id => id));
        }

        [Fact]
        public void Applies_filter_orderby_and_top()
        {
            // The visible children of 1 are Tools (2) and Toys (3). Sorted by Name descending,
            // Toys comes first, so $top=1 leaves 3.
            Assert.Equal(new[] { 3 }, Site.Ids("api/categories?$filter=ParentId eq 1&$orderby=Name desc&$top=1"));
        }

        [Fact]
        public void Gets_a_category_by_id()
        {
            Assert.Equal(new[] { 2 }, Site.Ids("api/categories/2"));
        }

        [Fact]
        public void Answers_an_empty_list_for_a_hidden_category()
        {
            Assert.Empty(Site.Ids("api/categories/5"));
        }

        [Fact]
        public void Lists_visible_products_of_the_direct_child_categories_only()
        {
            // Among 1's direct children, category 2 holds products 1 and 3 and category 3 holds 2;
            // hidden product 3 drops out. Product 4 (in category 1 itself) and product 5 (in
            // grandchild 4) are not counted. Both route forms must give the same list.
            Assert.Equal(new[] { 1, 2 }, Site.Ids("api/categories/1/products").OrderBy(id => id));
            Assert.Equal(new[] { 1, 2 }, Site.Ids("api/categories/products/1").OrderBy(id => id));
        }
    }
}
