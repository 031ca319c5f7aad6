/*
 * Builds a deferred query that ranks products by how many page-view records point at them, most
 * viewed first. It first collects the ids of product-type catalog nodes, then joins page views to
 * products on the catalog node id and keeps only views of product nodes. Those rows are grouped by
 * the product's fields and counted, then sorted by count and mapped into the API product model.
 * The query is returned unexecuted, so the [Queryable] attribute can apply the client's query
 * options on top before anything runs.
 */
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using CM = SeldaZa.Products;
using SeldaZa.WebApi.Models.Retail;
using SeldaZa.Catalog;
using SeldaZa.Common;
using SeldaZa.Users;
using SeldaZa.Reporting;
using NHibernate.Linq;

namespace SeldaZa.WebApi.Controllers
{
    public partial class ProductsController : ApiController
    {
        /// <summary>
        /// Exposed as the "MostViewed" action; the view count only decides the order and is not
        /// part of each returned item.
        /// </summary>
        [ActionName("MostViewed")]
        [Queryable]
        public IQueryable<SeldaZa.WebApi.Models.Retail.Product> GetMostViewedProducts()
        {
        
            // Every query below opens its session from this context.
            var ctx = (AbleContext)AbleContext.Current;

            // Ids of catalog nodes whose type is Product, used with Contains below so only views
            // of product nodes are counted.
            var catalogNodeIds = (from catNodes in ctx.Database.GetSession().Query<SeldaZa.Catalog.CatalogNode>() where catNodes.CatalogNodeTypeId == (int)CatalogNodeType.Product select catNodes.CatalogNodeId);
            
            //Join on product views
            var query = from pv in ctx.Database.GetSession().Query<SeldaZa.Reporting.PageView>()
                        join p in ctx.Database.GetSession().Query<SeldaZa.Products.Product>() on pv.CatalogNodeId equals p.Id into f
                        from product in f
                        select new { pv, product };
            
            // ProductView received only for products.
            // Also the page opened by users is the product page.
            // Hence number of views per product is calculated.
            // Filter only the non empty values not the joins.
            var productsView = from pv in query
                               where catalogNodeIds.Contains((int)pv.pv.CatalogNodeId) 
                               && pv.pv.CatalogNodeTypeId== (int)CatalogNodeType.Product
                               select new {
                                   // Flattens each matching view and its product into one row, so
                                   // a product viewed three times yields three rows here.
                                   // Manufacturer becomes an empty string when none is set, giving
                                   // the group key a plain string. CatalogNodeId is carried along
                                   // but is left out of the group key.
                                   Id = pv.product.Id,
                                   Name = pv.product.Name,
                                   MSRP = pv.product.MSRP,
                                   Weight = pv.product.Weight,
                                   Length = pv.product.Length,
                                   Width = pv.product.Width,
                                   Height = pv.product.Height,
                                   Manufacturer = pv.product.Manufacturer == null ? "": pv.product.Manufacturer.Name,
                                   Sku = pv.product.Sku,
                                   ModelNumber = pv.product.ModelNumber,
                                   ImageUrl = pv.product.ImageUrl,
                                   ImageAltText = pv.product.ImageAltText,
                                   Summary = pv.product.Summary,
                                   Description = pv.product.Description,
                                   ExtendedDescription = pv.product.ExtendedDescription,
                                   CatalogNodeId = pv.pv.CatalogNodeId,
                               };

            //Group by product Id, Name, MRSP
            var groupByQueryOnNode = from pv in productsView
                            group new { pv } by new { pv.Id, pv.Name, pv.MSRP, pv.Weight , pv.Length, pv.Width, pv.Height, pv.Manufacturer, pv.Sku, pv.ModelNumber, pv.ImageUrl,
                            pv.ImageAltText, pv.Summary, pv.Description, pv.ExtendedDescription } into g
                            select new { pv = g, ViewCount = g.Count() };

            //Order by view count descending
            var productsOrderedByViews = from pv in groupByQueryOnNode
                                 orderby pv.ViewCount descending
                                         select pv;

            //Select product details.
            var products = from pv in productsOrderedByViews
                              select new SeldaZa.WebApi.Models.Retail.Product()
                              {
                                  // Copies the group key into the model, so the three rows for the
                                  // product in the example above become one item ranked by a count
                                  // of 3. Because the join keeps only matching pairs, products
                                  // with no views never appear.
                                  Id=pv.pv.Key.Id,
                                  Name = pv.pv.Key.Name,
                                  MSRP=pv.pv.Key.MSRP,
                                  Weight = pv.pv.Key.Weight,
                                  Length= pv.pv.Key.Length,
                                  Width = pv.pv.Key.Width,
                                  Height= pv.pv.Key.Height,
                                  Manufacturer= pv.pv.Key.Manufacturer,
                                  Sku = pv.pv.Key.Sku,
                                  ModelNumber = pv.pv.Key.ModelNumber,
                                  ImageUrl = pv.pv.Key.ImageUrl,
                                  ImageAltText = pv.pv.Key.ImageAltText,
                                  Summary = pv.pv.Key.Summary,
                                  Description = pv.pv.Key.Description,
                                  ExtendedDescription = pv.pv.Key.ExtendedDescription
                              };

            // Nothing has run against the database yet; the query runs only when it is enumerated.
            return products;
        }
    }
}
