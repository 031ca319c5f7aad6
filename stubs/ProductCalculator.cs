// Stand-in of the site platform's price calculator (SeldaZa.Products): the real one applies the
// store's pricing rules; this one answers the product's stored price.
using System.Linq;
using NHibernate.Linq;
using SeldaZa.Common;

namespace SeldaZa.Products
{
    public class ProductCalculator
    {
        public decimal Price { get; private set; }

        public static ProductCalculator LoadForProduct(int productId, int quantity, string optionList, string kitList)
        {
            return new ProductCalculator
            {
                Price = AbleContext.Current.Database.GetSession().Query<Product>()
                    .Where(product => product.Id == productId).Select(product => product.Price).FirstOrDefault()
            };
        }
    }
}
