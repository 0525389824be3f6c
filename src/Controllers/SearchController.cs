/*
 * Runs the antibody keyword search. It first checks that the configured category is a search
 * category, then copies keyword, options, vendors and paging from the query string into
 * MatrixSettings and passes them to SearchHelper. Vendor compression switches to the compressed
 * page size, allows a featured vendor list and adds the vendor list to the response. A
 * searchAspectId is applied only when it belongs to that category.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using MelraDex.Core.Services;
using MelraDex.Web.RESTApi.AntibodySearch.SearchResult;
using MelraDex.Web.RESTApi.AntibodySearch;
using MelraDex.Web.RESTApi.Document;
using MelraDex.Web.RESTApi.AntibodySearch.Configuration;
using MelraDex.Web.RESTApi.AntibodySearch.Document;

namespace MelraDex.Web.RESTApi.Controllers
{
    /// <summary>
    /// Search API controller
    /// </summary>
    public class SearchController : ControllerBase
    {
        #region Public Methods

        /// <summary>
        /// Handles GET requests for /api/search
        /// </summary>
        /// <returns></returns>
        public MainDoc Get()
        {
            var mainDoc = new MainDoc();

            var categoryService = ServiceFactory.CreateService<CategoryService>();
            var matrixSettings = new MatrixSettings();

            // Get request parameters
            var queryParams = Request.RequestUri.ParseQueryString();

            // Verify that the category Id exists and is a search category
            var categoryId = AntibodySearchConfiguration.Settings.AntibodySearchCategoryId;
            var category = categoryService.GetById(categoryId);

            if (category == null || !category.IsSearchCategory)
            {
                var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid anti-body category id");
                throw new HttpResponseException(exceptionResponse);
            }

            // Assign search text; null or empty string is allowed
            matrixSettings.SearchText = queryParams["keyword"] ?? string.Empty;

            var pageStr = queryParams["page"];
            // A missing or non-numeric page falls back to page 1.
            if (!int.TryParse(pageStr, out var pageIndex))
            {
                pageIndex = 1;
            }

            var searchOptions = queryParams["options"];
            if (!string.IsNullOrEmpty(searchOptions))
            {
                // Option and vendor ids are passed on as raw strings; when a parameter is absent,
                // the settings keep their defaults.
                matrixSettings.SearchOptionIds = searchOptions;
            }

            var vendorIds = queryParams["vendors"];
            if (!string.IsNullOrEmpty(vendorIds))
            {
                matrixSettings.FilterVendorIds = vendorIds;
            }

            var vendorCompressionEnabled = queryParams["compressVendors"];
            // Only true or false, in any letter case, will parse, so "1" or "yes" leaves
            // compression off; featured vendors are read only when compression is on.
            if (bool.TryParse(vendorCompressionEnabled, out var tempVendorCompression) && tempVendorCompression)
            {
                var featuredVendors = queryParams["feature"];
                if (!string.IsNullOrEmpty(featuredVendors))
                {
                    // A single non-numeric entry rejects the whole featured list with a 400,
                    // whereas the options and vendors strings are not checked here.
                    if (!featuredVendors.Split(',').All(x => int.TryParse(x, out _)))
                    {
                        var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid featured vendor ids");
                        throw new HttpResponseException(exceptionResponse);
                    }
                    matrixSettings.FeaturedVendors = featuredVendors.Split(',').Select(int.Parse).ToList();
                }
            }

            // tempVendorCompression is false whenever parsing failed, which also covers a missing
            // parameter.
            matrixSettings.VendorCompressionEnabled = tempVendorCompression;

            if (matrixSettings.VendorCompressionEnabled)
            {
                matrixSettings.NumberOfRecordsPerPage = AntibodySearchConfiguration.Settings.VendorCompressedSize;
            }
            else
            {
                matrixSettings.NumberOfRecordsPerPage = AntibodySearchConfiguration.Settings.PageSize;
            }

            // Page 2 with a page size of 10 gives 2 * 10 - 10 + 1 = 11, the first record of the
            // second page.
            matrixSettings.StartIndex = (pageIndex * matrixSettings.NumberOfRecordsPerPage) - matrixSettings.NumberOfRecordsPerPage + 1;
            matrixSettings.Category = category;
            matrixSettings.SearchAspectId = 0;

            var searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
            var searchAspectIdStr = queryParams["searchAspectId"];
            if (int.TryParse(searchAspectIdStr, out var searchAspectId))
            {
                var aspectCollection = searchCategoryService.GetSearchAspectsByCategoryId(categoryId);
                // An aspect id that is not among the category's aspects is ignored, and the search
                // stays at aspect 0 rather than failing.
                if (aspectCollection.FirstOrDefault(x => x.Id == searchAspectId) != null)
                {
                    matrixSettings.SearchAspectId = searchAspectId;
                }
            }

            matrixSettings.SortBy = "Relevancy";
            var response = SearchHelper.GetSearchResults(matrixSettings, AntibodySearchConfiguration.Settings);

            // Add response to main document
            mainDoc.Body = response.Body;
            mainDoc.Header = response.Header;

            // Include vendor list for vendor compression
            if (matrixSettings.VendorCompressionEnabled)
            {
                // Vendors are returned only in compressed mode; otherwise the document leaves them
                // unset.
                mainDoc.Vendors = response.Vendors;
            }

            return mainDoc;
        }

        #endregion Public Methods
    }
}
