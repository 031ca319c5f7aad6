/*
 * Plain property bag for a retail category, with the same fields as the admin category model but
 * kept as a separate type.
 */
namespace SeldaZa.WebApi.Models.Retail
{
    public class Category
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string ThumbnailUrl { get; set; }
        public string ThumbnailAltText { get; set; }
        public string MetaDescription { get; set; }
        public string MetaKeywords { get; set; }
        public string Title { get; set; }
        public string HtmlHead { get; set; }
    }
}
