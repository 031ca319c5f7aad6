/*
 * Exposes store categories and the products filed under a category as admin API models, read
 * through the current context's database session. Each action builds a LINQ query over the session
 * and returns it unexecuted as an IQueryable, so the database is hit only when the framework
 * enumerates the result. The product lookup chains three queries (child categories, product
 * catalog nodes, products), each filtering by the one before it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Http;
using SeldaZa.WebApi.Filters;
using SeldaZa.Common;
using SeldaZa.WebApi.Models;
using SeldaZa.WebApi.Models.Admin;
using SeldaZa.Products;
using SeldaZa.Catalog;
using NHibernate.Linq;


namespace SeldaZa.WebApi.Controllers
{
    /// <summary>
    /// Every action in the controller sits behind the BasicMembershipAuthentication filter,
    /// configured with the roles System and Admin.
    /// </summary>
    [BasicMembershipAuthentication(Roles = "System,Admin")]
    public class AdminCategoriesController : ApiController
    {
        /// <summary>
        /// Returns all categories in the store.
        /// </summary>
        /// <returns>List of Categories from the store.</returns>
        [Queryable]
        [ActionName("List")]
        public IQueryable<AdminCategory> GetAllCategories()
        {
            // The session is fetched per call and is used only to build the query; the query runs
            // later, when the result is enumerated.
            NHibernate.ISession session = AbleContext.Current.Database.GetSession();            
            // Each Category is projected into a flat AdminCategory, so related entities on
            // Category are never sent to the client. With the Queryable attribute, query options
            // in the request can filter, sort or page this query before it is run.
            var categories = from category in session.Query<Category>()
                             select new AdminCategory()
                             {
                               // The projected fields here are kept identical to those in
                               // GetCategoryById; a field added to one should be added to the
                               // other.
                               Id = category.Id,
                               Name = category.Name,
                               ParentId = category.ParentId,
                               Summary = category.Summary,
                               Description = category.Description,
                               ThumbnailUrl = category.ThumbnailUrl,
                               ThumbnailAltText = category.ThumbnailAltText,
                               MetaDescription = category.MetaDescription,
                               MetaKeywords = category.MetaKeywords,
                               Title = category.Title,
                               HtmlHead = category.HtmlHead
                             };
           // Returning the IQueryable rather than a list keeps the query open for the Queryable
           // attribute to compose onto.
           return categories;
        }

        /// <summary>
        /// Returns only a category whose id matches the id supplied.
        /// </summary>
        /// <param name="id">Id of the category.</param>
        /// <returns>Category model for the category associated with the id.</returns>
        [ActionName("List")]
        public IQueryable<AdminCategory> GetCategoryById(int id)
        {
            // This action shares the action name List with GetAllCategories, and a request that
            // carries an id binds here.
            NHibernate.ISession session = AbleContext.Current.Database.GetSession();
               // When no category has the given id, the result is an empty sequence, not null or
               // an error.
               var categories = from category in session.Query<Category>().Where(category => category.Id == id)
                             select new AdminCategory()
                             {
                               // The mapping matches GetAllCategories field for field.
                               Id = category.Id,
                               Name = category.Name,
                               ParentId = category.ParentId,
                               Summary = category.Summary,
                               Description = category.Description,
                               ThumbnailUrl = category.ThumbnailUrl,
                               ThumbnailAltText = category.ThumbnailAltText,
                               MetaDescription = category.MetaDescription,
                               MetaKeywords = category.MetaKeywords,
                               Title = category.Title,
                               HtmlHead = category.HtmlHead
                             };
           // The single match, if any, is still returned as a sequence.
           return categories;
        }

        /// <summary>
        /// Given the category id, return associated products.
        /// </summary>
        /// <param name="id">Category Id.</param>
        /// <returns>Product model associated with the category ID.</returns>
        [ActionName("Products")]
        public IQueryable<Models.Admin.Product> GetProductsByCategory(int id)
        {
            // Everything below is composed into one deferred query; none of the intermediate
            // variables runs on its own.
            NHibernate.ISession session = AbleContext.Current.Database.GetSession();
            // This finds categories that have the given id as a parent through the CategoryParent
            // link table. For example, with rows (category 5, parent 2) and (category 7, parent
            // 2), an id of 2 gives {5, 7}. Products assigned directly to the category itself are
            // not matched unless a link row maps that category to itself.
            var parentCategoryIds = (from catParent in session.Query<CategoryParent>().Where(catParent => catParent.ParentId == id)
                                     select catParent.Category.Id);

            // This keeps only ids that exist in the Category table. The catalog-node filter then
            // keeps only nodes of type Product, and their CatalogNodeId is matched against
            // Product.Id.
            var categoryIds = from categories in session.Query<Category>()
                               where parentCategoryIds.Contains(categories.Id)
                               select categories.Id;
            //select all the product catalog nodeids for category id
            var catalogNodeIds = from catNodes in session.Query<CatalogNode>()
                                 where catNodes.CatalogNodeTypeId == (int)CatalogNodeType.Product && categoryIds.Contains(catNodes.CategoryId)
                                 select catNodes.CatalogNodeId;

            //fetch products with catalogNodeIds
            var products = from product in session.Query<SeldaZa.Products.Product>()
                           where catalogNodeIds.Contains(product.Id)
                           select new SeldaZa.WebApi.Models.Admin.Product()
                           {
                               // Optional related entities (manufacturer, tax code, warehouse,
                               // vendor, wrap group) become an empty string when null, not a null
                               // name. Stored numeric ids are turned into enum values with
                               // Enum.ToObject, which returns the numeric value even if it matches
                               // no named member.
                               Id = product.Id,
                               Name = product.Name,
                               Price = product.Price,
                               CostOfGoods = product.CostOfGoods,
                               MSRP = product.MSRP,
                               Weight = product.Weight,
                               Length = product.Length,
                               Width = product.Width,
                               Height = product.Height,
                               Manufacturer = (product.Manufacturer == null) ? string.Empty : product.Manufacturer.Name,
                               Sku = product.Sku,
                               ModelNumber = product.ModelNumber,
                               TaxCode = (product.TaxCode == null) ? string.Empty : product.TaxCode.Name,
                               Warehouse = (product.Warehouse == null) ? string.Empty : product.Warehouse.Name,
                               InventoryMode = (InventoryModeType)Enum.ToObject(typeof(InventoryModeType), (int)product.InventoryModeId),
                               InStock = product.InStock,
                               InStockWarningLevel = product.InStockWarningLevel,
                               ThumbnailUrl = product.ThumbnailUrl,
                               ThumbnailAltText = product.ThumbnailAltText,
                               ImageUrl = product.ImageUrl,
                               ImageAltText = product.ImageAltText,
                               Summary = product.Summary,
                               Description = product.Description,
                               ExtendedDescription = product.ExtendedDescription,
                               Vendor = (product.Vendor == null) ? string.Empty : product.Vendor.Name,
                               CreatedDate = product.CreatedDate,
                               LastModifiedDate = product.LastModifiedDate,
                               IsFeatured = product.IsFeatured,
                               IsProhibited = product.IsProhibited,
                               AllowReviews = product.AllowReviews,
                               AllowBackorder = product.AllowBackorder,
                               ExcludeFromFeed = product.ExcludeFromFeed,
                               DisablePurchase = product.DisablePurchase,
                               MinQuantity = (int)product.MinQuantity,
                               MaxQuantity = (int)product.MaxQuantity,
                               IsGiftCertificate = product.IsGiftCertificate,
                               WrapGroup = (product.WrapGroup == null) ? string.Empty : product.WrapGroup.Name,
                               Visibility = (VisibilityType)Enum.ToObject(typeof(VisibilityType), (int)product.VisibilityId),
                               Shippable = (ShippableType)Enum.ToObject(typeof(ShippableType), (int)product.ShippableId)
                             };
           // Products are returned unsorted and unpaged, and this action has no Queryable
           // attribute.
           return products;
        }
    }
}
