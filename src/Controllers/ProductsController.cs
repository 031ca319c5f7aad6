/*
 * Exposes the catalog's publicly visible products over Web API as retail Product objects, read
 * directly from an NHibernate session taken from the current AbleContext. Both actions use the
 * same visibility filter and the same field-by-field projection, so a product left out of the list
 * also answers not-found when requested by id. The list action returns a query that has not yet
 * run. The by-id action runs its query immediately and turns an absent or non-public product into
 * a 404. Manufacturer is flattened to its name, or an empty string when none is set.
 */
using SeldaZa.WebApi.Models.Retail;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using NHibernate.Linq;
using Clp = SeldaZa.Products;
using Clc = SeldaZa.Common;
using Newtonsoft.Json;

namespace SeldaZa.WebApi.Controllers
{
    public partial class ProductsController : ApiController
    {
        /// <summary>
        /// Retrieves all visible products
        /// </summary>
        /// <returns>A queryable list of products</returns>
        [Queryable]
        [ActionName("List")]
        public IQueryable<Product> GetAllProducts()
        {
            // CatalogVisibility.Public marks the products shoppers may see; the filter and projection stay
            // an IQueryable so the [Queryable] filters, sorting and paging from the URL are added
            // to the database query instead of running in memory.
            var products = Clc.AbleContext.Current.Database.GetSession().Query<Clp.Product>().Where(product => product.VisibilityId == Clp.CatalogVisibility.Public)
                .Select(product => new Product
                {
                    Id = product.Id,
                    Name = product.Name,
                    MSRP = product.MSRP,
                    Weight = product.Weight,
                    Length = product.Length,
                    Width = product.Width,
                    Height = product.Height,
                    Manufacturer = product.Manufacturer == null ? string.Empty : product.Manufacturer.Name,
                    Sku = product.Sku,
                    ModelNumber = product.ModelNumber,
                    ImageUrl = product.ImageUrl,
                    ImageAltText = product.ImageAltText,
                    Summary = product.Summary,
                    Description = product.Description,
                    ExtendedDescription = product.ExtendedDescription
                });

            // The query is returned unexecuted, so the database is hit only when Web API
            // enumerates the result, after the URL options have been applied.
            return products;
        }

        /// <summary>
        /// Retrieves a visible product based on the product Id passed
        /// </summary>
        /// <returns>The product</returns>
        [ActionName("List")]
        public Product GetProductById(int id)
        {
            // The id and visibility checks share one Where, so FirstOrDefault returns null both
            // for an unknown id and for a product that exists but is not public. The projection
            // repeats the list action's, so any field change must be made in both.
            var visibleProduct = Clc.AbleContext.Current.Database.GetSession().Query<Clp.Product>()
                .Where(product => product.Id == id && product.VisibilityId == Clp.CatalogVisibility.Public)
                .Select(product => new Product
                {
                    Id = product.Id,
                    Name = product.Name,
                    MSRP = product.MSRP,
                    Weight = product.Weight,
                    Length = product.Length,
                    Width = product.Width,
                    Height = product.Height,
                    Manufacturer = product.Manufacturer == null ? string.Empty : product.Manufacturer.Name,
                    Sku = product.Sku,
                    ModelNumber = product.ModelNumber,
                    ImageUrl = product.ImageUrl,
                    ImageAltText = product.ImageAltText,
                    Summary = product.Summary,
                    Description = product.Description,
                    ExtendedDescription = product.ExtendedDescription
                }).FirstOrDefault();

            if (visibleProduct == null)
            {
                // Throwing HttpResponseException makes Web API send a bare 404 instead of a 200
                // with a null body.
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));
            }

            // Only the fields copied in the projection reach the response.
            return visibleProduct;
        }
    }
}
