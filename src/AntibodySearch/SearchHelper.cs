/*
 * Builds the documents returned by an antibody search API: typeahead suggestions, the list of
 * searchable groups and options, a page of search results read through Elasticsearch, and
 * per-product detail documents. Each public method creates its services from ServiceFactory on
 * every call, and the class keeps no fields, so no state carries over between calls. Result and
 * detail building share two private helpers. The first checks whether any vendor of the product
 * still allows actions, and only then is the second asked for the supplier page URL. Detail
 * building and the supplier URL lookup read the current site from SiteContext.Current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Hosting;
using AutoMapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MelraDex.Core;
using MelraDex.Web.RESTApi.AntibodySearch.Configuration;
using MelraDex.Web.RESTApi.AntibodySearch.Document;
using MelraDex.Core.Data;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Helpers;
using MelraDex.Core.Services;
using MelraDex.Core.Extensions;
using MelraDex.Web.RESTApi.AntibodySearch.SearchResult;
using MelraDex.Elastic.Core;

namespace MelraDex.Web.RESTApi.AntibodySearch
{
    internal static class SearchHelper
    {
        /// <summary>
        /// Builds a content map with one entry each for product, vendor, category and site, and
        /// asks LeadService for the page action with the given name. Returns that action's URL, or
        /// null when the information, its ActionUrl, or the Url itself is missing or empty.
        /// </summary>
        private static string GetActionUrl(int productId, int manufacturerId, int categoryId, int siteId, string actionName)
        {
            LeadService leadService = ServiceFactory.CreateService<LeadService>();

            Dictionary<ContentType, int> contentInfo = new Dictionary<ContentType, int>();
            contentInfo.Add(ContentType.Product, productId);
            contentInfo.Add(ContentType.Vendor, manufacturerId);
            contentInfo.Add(ContentType.Category, categoryId);
            contentInfo.Add(ContentType.Site, siteId);
            ActionInformation actionInformation = leadService.GetActionInformation(contentInfo, ActionType.Page, actionName);
            string actionUrl = null;
            // An empty Url is turned into null here, so callers only have to handle a single "no
            // URL" value, which they then turn into an empty string.
            if (actionInformation != null && actionInformation.ActionUrl != null && !string.IsNullOrEmpty(actionInformation.ActionUrl.Url))
            {
                actionUrl = actionInformation.ActionUrl.Url;
            }
            return actionUrl;
        }

        /// <summary>
        /// Returns true only when the product is not disabled for all actions and at least one of
        /// its vendors is not disabled for all actions. A product with no vendor information
        /// returns false. The loop stops at the first vendor that allows actions.
        /// </summary>
        private static bool GetActionsEnabledStatus(int productId)
        {
            IProductService productService = ServiceFactory.CreateService<ProductService>();
            bool enabled = false;
            // The vendor lookups are skipped entirely when the product itself has all actions
            // disabled.
            if (!productService.IsAllActionsDisableProduct(productId))
            {
                ProductVendorInformationCollection productVendorInfoCol = productService.GetProductVendorInformationByProductId(productId);
                foreach (var productVendor in productVendorInfoCol)
                {
                    if (!productService.IsAllActionsDisable(productVendor.ProductVendor.VendorId))
                    {
                        enabled = true;
                        break;
                    }
                }
            }
            return enabled;
        }

        /// <summary>
        /// Suggestions always come from the configured antibody category. A null or empty vendorIds
        /// means all vendors; otherwise the vendorIds string is passed unchanged to the
        /// vendor-filtered query, together with maxResults.
        /// </summary>
        public static IEnumerable<string> GetSearchSuggestions(string prefix, string vendorIds, int maxResults)
        {
            var categoryId = AntibodySearchConfiguration.Settings.AntibodySearchCategoryId;
            var prodServ = ServiceFactory.CreateService<ProductService>();
            if (string.IsNullOrEmpty(vendorIds))
            {
                return prodServ.GetProductsByCategoryIdLikeProductName(categoryId, prefix, maxResults);
            }
            else
            {
                return prodServ.GetProductsByCategoryIdVendorIdsLikeProductName(categoryId, vendorIds, prefix, maxResults);
            }
        }

        /// <summary>
        /// Keeps only category search groups that are enabled, searchable and have a
        /// SearchSortOrder above zero, in ascending sort order. A sort order of zero or less
        /// therefore hides a group. Each kept group is mapped to a document and filled with its
        /// enabled options whose SortOrder is above zero. A group with no such options is still
        /// returned, with an empty option list.
        /// </summary>
        public static List<SearchGroupDoc> GetSearchableGroups(int categoryId, string vendorIds)
        {
            var searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

            var categorySearchGroupCol =
                searchCategoryService.GetCategorySearchGroupsByCategoryId(categoryId)
                    .Where(o => o.Enabled && o.Searchable && o.SearchSortOrder > 0)
                    .OrderBy(s => s.SearchSortOrder);

            var documentGroups = new List<SearchGroupDoc>();
            // One mapper is built per call and reused for every group and option mapping below.
            var mapper =
                new Mapper(SearchHelperAutoMapperProfile.InitializeAutoMapper());
            foreach (var categorySearchGroup in categorySearchGroupCol)
            {
                // Each group is fetched with its own service call, one per kept category group.
                SearchGroup searchGroup = searchCategoryService.GetSearchGroup(categorySearchGroup.SearchGroupId);
                SearchGroupDoc searchGroupDoc = mapper.Map<SearchGroup, SearchGroupDoc>(searchGroup);
                SearchOptionCollection searchOptionCol = new SearchOptionCollection();
                if (string.IsNullOrEmpty(vendorIds))
                {
                    // Options keep the order the service returns them in; they are filtered here
                    // but not re-sorted.
                    searchOptionCol.AddRange(searchCategoryService.GetSearchOptionsByCategorySearchGroupId(categorySearchGroup.Id).Where(o => o.SortOrder > 0 && o.Enabled));
                }
                else
                {
                    searchOptionCol.AddRange(searchCategoryService.GetSearchOptionsByCategorySearchGroupIdVendorIds(categorySearchGroup.Id, vendorIds).Where(o => o.SortOrder > 0 && o.Enabled));
                }
                foreach (SearchOption searchOption in searchOptionCol)
                {
                    SearchOptionDoc searchOptionDoc = mapper.Map<SearchOption, SearchOptionDoc>(searchOption);
                    searchGroupDoc.SearchOptions.Add(searchOptionDoc);
                }
                documentGroups.Add(searchGroupDoc);
            }
            return documentGroups;
        }

        /// <summary>
        /// Runs the Elasticsearch query described by settings and turns each returned product into
        /// a ProductDoc with selected specifications and a supplier URL. The vendor list is copied
        /// into the response only when vendor compression is on.
        /// </summary>
        public static SearchResultResponse GetSearchResults(MatrixSettings settings, AntibodySearchConfiguration antibodySearchConfig)
        {
            var productService = ServiceFactory.CreateService<ProductService>();

            var esDataManager = new ElasticsearchDataManager(settings);
            ProductModelCollection productCol = esDataManager.GetProducts();

            SearchResultResponse sr = new SearchResultResponse();
            // The "pc" header holds the manager's total product count as an invariant-culture
            // string, so 1500 is written as "1500" with no group separator.
            sr.Header["pc"] = esDataManager.TotalProductCount.ToString(CultureInfo.InvariantCulture);

            if (settings.VendorCompressionEnabled)
            {
                sr.Vendors.AddRange(esDataManager.Vendors);
            }

            // Computed once, outside the product loop: the category's specification types whose
            // SpecType is a key in the configured Specifications.
            var specTypeCol = productService.GetSpecificationTypeByCategoryId(settings.Category.Id).Where(s => antibodySearchConfig.Specifications.Keys.Contains(s.SpecType)).ToList();

            foreach (ProductModel brProd in productCol)
            {
                var prod = new ProductDoc();
                prod.ContentId = brProd.Product.Id;
                prod.ContentName = brProd.Product.Name;
                prod.RelevancyFeatured = brProd.IsFeaturedProduct;
                prod.VendorId = brProd.Manufacturer.Id;
                prod.VendorName = brProd.Manufacturer.Name;
                prod.CatalogNumber = brProd.Product.CatalogNumber;
                foreach (SpecificationType specType in specTypeCol)
                {
                    // SingleOrDefault returns null when the product has no value for this type,
                    // and that specification is then left out. It throws if the product has two
                    // values with the same type id.
                    Core.Data.Entities.Specification specification = brProd.SpecificationList.SingleOrDefault(s => s.SpecificationTypeId == specType.Id);
                    if (specification != null)
                        prod.Specifications.Add(new NameValueDoc { Name = specType.SpecType, Value = specification.SpecificationValue });
                }

                //Set Action Url Based on the product
                string supplierPageUrl = string.Empty;
                // SupplierUrl ends up empty when actions are disabled or no URL is found, and is
                // never null.
                bool isEnabled = GetActionsEnabledStatus(prod.ContentId);
                if (isEnabled)
                {
                    supplierPageUrl = GetActionUrl(prod.ContentId, brProd.Manufacturer.Id, antibodySearchConfig.AntibodySearchCategoryId, SiteContext.Current.Site.Id, antibodySearchConfig.SupplierPageAction);
                    if (supplierPageUrl == null)
                        supplierPageUrl = string.Empty;
                }
                prod.SupplierUrl = supplierPageUrl;
                sr.Body.Add(prod);
            }
            return sr;
        }

        /// <summary>
        /// Builds one detail document from the product, its manufacturer, the vendor's contact and
        /// image data, the filtered specifications, the price for the country given by isoCode, and
        /// the product's search groups and options.
        /// </summary>
        public static ProductDetailDoc GetProductDetails(Product product, AntibodySearchConfiguration antibodySearchConfig, string isoCode)
        {
            var productDetailsDoc = new ProductDetailDoc();
            var productService = ServiceFactory.CreateService<ProductService>();

            productDetailsDoc.ContentId = product.Id;
            productDetailsDoc.ContentName = product.Name;
            productDetailsDoc.CatalogNumber = product.CatalogNumber;
            // A Rank of 3 or 4 marks the product as featured; any other rank does not.
            productDetailsDoc.RelevancyFeatured = (product.Rank == 3 || product.Rank == 4);

            Vendor vendor = productService.GetManufacturer(product.Id);

            productDetailsDoc.VendorId = vendor.Id;
            productDetailsDoc.VendorName = vendor.Name;

            var contactService = ServiceFactory.CreateService<ContactService>();
            var contactInfoCol = contactService.GetVendorContactInformation(ContactEntityType.Vendor, vendor.Id, GeoLocation.World);
            // The vendor URL is taken from the first website of the first world-level contact
            // entry. A gap anywhere along that chain leaves an empty string instead.
            if (contactInfoCol != null && contactInfoCol.Count > 0 && contactInfoCol[0] != null && contactInfoCol[0].Websites != null && contactInfoCol[0].Websites.Count > 0 && contactInfoCol[0].Websites[0] != null && contactInfoCol[0].Websites[0].Url != null)
            {
                productDetailsDoc.VendorUrl = contactInfoCol[0].Websites[0].Url.UrlText;
            }
            else
            {
                productDetailsDoc.VendorUrl = string.Empty;
            }

            var mediaService = ServiceFactory.CreateService<MediaService>();
            // A null image result is replaced by an empty string, so the field is never null.
            productDetailsDoc.VendorImageUrl = mediaService.GetContentImage(SiteContext.Current.Site, ContentType.Vendor, vendor.Id, ThumbImagesSize.Medium);
            if (productDetailsDoc.VendorImageUrl == null)
            {
                productDetailsDoc.VendorImageUrl = string.Empty;
            }

            string supplierPageUrl = string.Empty;
            bool isEnabled = GetActionsEnabledStatus(product.Id);
            if (isEnabled)
            {
                supplierPageUrl = GetActionUrl(product.Id, vendor.Id, antibodySearchConfig.AntibodySearchCategoryId, SiteContext.Current.Site.Id, antibodySearchConfig.SupplierPageAction);
                // Same null-to-empty rule as in GetSearchResults.
                supplierPageUrl = string.IsNullOrEmpty(supplierPageUrl) ? string.Empty : supplierPageUrl;
            }
            productDetailsDoc.SupplierUrl = supplierPageUrl;
            SpecificationInformationCollection specInfoCol = productService.GetSpecificationInformation(ContentType.Product, product.Id);

            foreach (SpecificationInformation specInfo in specInfoCol)
            {
                // The configured ForcedSpecs list is parsed into integer ids for the membership
                // test below.
                var forcedSpecList = StringHelper.GetIntegerListFromCommaSeparatedList(antibodySearchConfig.ForcedSpecs);
                // A spec with a type and a value is kept when its type id is listed in ForcedSpecs,
                // whatever its enabled, visible or display flags; otherwise the type and value must
                // both be enabled, the type visible, and bit 4 of DisplayOptions set. With
                // DisplayOptions 5 the bit test passes, with 3 it fails.
                if (specInfo.SpecificationType != null && specInfo.Specification != null && (forcedSpecList.Contains(specInfo.SpecificationType.Id) || (specInfo.SpecificationType.Enabled && specInfo.SpecificationType.IsVisible &&
                    specInfo.Specification.Enabled && (specInfo.Specification.DisplayOptions & 4) == 4)))
                {
                    productDetailsDoc.Specifications.Add(new NameValueDoc { Name = specInfo.SpecificationType.SpecType, Value = specInfo.Specification.SpecificationValue });
                }
            }

            decimal price;
            // GetProductPrice returns null when there is no manufacturer vendor, price display is
            // off, or there are no price entries. TryParse then fails and Price is not assigned. A
            // price of 0 is formatted as "", which also fails to parse.
            if (decimal.TryParse(GetProductPrice(product.Id, isoCode), NumberStyles.Number, CultureInfo.InvariantCulture, out price))
            {
                productDetailsDoc.Price = price;
            }

            var categoryId = AntibodySearchConfiguration.Settings.AntibodySearchCategoryId;
            var searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
            var searchAspectCol = searchCategoryService.GetSearchAspectsByCategoryId(categoryId);
            // The category's search aspect names are joined into one comma-separated string.
            productDetailsDoc.ProductCategorySearchAspect = StringHelper.GetCommaSeparatedString(searchAspectCol, x => x.AspectName);

            // The service takes a list of product ids as a string and returns options keyed by
            // product id; here the list holds only this product. When the product has no entry,
            // the three dictionaries below are not assigned.
            Dictionary<int, SearchOptionCollection> searchOptions = productService.GetSearchOptionsByProductIdList(product.Id.ToString(CultureInfo.InvariantCulture));
            if (searchOptions.ContainsKey(product.Id))
            {
                productDetailsDoc.SearchGroups = new Dictionary<int, string>();
                productDetailsDoc.SearchOptions = new Dictionary<int, string>();
                productDetailsDoc.SearchGroupSearchOptions = new Dictionary<int, List<int>>();
                // Groups and options are deduplicated by id, and each group's name is fetched
                // once, on its first appearance. For example, options (id 5, group 2), (id 7,
                // group 2) and (id 5, group 2) give groups {2}, options {5, 7} and the mapping 2 →
                // [5, 7].
                foreach (SearchOption so in searchOptions[product.Id])
                {
                    if (!productDetailsDoc.SearchGroups.ContainsKey(so.SearchGroupId))
                    {
                        productDetailsDoc.SearchGroups.Add(so.SearchGroupId, searchCategoryService.GetSearchGroup(so.SearchGroupId).Name);
                        productDetailsDoc.SearchGroupSearchOptions.Add(so.SearchGroupId, new List<int>());
                    }
                    if (!productDetailsDoc.SearchOptions.ContainsKey(so.Id))
                    {
                        productDetailsDoc.SearchOptions.Add(so.Id, so.Name);
                        productDetailsDoc.SearchGroupSearchOptions[so.SearchGroupId].Add(so.Id);
                    }
                }
            }
            return productDetailsDoc;
        }

        /// <summary>
        /// Returns one detail document per product, in input order. Every product makes its own
        /// full set of service calls, and unlike GetSearchResults no header is set.
        /// </summary>
        public static SearchResultResponse GetProductDetailsList(ProductCollection products, AntibodySearchConfiguration antibodySearchConfig, string isoCode)
        {
            SearchResultResponse sr = new SearchResultResponse();

            // Get Product Details for each product and add them in search result
            foreach (Product product in products)
            {
                ProductDetailDoc productDetailsDoc = GetProductDetails(product, antibodySearchConfig, isoCode);
                sr.Body.Add(productDetailsDoc);
            }
            return sr;
        }

        /// <summary>
        /// Returns the manufacturer vendor's first price as a string, or null when no price may be
        /// shown. The location used comes from the country matching isoCode.
        /// </summary>
        private static string GetProductPrice(int productId, string isoCode)
        {
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            LocationService locationService = ServiceFactory.CreateService<LocationService>();
            Country country = locationService.GetCountryByIsoCode(isoCode);
            GeoLocation currentGeoLocation = new GeoLocation(country.Flag1, country.Flag2, country.Flag3, country.Flag4, 0);
            //Get product Information
            ProductVendorsInformationCollection productVendorInformationCol = productService.GetProductVendorsInformation(productId.ToString(CultureInfo.InvariantCulture), currentGeoLocation);
            // Only the first entry of the result is read, and within it the first vendor marked as
            // manufacturer; the price and display parameters below come from that vendor. Without
            // such a vendor there is no price.
            ProductVendorInformation productVendorInformation = (from productVendorInfo in productVendorInformationCol.FirstOrDefault()?.VendorInformation ?? new ProductVendorInformationCollection()
                                                                 where productVendorInfo.ProductVendor.IsManufacturer
                                                                 select productVendorInfo).FirstOrDefault();
            if (productVendorInformation == null)
            {
                return null;
            }
            // Price visibility is looked up through ParameterManager, scoped to the current site,
            // the product and the chosen vendor.
            ParameterManager parameterManager = new ParameterManager(SiteContext.Current.Site.Id, productId.ToString(CultureInfo.InvariantCulture), productVendorInformation.Vendor.Id.ToString(CultureInfo.InvariantCulture));
            DisplayStatus showPrice = parameterManager.GetHierarchicalProductDisplayStatusParameter(productId, productVendorInformation.Vendor.Id, ParameterType.ShowPrice);
            // A price is returned only when ShowPrice resolves to Display and the vendor has at
            // least one price entry. Only the first entry is used.
            if (showPrice == DisplayStatus.Display && productVendorInformation.PriceInformations.Count > 0)
            {
                // With "#.##" and the invariant culture the price uses '.' as the decimal sign,
                // has no grouping and shows at most two decimals: 12.5 gives "12.5" and 0 gives
                // "".
                return productVendorInformation.PriceInformations[0].Price.Price.ToString("#.##", CultureInfo.InvariantCulture);
            }
            return null;
        }
    }
}
