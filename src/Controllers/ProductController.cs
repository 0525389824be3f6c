/*
 * Serves product details for a single product id or for a comma-separated list of ids. Products
 * are loaded through a shared ProductService field and handed to SearchHelper with the fixed
 * country code "US". Bad or unknown ids end the request with a 400 or 404 response before any
 * details are built.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using MelraDex.Core.Data.Entities;
using MelraDex.Web.RESTApi.AntibodySearch.Configuration;
using MelraDex.Web.RESTApi.AntibodySearch.Document;
using MelraDex.Web.RESTApi.AntibodySearch;
using MelraDex.Web.RESTApi.AntibodySearch.SearchResult;
using MelraDex.Core.Services;

namespace MelraDex.Web.RESTApi.Controllers
{
    /// <summary>
    /// Restful API controller to fetch product data
    /// </summary>
    public class ProductController : ControllerBase
    {
        #region Member Variables

        /// <summary>
        /// The field initializer creates this service once per controller instance, and both Get
        /// overloads use it.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        #endregion Member Variables

        #region Public Methods

        /// <summary>
        /// Handles GET requests for /api/product
        /// </summary>
        /// <returns></returns>
        public MainDoc Get()
        {
            var mainDoc = new MainDoc();
            var nvc = Request.RequestUri.ParseQueryString();
            var productIds = nvc["pids"];

            // Every comma-separated entry must parse as an integer, so "4,,9" fails because the
            // empty entry does not parse.
            if (productIds == null || !productIds.Split(',').All(x => int.TryParse(x, out _)))
            {
                var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid product ids");
                throw new HttpResponseException(exceptionResponse);
            }

            // Get the products
            var products = _productService.GetProducts(productIds);

            // Verify if the list is empty
            if (products.Count(p => p.Enabled)
                != productIds.Split(',').Select(int.Parse).Count())
            {
                // Reached when the number of enabled products differs from the number of requested
                // ids, so one disabled or missing product turns the whole list request into a 404.
                var exceptionResponse = GetResponseException(HttpStatusCode.NotFound, "Invalid product ids");
                throw new HttpResponseException(exceptionResponse);
            }

            // Get the details for the products
            var response = SearchHelper.GetProductDetailsList(products, AntibodySearchConfiguration.Settings, "US");

            // Only the body is copied; the header of the list response is not passed on.
            mainDoc.Body = response.Body;

            return mainDoc;
        }

        /// <summary>
        /// Handles GET request for /api/product/{id}
        /// </summary>
        /// <param name="id">Product ID</param>
        /// <returns></returns>
        public MainDoc Get(int id)
        {
            var product = _productService.GetProduct(id);


            // Verify if the product exists
            if (product.Id == 0)
            {
                // A product Id of 0 is read as no such product.
                var exceptionResponse = GetResponseException(HttpStatusCode.NotFound,"Invalid product id");
                throw new HttpResponseException(exceptionResponse);
            }

            // Get the details for the product
            var response = SearchHelper.GetProductDetails(product, AntibodySearchConfiguration.Settings, "US");

            // The single-product response object becomes the body itself, with no header set.
            var mainDoc = new MainDoc
            {
                Body = response,
            };

            return mainDoc;
        }

        #endregion Public Methods
    }
}
