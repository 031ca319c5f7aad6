/*
 * Builds a query for publicly visible catalog products, ranked by the total quantity in which they
 * have been ordered, and shapes each result as a retail product model. Products are joined to
 * order items, filtered, grouped per product, sorted by summed quantity and projected, all inside
 * one deferred query on the current database session.
 */
using System.Linq;
using System.Web;
using System.Web.Http;
using NHibernate.Linq;
using SeldaZa.Stores;
using SeldaZa.Products;
using SeldaZa.Orders;
using SeldaZa.Common;

namespace SeldaZa.WebApi.Controllers
{
    public partial class ProductsController : ApiController
    {
        /// <summary>
        /// Queryable lets client query options such as paging or filtering be applied to the
        /// returned query before it runs.
        /// </summary>
        [ActionName("TopSellers")]
        [Queryable]
        public IQueryable<SeldaZa.WebApi.Models.Retail.Product> GetPopularProducts()
        {
            var session = AbleContext.Current.Database.GetSession();
            // Both queries come from the same session so they can be combined into a single
            // database query.
            var productQuery = session.Query<SeldaZa.Products.Product>();
            var orderItemQuery = session.Query<SeldaZa.Orders.OrderItem>();
            
            // This is an inner join, so products that have never been ordered do not appear. A
            // product with items of quantity 3 and 5 sums to 8 and ranks above one with a single
            // item of 6.
            var result = productQuery.Join(orderItemQuery, product => product.Id, orderItem => orderItem.Product.Id, (product, orderItem) => new { product, orderItem })
                .Where(x => x.product.VisibilityId == CatalogVisibility.Public)
                .GroupBy(x => new 
                {
                    Id = x.product.Id,
                    Name = x.product.Name,
                    MSRP = x.product.MSRP,
                    Weight = x.product.Weight,
                    Length = x.product.Length,
                    Width = x.product.Width,
                    Height = x.product.Height,
                    Manufacturer = x.product.Manufacturer.Name,
                    Sku = x.product.Sku,
                    ModelNumber = x.product.ModelNumber,
                    ImageUrl = x.product.ImageUrl,
                    ImageAltText = x.product.ImageAltText,
                    Summary = x.product.Summary,
                    Description = x.product.Description,
                    ExtendedDescription = x.product.ExtendedDescription
                })
                // One row per product, the most ordered quantity first.
                .OrderByDescending(g => g.Sum(x => x.orderItem.Quantity))
                .Select(g => new SeldaZa.WebApi.Models.Retail.Product()
                {
                    Id = g.Key.Id,
                    Name = g.Key.Name,
                    MSRP = g.Key.MSRP,
                    Weight = g.Key.Weight,
                    Length = g.Key.Length,
                    Width = g.Key.Width,
                    Height = g.Key.Height,
                    Manufacturer = g.Key.Manufacturer,
                    Sku = g.Key.Sku,
                    ModelNumber = g.Key.ModelNumber,
                    ImageUrl = g.Key.ImageUrl,
                    ImageAltText = g.Key.ImageAltText,
                    Summary = g.Key.Summary,
                    Description = g.Key.Description,
                    ExtendedDescription = g.Key.ExtendedDescription
                });

            // The query is not run here. It runs when the result is enumerated.
            return result;
        }
    }
}
