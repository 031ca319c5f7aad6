/*
 * Fills the site's SQLite database once, in the static constructor that runs before Site is first
 * used, and then sends the tests' GET requests to the running site. Get builds the optional Basic
 * header; Json requires a success status and parses the body; Ids reads the Id of each item of a
 * JSON array. The INSERTs need the site's tables to exist already. Columns a row leaves out take
 * the table defaults, such as VisibilityId 0, which the tests treat as visible.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;

namespace SeldaZa.WebApi.Tests
{
    /// <summary>
    /// The site that tests/run started (SITE_URL) and its database (SITE_DB), filled once with the
    /// rows below.
    /// </summary>
    internal static class Site
    {
        /// <summary>
        /// Shared by all tests. Relative paths resolve against SITE_URL, so the variable must hold
        /// an absolute URI before Site is first used, or the type initializer throws and every test
        /// using Site fails.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE_URL")) };

        static Site()
        {
            // Opened directly on the SITE_DB file, separately from the site's own connection, and
            // disposed once seeding ends.
            using (var connection = new SqliteConnection("Data Source=" + Environment.GetEnvironmentVariable("SITE_DB")))
            {
                connection.Open();
                Insert(connection, "Manufacturer", new { Id = 1, Name = "Acme" });
                Insert(connection, "Category", new { Id = 1, ParentId = 0, Name = "Root" });
                Insert(connection, "Category", new { Id = 2, ParentId = 1, Name = "Tools" });
                Insert(connection, "Category", new { Id = 3, ParentId = 1, Name = "Toys" });
                Insert(connection, "Category", new { Id = 4, ParentId = 2, Name = "Hammers" });
                // The only category with VisibilityId 1, which the public endpoints leave out.
                Insert(connection, "Category", new { Id = 5, ParentId = 1, Name = "Secret", VisibilityId = 1 });
                // Mirrors ParentId: category 4 goes under 2 and the others under 1. Root 1 gets no
                // row.
                foreach (int id in new[] { 2, 3, 4, 5 })
                    Insert(connection, "CategoryParent", new { CategoryId = id, ParentId = id == 4 ? 2 : 1 });
                // The only product with a tilde image URL and a manufacturer. It and hidden
                // product 3 are the featured products.
                Insert(connection, "Product", new { Id = 1, Name = "Widget", Price = 9.5, ImageUrl = "~/images/w.jpg", ManufacturerId = 1, IsFeatured = true });
                Insert(connection, "Product", new { Id = 2, Name = "Gadget", Price = 20, ImageUrl = "http://cdn.example/g.jpg", ShippableId = 2 });
                Insert(connection, "Product", new { Id = 3, Name = "Prototype", VisibilityId = 1, IsFeatured = true, InventoryModeId = 1 });
                // Products 4 and 5 leave Price, VisibilityId and the other value columns to their
                // defaults of 0.
                Insert(connection, "Product", new { Id = 4, Name = "Rootthing" });
                Insert(connection, "Product", new { Id = 5, Name = "Claw hammer" });
                // Product 4 stands in the root category itself, 5 in a grandchild, 2 and 4 once more as another type.
                foreach (var node in new[] { new[] { 2, 1, 1 }, new[] { 3, 2, 1 }, new[] { 2, 3, 1 }, new[] { 1, 4, 1 }, new[] { 4, 5, 1 }, new[] { 3, 2, 0 }, new[] { 3, 4, 0 } })
                    Insert(connection, "CatalogNode", new { CategoryId = node[0], CatalogNodeId = node[1], CatalogNodeTypeId = node[2] });
                // One unit each for products 1, 2 and 3. The next row adds 3 more of product 2,
                // giving it two rows and 4 units in all.
                foreach (int id in new[] { 1, 2, 3 })
                    Insert(connection, "OrderItem", new { ProductId = id, Quantity = 1 });
                Insert(connection, "OrderItem", new { ProductId = 2, Quantity = 3 });
                // Views of product 3 as another type of page do not count.
                foreach (var view in new[] { new[] { 1, 1 }, new[] { 2, 1 }, new[] { 2, 1 }, new[] { 2, 1 }, new[] { 1, 1 }, new[] { 3, 1 }, new[] { 3, 0 }, new[] { 3, 0 } })
                    Insert(connection, "PageView", new { CatalogNodeId = view[0], CatalogNodeTypeId = view[1] });
                // The unapproved review of product 1 must not appear in its review list.
                Insert(connection, "ProductReview", new { ProductId = 1, IsApproved = true, ReviewTitle = "Great" });
                Insert(connection, "ProductReview", new { ProductId = 1, IsApproved = false, ReviewTitle = "Spam" });
                Insert(connection, "ProductReview", new { ProductId = 2, IsApproved = true, ReviewTitle = "Fine" });
                // Roles is one comma separated text. "Customer, System" below keeps a space after
                // the comma that the readers must trim.
                Insert(connection, "User", new { UserName = "admin", Password = "secret", Roles = "Admin" });
                Insert(connection, "User", new { UserName = "system", Password = "secret", Roles = "Customer, System" });
                Insert(connection, "User", new { UserName = "shopper", Password = "secret", Roles = "Customer" });
            }
        }

        private static void Insert(SqliteConnection connection, string table, object row)
        {
            var columns = row.GetType().GetProperties();
            using (var command = connection.CreateCommand())
            {
                // Only the table name is quoted; the column names are the anonymous type's
                // property names.
                command.CommandText = string.Format("INSERT INTO \"{0}\" ({1}) VALUES ({2})", table,
                    string.Join(", ", columns.Select(column => column.Name)), string.Join(", ", columns.Select(column => "@" + column.Name)));
                foreach (var column in columns)
                    command.Parameters.AddWithValue("@" + column.Name, column.GetValue(row));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>GET of a path below the site, with Basic credentials "user:password" when given.</summary>
        public static HttpResponseMessage Get(string path, string credentials = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, path);
            if (credentials != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
            // Blocks until the answer arrives. A non-success status comes back as a response
            // rather than an exception, so tests that check status codes call this method.
            return client.SendAsync(request).Result;
        }

        public static JToken Json(string path, string credentials = null)
        {
            HttpResponseMessage response = Get(path, credentials);
            // Throws HttpRequestException on any status outside 2xx, failing the calling test
            // before the body is parsed.
            response.EnsureSuccessStatusCode();
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        public static int[] Ids(string path, string credentials = null)
        {
            // Needs a JSON array of objects with an integer Id. An empty array gives an empty
            // result, as for hidden category 5.
            return Json(path, credentials).Select(item => (int)item["Id"]).ToArray();
        }
    }
}
