/*
 * Builds a ProductReviewResponse for one page of a product's reviews. The Product overload asks
 * ProductService for the page and copies each review entity field by field into a
 * ProductReviewDoc. The vendor overload first turns a vendor id and catalog number into a product
 * and then calls the Product overload. The header's total comes from the service's TotalCount, not
 * from the page, so it counts all reviews even when Body holds fewer or none.
 */
using System;
using System.Globalization;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Services;
using MelraDex.Web.RESTApi.Document;

namespace MelraDex.Web.RESTApi.ProductReview.ProductReviewResult
{
    public class ProductReviewDataManager
    {
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// The product's reviews from offset, at most limit of them; a limit of 0 gives all.
        /// </summary>
        public ProductReviewResponse GetProductReviews(Product product, int limit, int offset)
        {
            var reviews = _productService.GetProductReviews(product.Id, limit, offset);
            var response = new ProductReviewResponse();
            response.Header["total"] = reviews.TotalCount.ToString(CultureInfo.InvariantCulture);

            foreach (var review in reviews)
            {
                response.Body.Add(new ProductReviewDoc
                {
                    Id = review.Id,
                    ProductId = review.ProductId,
                    Author = review.Author,
                    Rating = review.Rating,
                    Title = review.Title,
                    Text = review.Text,
                    CreatedDate = review.CreatedDate
                });
            }

            return response;
        }

        /// <summary>
        /// Reviews of the vendor's product with that catalog number; ArgumentException when the vendor has none.
        /// </summary>
        public ProductReviewResponse GetProductReviews(Vendor vendor, string catalogNumber, int limit, int offset)
        {
            var product = _productService.GetProductByVendorIdCatalogNumber(vendor.Id, catalogNumber);
            if (product.Id == 0)
            {
                throw new ArgumentException("Catalog number " + catalogNumber + " not found for vendor " + vendor.Id + ".");
            }

            // limit and offset pass through unchanged, so the vendor form pages exactly as the
            // Product form does.
            return GetProductReviews(product, limit, offset);
        }
    }
}
