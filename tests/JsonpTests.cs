/*
 * Checks that a non-empty callback query value wraps the JSON answer in a JavaScript call of that
 * name, and that an empty one leaves plain JSON.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SeldaZa.WebApi.Tests
{
    public class JsonpTests
    {
        [Fact]
        public async Task Wraps_the_json_in_the_callback()
        {
            var response = Site.Get("api/admincategories/1/products?callback=show", "admin:secret");
            string body = await response.Content.ReadAsStringAsync();
            // Products 1 and 2 keep the default VisibilityId 0, which the body must show by its
            // name Public.
            Assert.Equal("application/javascript", response.Content.Headers.ContentType.MediaType);
            Assert.StartsWith("show([{", body);
            Assert.EndsWith("}]);", body);
            Assert.Contains("\"Visibility\":\"Public\"", body);
        }

        [Fact]
        public async Task Answers_plain_json_without_a_callback()
        {
            // An empty callback is treated as none.
            var response = Site.Get("api/categories/2?callback=");
            Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
            Assert.Equal(2, (int)JToken.Parse(await response.Content.ReadAsStringAsync())[0]["Id"]);
        }
    }
}
