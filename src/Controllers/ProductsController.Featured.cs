using System.Linq;
using System.Web.Http;
using SeldaZa.Common;
using SeldaZa.WebApi.Models.Retail;
using NHibernate.Linq;

namespace SeldaZa.WebApi.Controllers
{
    public partial class ProductsController : ApiController
    {
        //GET /products/featured
        /// <summary>
        /// Gets a list of featured products.
        /// </summary>
        /// <returns>A list of featured products.</returns>
        [ActionName("Featured")]
        [Queryable]
        public IQueryable<Product> GetFeaturedProducts()
        {
            // The filter and projection stay inside the query, so [Queryable] can apply client
            // query options ($filter, $orderby, $top) on top of it and NHibernate runs everything
            // as one database query. Only Public products that are flagged featured
            // are ever returned.
            return AbleContext.Current.Database.GetSession().Query<SeldaZa.Products.Product>().Where(product => product.VisibilityId == SeldaZa.Products.CatalogVisibility.Public && product.IsFeatured == true).Select(product => new Product() {
                Id = product.Id,
                Name = product.Name,
                MSRP = product.MSRP,
                Weight = product.Weight,
                Length = product.Length,
                Width = product.Width,
                Height = product.Height,
                Manufacturer = product.Manufacturer == null ? string.Empty : product.Manufacturer.Name,
                Sku = product.Sku,
                ModelNumber= product.ModelNumber,
                ImageUrl= product.ImageUrl,
                ImageAltText = product.ImageAltText,
                Summary = product.Summary,
                Description = product.Description,
                ExtendedDescription = product.ExtendedDescription,
            });
        }

        //GET /products/featured/?id=
        /// <summary>
        /// Gets a featured product by ID.
        /// </summary>
        /// <param name="id">The ID of the featured product to get.</param>
        /// <returns>A specific featured product.</returns>
        [ActionName("Featured")]
        public Product GetFeaturedProductById(int id)
        {
            // The same visibility and featured conditions apply here, so an existing product that
            // is hidden or not featured is treated exactly like a missing id.
            var featuredProduct = AbleContext.Current.Database.GetSession().Query<SeldaZa.Products.Product>()
                .Where(product => product.Id == id && product.VisibilityId == SeldaZa.Products.CatalogVisibility.Public && product.IsFeatured == true)
                .Select(product => new Product() {
                    Id = product.Id,
                    Name = product.Name,
                    MSRP = product.MSRP,
                    Weight = product.Weight,
                    Length = product.Length,
                    Width = product.Width,
                    Height = product.Height,
                    Manufacturer = product.Manufacturer == null ? string.Empty : product.Manufacturer.Name,
                    Sku = product.Sku,
                    ModelNumber= product.ModelNumber,
                    ImageUrl= product.ImageUrl,
                    ImageAltText = product.ImageAltText,
                    Summary = product.Summary,
                    Description = product.Description,
                    ExtendedDescription = product.ExtendedDescription,
                })
                .FirstOrDefault();
            // FirstOrDefault yields null when no row matches the id and both conditions.
            if (featuredProduct == null)
            {
                // The caller receives a 404 response instead of an empty 200 body.
                throw new HttpResponseException(new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.NotFound));
            }
            return featuredProduct;
        }
    }
}
