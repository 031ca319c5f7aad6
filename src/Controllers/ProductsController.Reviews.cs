/*
 * Serves the approved reviews of one product as retail review models, queried through the current
 * context's NHibernate session.
 */
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using System.Web.Http;
using SeldaZa.Common;
using SeldaZa.Products;
using SeldaZa.WebApi.Models.Retail;

namespace SeldaZa.WebApi.Controllers
{
    public partial class ProductsController : ApiController
    {
        //GET api/products/reviews/id
        [ActionName("Reviews")]
        public IQueryable<Models.Retail.ProductReview> GetProductReviews(int id)
        {
            ISession session = AbleContext.Current.Database.GetSession();
            // Joins reviews to products by product id, keeps rows for the requested id whose
            // IsApproved is true, and projects five fields into the retail model.
            var reviews = session.Query<SeldaZa.Products.ProductReview>()
                .Join(
                    session.Query<SeldaZa.Products.Product>(),
                    review => review.Product.Id,
                    product => product.Id,
                    (review, product) => new { review, product })
                .Where(
                    row => row.review.Product.Id == id
                        && row.review.IsApproved == true)
                .Select(row => new Models.Retail.ProductReview
                {
                    Id = row.review.Id,
                    ReviewTitle = row.review.ReviewTitle,
                    ReviewBody = row.review.ReviewBody,
                    Rating = row.review.Rating,
                    ReviewDate = row.review.ReviewDate
                });
            // The query is returned unexecuted, so the database call happens when the caller
            // enumerates the result.
            return reviews;
        }
    }
}
