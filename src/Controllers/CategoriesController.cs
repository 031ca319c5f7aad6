/*
 * Exposes catalog categories and their products over Web API as deferred NHibernate LINQ queries
 * projected into retail models. Each action opens a session from the current context, builds a
 * query, and returns it unexecuted, so the database is hit only when the result is enumerated
 * after the action returns. Categories are filtered by a raw VisibilityId of 0. Products are
 * filtered by CatalogVisibility.Public and reached through a chain of queries over CategoryParent,
 * Category and CatalogNode.
 */
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using SeldaZa.Catalog;
using SeldaZa.Common;
using SeldaZa.Products;
using SeldaZa.Stores;
using NHibernate.Linq;
using Category = SeldaZa.WebApi.Models.Retail.Category;
using Product = SeldaZa.WebApi.Models.Retail.Product;

namespace SeldaZa.WebApi.Controllers
{
    /// <summary>
    /// Controller for categories
    /// </summary>
    public class CategoriesController : ApiController
    {
        /// <summary>
        /// Returns all visible categories
        /// </summary>
        /// <returns>Visible categories</returns>
        [ActionName("List")]
        [Queryable]
        public IQueryable<Category> GetAllCategories()
        {
            // The Queryable attribute lets client query options such as filter or top be applied
            // to this IQueryable before it is run, so they can become part of the database query.
            var session = AbleContext.Current.Database.GetSession();
            var categories = from category in session.Query<Catalog.Category>() where category.VisibilityId == 0
                        select new Category
                        {
                            // The same eleven fields are copied in GetCategoryById, so a change to
                            // the retail Category shape must be made in both projections.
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
            // No query has run yet; returning IQueryable defers execution to the caller.
            return categories;
        }

        /// <summary>
        /// Returns a category by its id
        /// </summary>
        /// <param name="id">The id of the category to return</param>
        /// <returns>The category</returns>
        [ActionName("List")]
        public IQueryable<Category> GetCategoryById(int id)
        {
            // Both actions share the action name List, so the presence of an id decides which one
            // Web API selects.
            var session = AbleContext.Current.Database.GetSession();
            // A missing or non-visible id yields an empty sequence rather than null or an error.
            var categories = from category in session.Query<Catalog.Category>()
                        where category.Id == id && category.VisibilityId == 0
                        select new Category
                               {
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
            // The single match is still returned as a sequence.
            return categories;
        }

        /// <summary>
        /// Returns all visible products related to this category
        /// </summary>
        /// <param name="id">The id of the category to filter out the products</param>
        /// <returns>The products assigned to this category</returns>
        [ActionName("Products")]
        public IQueryable<Product> GetProductsByCategory(int id)
        {
            var session = AbleContext.Current.Database.GetSession();
            // Selects the ids of categories that CategoryParent records with the requested id as
            // their ParentId.
            var parentCategoryIds = from catParent in session.Query<Catalog.CategoryParent>() where catParent.ParentId == id select catParent.Category.Id;
            // Keeps only those ids that exist in the Category table, with no visibility check on
            // the categories themselves.
            var categoryIds = from categories in session.Query<Catalog.Category>() where parentCategoryIds.Contains(categories.Id) select categories.Id;
            // Only catalog nodes of the product type are kept, and their node ids are matched against
            // product ids. Nodes of any other type never contribute products.
            var catalogNodeIds = session.Query<Catalog.CatalogNode>().Where(catNodes => catNodes.CatalogNodeTypeId == (int)CatalogNodeType.Product && categoryIds.Contains(catNodes.CategoryId)).Select(catNodes => catNodes.CatalogNodeId);
            // These nested IQueryables are composed into one database query when enumerated, with
            // each Contains becoming a subquery; the product node ids are matched against
            // Product.Id, so only publicly visible products linked through those nodes are
            // returned.
            var products = from product in session.Query<Products.Product>() where product.VisibilityId == CatalogVisibility.Public && catalogNodeIds.Contains(product.Id) select
                    new Product
                    {
                        Id = product.Id,
                        Name = product.Name,
                        MSRP = product.MSRP,
                        Weight = product.Weight,
                        Length = product.Length,
                        Width = product.Width,
                        Height = product.Height,
                        Manufacturer = product.Manufacturer != null ? product.Manufacturer.Name : string.Empty, 
                        Sku = product.Sku,
                        ModelNumber = product.ModelNumber,
                        ImageUrl = product.ImageUrl,
                        ImageAltText = product.ImageAltText,
                        Summary = product.Summary,
                        Description = product.Description,
                        ExtendedDescription = product.ExtendedDescription
                    };

            // Like the category actions, this returns an unexecuted query.
            return products;
        }
    }
}
