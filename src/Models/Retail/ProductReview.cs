/*
 * Review data for the reviews endpoint; ProductReviewId reads and writes the same value as Id.
 */
using System;

namespace SeldaZa.WebApi.Models.Retail
{
    public class ProductReview
    {
        public int Id { get; set; }
        public int ProductReviewId 
        {
            get { return Id; } 
            set { Id = value; }
        }
        public string ReviewTitle { get; set; }
        public string ReviewBody { get; set; }
        public byte Rating { get; set; }
        public DateTime ReviewDate { get; set; }
    }
}
