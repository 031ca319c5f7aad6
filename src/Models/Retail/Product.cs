/*
 * Retail product model whose Price is computed on each read through ProductCalculator, and whose
 * ImageUrl turns app-relative paths into absolute store URLs when assigned.
 */
using System;
using SeldaZa.Products;
using SeldaZa.Stores;
using SeldaZa.Common;

namespace SeldaZa.WebApi.Models.Retail
{
    public class Product
    {
        private string imageUrl = string.Empty;

        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price 
        {
            get 
            {
                // Each read prices quantity 1 for this Id with two empty strings; the empty setter
                // discards any assigned price.
                ProductCalculator calculator = ProductCalculator.LoadForProduct(this.Id, 1, String.Empty, String.Empty);
                return calculator.Price;
            }
            set {}
        }
        public decimal MSRP { get; set; }
        public decimal Weight { get; set; }
        public decimal Length { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public string Manufacturer { get; set; }
        public string Sku { get; set; }
        public string ModelNumber { get; set; }
        public string ImageUrl { 
            get 
            {
                return imageUrl;
            }
            set 
            {
                imageUrl = ToAbsoluteUrl(value);
            }
        }
        public string ImageAltText { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string ExtendedDescription { get; set; }

        private string ToAbsoluteUrl(string relativeUrl)
        {
            // Null, empty or paths not starting with "~/" pass through unchanged; "~/images/a.jpg"
            // becomes StoreUrl followed by "images/a.jpg", with no separator added.
            if (string.IsNullOrEmpty(relativeUrl) || !relativeUrl.StartsWith("~/")) return relativeUrl;

            Store currentStore = AbleContext.Current.Store;
            return currentStore.StoreUrl + relativeUrl.Substring(2);
        }
    }
}
