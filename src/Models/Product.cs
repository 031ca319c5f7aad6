/*
 * Defines three enums for shipping, visibility and inventory tracking, and a flat admin product
 * model that uses them. The model holds pricing, dimensions, stock, media, text and purchase-rule
 * properties and has no logic.
 */
using System;

namespace SeldaZa.WebApi.Models
{
    /// <summary>
    /// Members take 0, 1 and 2 in declared order, so No is the value of an unset Shippable; the
    /// JSON formatter's StringEnumConverter writes them as names.
    /// </summary>
    public enum ShippableType
    {
        No,
        Yes,
        Separately
    }

    /// <summary>
    /// Public is value 0 and so the Visibility of a newly created Product.
    /// </summary>
    public enum VisibilityType
    {
        Public,
        Hidden,
        Private
    }

    /// <summary>
    /// None is value 0 and so the InventoryMode of a newly created Product.
    /// </summary>
    public enum InventoryModeType
    {
        None,
        Product,
        Variant
    }
}

namespace SeldaZa.WebApi.Models.Admin
{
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
        public string Manufacturer { get; set; }
        public string Sku { get; set; }
        public string ModelNumber { get; set; }
        public string TaxCode { get; set; }
        public string Warehouse { get; set; }
        public int InStock { get; set; }
        public int InStockWarningLevel { get; set; }
        public InventoryModeType InventoryMode { get; set; }
        public string ThumbnailUrl { get; set; }
        public string ThumbnailAltText { get; set; }
        public string ImageUrl { get; set; }
        public string ImageAltText { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string ExtendedDescription { get; set; }
        public string Vendor { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public bool IsFeatured { get; set; }
        public bool IsProhibited { get; set; }
        public bool AllowReviews { get; set; }
        public bool AllowBackorder { get; set; }
        public bool ExcludeFromFeed { get; set; }
        public bool DisablePurchase { get; set; }
        /// <summary>
        /// MinQuantity and MaxQuantity start at 0 and are not checked against each other in this
        /// class.
        /// </summary>
        public int MinQuantity { get; set; }
        public int MaxQuantity { get; set; }
        public bool IsGiftCertificate { get; set; }
        public string WrapGroup { get; set; }
        public VisibilityType Visibility { get; set; }
        public ShippableType Shippable { get; set; }
    }
}
