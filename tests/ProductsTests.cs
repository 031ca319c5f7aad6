/*
 * Checks the public product endpoints against Site's rows. There, product 3 is hidden: it is left
 * out of lists and answered 404 by id, except in the most viewed list. A single product comes back
 * as a JSON object and a list as an array.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SeldaZa.WebApi.Tests
{
    public class ProductsTests
    {
        [Fact]
        public void Lists_visible_products_with_their_calculated_price()
        {
            JToken products = Site.Json("api/products?$orderby=Id");
            // Product 3 is hidden. The expected 9.5 is product 1's seeded Price.
            Assert.Equal(new[] { 1, 2, 4, 5 }, products.Select(product => (int)product["Id"]));
            Assert.Equal(9.5m, (decimal)products[0]["Price"]);
        }

        [Fact]
        public void Makes_only_tilde_image_urls_absolute()
        {
            JToken products = Site.Json("api/products?$filter=Id le 2&$orderby=Id");
            Assert.Equal("http://localhost:8080/images/w.jpg", (string)products[0]["ImageUrl"]);
            Assert.Equal("http://cdn.example/g.jpg", (string)products[1]["ImageUrl"]);
        }

        [Fact]
        public void Gets_a_product_by_id()
        {
            Assert.Equal("Widget", (string)Site.Json("api/products/1")["Name"]);
        }

        [Fact]
        public void Answers_404_for_a_hidden_product()
        {
            Assert.Equal(HttpStatusCode.NotFound, Site.Get("api/products/3").StatusCode);
        }

        [Fact]
        public void Lists_visible_featured_products()
        {
            // Products 1 and 3 are featured, but 3 is hidden.
            Assert.Equal(new[] { 1 }, Site.Ids("api/products/featured"));
        }

        [Fact]
        public void Gets_a_featured_product_by_id()
        {
            Assert.Equal(1, (int)Site.Json("api/products/featured/1")["Id"]);
        }

        [Fact]
        public void Answers_404_for_a_product_that_is_not_featured()
        {
            // Product 2 is visible but not featured, so the featured route answers 404 instead of
            // the product.
            Assert.Equal(HttpStatusCode.NotFound, Site.Get("api/products/featured/2").StatusCode);
        }

        [Fact]
        public void Lists_visible_products_that_were_ordered_as_top_sellers_most_ordered_first()
        {
            // Product 2 has two order rows (quantities 1 and 3) and product 1 has one row
            // (quantity 1). Product 3 was ordered too but is hidden.
            Assert.Equal(new[] { 2, 1 }, Site.Ids("api/products/topsellers"));
        }

        [Fact]
        public void Lists_most_viewed_products_first()
        {
            // Product-type views count 3 for product 2, 2 for product 1 and 1 for product 3. If
            // the two type 0 views of 3 were counted, it would reach 3 and tie product 2. Hidden
            // product 3 still appears here.
            Assert.Equal(new[] { 2, 1, 3 }, Site.Ids("api/products/mostviewed"));
        }

        [Fact]
        public void Lists_approved_reviews_only()
        {
            // Product 1 has an approved review "Great" and an unapproved one "Spam"; only the
            // first comes back.
            Assert.Equal(new[] { "Great" }, Site.Json("api/products/reviews/1").Select(review => (string)review["ReviewTitle"]));
        }
    }
}
