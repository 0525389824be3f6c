/*
 * Returns product reviews either for a product id or for a vendor id paired with a catalog number,
 * passing limit and offset through for paging. The pid route takes precedence. The vendor route is
 * tried only when pid is absent or unparseable, and any other combination is a 400.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using MelraDex.Core.Services;
using MelraDex.Web.RESTApi.Document;
using MelraDex.Web.RESTApi.ProductReview.ProductReviewResult;

namespace MelraDex.Web.RESTApi.Controllers
{
    /// <summary>
    /// Restful API controller for all the product reviews
    /// </summary>
    public class ProductReviewsController : ControllerBase
    {
        #region Public Methods

        /// <summary>
        /// Handles GET requests for /api/productreviews
        /// </summary>
        /// <returns></returns>
        public MainDoc Get()
        {
            var productService = ServiceFactory.CreateService<ProductService>();
            var mainDoc = new MainDoc();

            var queryParams = Request.RequestUri.ParseQueryString();
            var dataManager = new ProductReviewDataManager();

            ProductReviewResponse response;

            // A missing or non-numeric limit or offset leaves the value at 0, because TryParse
            // sets its output to zero when it fails.
            int.TryParse(queryParams["limit"], out var limit);
            int.TryParse(queryParams["offset"], out var offset);
            var catalogNumber = queryParams["catalog"];

            // A parseable pid wins even when vid and catalog are also present.
            if (int.TryParse(queryParams["pid"], out var pid))
            {
                var product = productService.GetProduct(pid);

                // An Id of 0 is read as an unknown product.
                if (product.Id == 0)
                {
                    var exceptionResponse = GetResponseException(HttpStatusCode.NotFound, "Product not found.");
                    throw new HttpResponseException(exceptionResponse);
                }

                response = dataManager.GetProductReviews(product, limit, offset);
            }
            else if (int.TryParse(queryParams["vid"], out var vid) && !string.IsNullOrEmpty(catalogNumber))
            {
                var vendor = productService.GetVendor(vid);

                if (vendor.Id == 0)
                {
                    var exceptionResponse = GetResponseException(HttpStatusCode.NotFound, "Vendor not found.");
                    throw new HttpResponseException(exceptionResponse);
                }

                try
                {
                    response = dataManager.GetProductReviews(vendor, catalogNumber, limit, offset);
                }
                catch (ArgumentException ex)
                {
                    // An ArgumentException from the vendor lookup becomes a 404 that carries the
                    // exception's own message.
                    var exceptionResponse = GetResponseException(HttpStatusCode.NotFound, ex.Message);
                    throw new HttpResponseException(exceptionResponse);
                }
            }
            else
            {
                var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid parameters");
                throw new HttpResponseException(exceptionResponse);
            }

            // Each branch above either assigns response or throws, so response is always set when
            // control reaches here.
            mainDoc.Body = response.Body;
            mainDoc.Header= response.Header;

            return mainDoc;
        }

        #endregion Public Methods
    }
}
