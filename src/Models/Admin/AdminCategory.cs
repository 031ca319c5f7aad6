/*
 * Plain property bag for category data (id, parent id, display text, thumbnail and page metadata
 * fields) with no logic or validation.
 */
namespace SeldaZa.WebApi.Models.Admin
{
    public class AdminCategory
    {
        public int Id {get;set;}
        public int ParentId {get;set;}
        public string Name {get;set;}
        public string Summary {get;set;}
        public string Description {get;set;}
        public string ThumbnailUrl {get;set;}
        public string ThumbnailAltText {get;set;}
        public string MetaDescription {get;set;}
        public string MetaKeywords {get;set;}
        public string Title {get;set;}
        public string HtmlHead {get;set;}
    }
}
