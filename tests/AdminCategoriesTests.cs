/*
 * Checks the admin category endpoints against the rows that Site seeds. Unlike the public ones,
 * they include hidden category 5 and hidden product 3. They let in admin and system but refuse a
 * request with no credentials, one with a wrong password, and a user whose only role is Customer.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SeldaZa.WebApi.Tests
{
    public class AdminCategoriesTests
    {
        /// <summary>
        /// Seeded as the user admin with role Admin; Site.Get sends it as a Basic header.
        /// </summary>
        private const string Admin = "admin:secret";

        [Fact]
        public void Lists_all_categories_hidden_ones_too()
        {
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Site.Ids("api/admincategories?$orderby=Id", Admin));
        }

        [Fact]
        public void Gets_a_hidden_category_by_id()
        {
            // By id the endpoint still answers a JSON array, here holding the one hidden category,
            // which the public endpoint answers as an empty array.
            Assert.Equal(new[] { 5 }, Site.Ids("api/admincategories/5", Admin));
        }

        [Fact]
        public void Lists_products_of_the_child_categories_with_names_for_enums()
        {
            // Category 1's direct children are 2, 3 and 5. Their type 1 nodes give products 1 and
            // 3 (category 2) and 2 (category 3), and hidden product 3 stays in.
            JToken products = Site.Json("api/admincategories/1/products", Admin);
            Assert.Equal(new[] { 1, 2, 3 }, products.Select(product => (int)product["Id"]).OrderBy(id => id));
            JToken hidden = products.Single(product => (int)product["Id"] == 3);
            // Product 3 was seeded with VisibilityId 1 and InventoryModeId 1, with ShippableId
            // left at its default 0, so these are the names expected for those numbers.
            Assert.Equal(new[] { "Hidden", "No", "Product" }, new[] { (string)hidden["Visibility"], (string)hidden["Shippable"], (string)hidden["InventoryMode"] });
        }

        [Fact]
        public void Lets_in_a_user_in_one_of_the_roles()
        {
            // The seeded roles read "Customer, System". System only matches once the space after
            // the comma is trimmed, which both the role provider and the filter do.
            Assert.Equal(HttpStatusCode.OK, Site.Get("api/admincategories", "system:secret").StatusCode);
        }

        /// <summary>
        /// Each of the three cases gets 401 with exactly one WWW-Authenticate challenge.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("admin:wrong")]
        [InlineData("shopper:secret")]
        public void Refuses_with_a_basic_challenge(string credentials)
        {
            HttpResponseMessage response = Site.Get("api/admincategories", credentials);
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Assert.Equal("Basic", response.Headers.WwwAuthenticate.Single().Scheme);
        }
    }
}
