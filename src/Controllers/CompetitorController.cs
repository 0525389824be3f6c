/*
 * Serves the competitor page endpoint by turning query parameters into a MatrixSettings object and
 * running the antibody search with it. The required groups and vendors parameters and the optional
 * catalog number are checked in turn, and a missing value or unknown product ends the request with
 * a 400 response. When a catalog number resolves to a product, that product's search options are
 * narrowed to the requested groups, and its search-text specification seeds the query. The
 * configured antibody category, the page size and a relevancy sort complete the settings before
 * SearchHelper produces the header and body.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using MelraDex.Core.Services;
using MelraDex.Web.RESTApi.AntibodySearch;
using MelraDex.Web.RESTApi.AntibodySearch.Configuration;
using MelraDex.Web.RESTApi.AntibodySearch.Document;
using MelraDex.Web.RESTApi.AntibodySearch.SearchResult;

namespace MelraDex.Web.RESTApi.Controllers
{
    public class CompetitorController : ControllerBase
    {
        #region Public Methods

        /// <summary>
        /// Handles GET requests for /api/competitor
        /// This is used for competitor (Non-Search Category) pages.
        /// </summary>
        /// <returns></returns>
        public MainDoc Get()
        {
            var productService = ServiceFactory.CreateService<ProductService>();

            var matrixSettings = new MatrixSettings();
            // Requested group ids are kept here so the product's search options can be filtered by
            // group further down.
            var searchGroups = new List<int>();
            // Stays empty unless a catalog product supplies matching options, so without a catalog
            // number the joined id string is built from an empty list.
            var searchOptionIds = new List<int>();

            var mainDoc = new MainDoc();

            // Get request parameters
            var parameters = Request.RequestUri.ParseQueryString();

            var groupIds = parameters["groups"];
            if (!string.IsNullOrEmpty(groupIds))
            {
                // Entries that do not parse as integers are skipped silently, so "3,x,7" yields
                // groups 3 and 7; only an absent or empty parameter is rejected.
                foreach (var id in groupIds.Split(','))
                {
                    if (int.TryParse(id, out var searchGroupId))
                    {
                        searchGroups.Add(searchGroupId);
                    }
                }
            }
            else
            {
                var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid search group ids");
                throw new HttpResponseException(exceptionResponse);
            }

            var catalogNumber = parameters["catalog"];
            if (!string.IsNullOrEmpty(catalogNumber))
            {
                // The site code is parsed as an integer with the invariant culture, so a
                // non-numeric site code throws a FormatException here.
                var product = productService.GetProductByCatalogNumber(catalogNumber, int.Parse(SiteContext.Current.Site.Code, CultureInfo.InvariantCulture));
                // A product Id of 0 or less is read as no match for the catalog number and leads
                // to the 400 below.
                if (product.Id > 0)
                {
                    var searchOptionsForProducts = productService.GetSearchOptionsByProductIdList(product.Id.ToString(CultureInfo.InvariantCulture));
                    if (searchOptionsForProducts.ContainsKey(product.Id))
                    {
                        // Get search options
                        var searchOptions = new Core.Data.Collections.SearchOptionCollection();
                        // Only options whose SearchGroupId is among the requested groups are kept,
                        // so an option from any other group is dropped.
                        searchOptions.AddRange(searchOptionsForProducts[product.Id].Where(
                            x => searchGroups.Contains(x.SearchGroupId)));
                        searchOptionIds = searchOptions.Select(x => x.Id).ToList();
                    }

                    // Get specification for search box
                    var specification = productService.GetSpecification(Core.Data.Entities.ContentType.Product, product.Id, (int)SpecDef.SearchText);
                    if (specification != null)
                    {
                        matrixSettings.SearchText = specification.SpecificationValue;
                    }
                }
                else
                {
                    var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid catalog number");
                    throw new HttpResponseException(exceptionResponse);
                }
            }

            // Assign search option ids
            matrixSettings.SearchOptionIds = Core.Helpers.StringHelper.GetCommaSeparatedString(searchOptionIds);

            var vendorList = parameters["vendors"];
            if (!string.IsNullOrEmpty(vendorList))
            {
                // The vendor list is passed on as the raw comma-separated string, and the
                // individual ids are not parsed here.
                matrixSettings.FilterVendorIds = vendorList;
            }
            else
            {
                var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid vendor id");
                throw new HttpResponseException(exceptionResponse);
            }

            // Verify that the category Id exists and is a search category
            var categoryService = ServiceFactory.CreateService<CategoryService>();
            var categoryId = AntibodySearchConfiguration.Settings.AntibodySearchCategoryId;

            var category = categoryService.GetById(categoryId);
            if (category == null || !category.IsSearchCategory)
            {
                var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid anti-body category id");
                throw new HttpResponseException(exceptionResponse);
            }

            matrixSettings.Category = category;

            var pageStr = parameters["page"];
            // A missing or non-numeric page falls back to the first page.
            if (!int.TryParse(pageStr, out var pageIndex))
            {
                pageIndex = 1;
            }

            // Competitor configurations
            matrixSettings.SortBy = "Relevancy";
            // Aspect 0 is always used here; the competitor endpoint reads no aspect from the
            // request.
            matrixSettings.SearchAspectId = 0;
            matrixSettings.NumberOfRecordsPerPage = AntibodySearchConfiguration.Settings.PageSize;

            // Converts the one-based page number to a one-based record start: with page 3 and 20
            // records per page, 3 * 20 - 20 + 1 = 41.
            matrixSettings.StartIndex = (pageIndex * matrixSettings.NumberOfRecordsPerPage) - matrixSettings.NumberOfRecordsPerPage + 1;

            var response = SearchHelper.GetSearchResults(matrixSettings, AntibodySearchConfiguration.Settings);

            // Adding search option to head to generate URL
            response.Header["so"] = matrixSettings.SearchOptionIds;

            mainDoc.Body = response.Body;
            mainDoc.Header = response.Header;

            return mainDoc;
        }

        #endregion Public Methods
    }
}
