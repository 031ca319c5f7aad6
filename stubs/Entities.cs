// Stand-in of the site platform's store entities: only the members that the module's queries read.
// AbleContext maps every class here that has an Id to a table of the same name.
using System;

namespace SeldaZa.Catalog
{
    public enum CatalogNodeType
    {
        Product = 1
    }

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
        public int VisibilityId { get; set; }
    }

    /// <summary>A category (CategoryId) under its parent (ParentId).</summary>
    public class CategoryParent
    {
        public int Id { get; set; }
        public Category Category { get; set; }
        public int ParentId { get; set; }
    }

    /// <summary>An item (CatalogNodeId, of type CatalogNodeTypeId) filed under a category.</summary>
    public class CatalogNode
    {
        public int Id { get; set; }
        public int CategoryId { get; set; }
        public int CatalogNodeId { get; set; }
        public int CatalogNodeTypeId { get; set; }
    }
}

namespace SeldaZa.Products
{
    public enum CatalogVisibility
    {
        Public,
        Hidden,
        Private
    }

    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public decimal CostOfGoods { get; set; }
        public decimal MSRP { get; set; }
        public decimal Weight { get; set; }
        public decimal Length { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public Manufacturer Manufacturer { get; set; }
        public string Sku { get; set; }
        public string ModelNumber { get; set; }
        public TaxCode TaxCode { get; set; }
        public Warehouse Warehouse { get; set; }
        public int InventoryModeId { get; set; }
        public int InStock { get; set; }
        public int InStockWarningLevel { get; set; }
        public string ThumbnailUrl { get; set; }
        public string ThumbnailAltText { get; set; }
        public string ImageUrl { get; set; }
        public string ImageAltText { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string ExtendedDescription { get; set; }
        public Vendor Vendor { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public bool IsFeatured { get; set; }
        public bool IsProhibited { get; set; }
        public bool AllowReviews { get; set; }
        public bool AllowBackorder { get; set; }
        public bool ExcludeFromFeed { get; set; }
        public bool DisablePurchase { get; set; }
        public int MinQuantity { get; set; }
        public int MaxQuantity { get; set; }
        public bool IsGiftCertificate { get; set; }
        public WrapGroup WrapGroup { get; set; }
        public CatalogVisibility VisibilityId { get; set; }
        public int ShippableId { get; set; }
    }

    /// <summary>Base of the items that the products name: each its own table.</summary>
    public abstract class NamedItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Manufacturer : NamedItem { }
    public class Vendor : NamedItem { }
    public class TaxCode : NamedItem { }
    public class Warehouse : NamedItem { }
    public class WrapGroup : NamedItem { }

    public class ProductReview
    {
        public int Id { get; set; }
        public Product Product { get; set; }
        public bool IsApproved { get; set; }
        public string ReviewTitle { get; set; }
        public string ReviewBody { get; set; }
        public byte Rating { get; set; }
        public DateTime ReviewDate { get; set; }
    }
}

namespace SeldaZa.Orders
{
    public class OrderItem
    {
        public int Id { get; set; }
        public SeldaZa.Products.Product Product { get; set; }
        public int Quantity { get; set; }
    }
}

namespace SeldaZa.Reporting
{
    /// <summary>One view of a catalog page (CatalogNodeId, of type CatalogNodeTypeId).</summary>
    public class PageView
    {
        public int Id { get; set; }
        public int CatalogNodeId { get; set; }
        public int CatalogNodeTypeId { get; set; }
    }
}

namespace SeldaZa.Stores
{
    public class Store
    {
        public string StoreUrl { get; set; }
    }
}
