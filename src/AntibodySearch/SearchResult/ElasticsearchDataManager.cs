using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelraDex.Core.Configuration;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Data.Entities.Parameters;
using MelraDex.Core.Helpers;
using MelraDex.Core.Services;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Dao.Implementations;
using MelraDex.Core.Data.Dao;
using MelraDex.Elastic.Core.QueryBuilders.Document;
using MelraDex.Elastic.Core.QueryBuilders;
using MelraDex.Core;
using MelraDex.Web.RESTApi.AntibodySearch.Document;

namespace MelraDex.Web.RESTApi.AntibodySearch.SearchResult
{
    public class ElasticsearchDataManager : DataManager
    {
        ElasticsearchService _elasticSearchService = ServiceFactory.CreateService<ElasticsearchService>();
        SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
        ProductModelCollection _productModels;
        ParameterManager _parameterManager;
        string _vendorIds;
        string _productIds = string.Empty;
        string _relevantProductIds = string.Empty;
        int _totalProductCount;
        int _searchedProductCount;
        bool _relatedArticlesExist = false;
        ProductService _productService = ServiceFactory.CreateService<ProductService>();
        CountryDao countryDao = new CountryDao();
        const string AscendingKey = "ASC";
        const string DefaultCountryIsoCode = "US";
        const int UniqueVendorSize = 100000;
        List<int> _pagedVendors = null;
        List<VendorDoc> _vendors = new List<VendorDoc>();

        /// <summary>
        /// Initializes a new instance of the ElasticsearchDataManager class
        /// </summary>
        /// <param name="matrixSettings">Matrix settings</param>
        public ElasticsearchDataManager(MatrixSettings matrixSettings) : base(matrixSettings)
        {

        }
        /// <summary>
        /// Gets the total number of products that are available
        /// </summary>
        public override int TotalProductCount
        {
            get
            {
                return _totalProductCount;
            }
        }
        /// <summary>
        /// Gets the number of products searched
        /// </summary>
        public override int SearchedProductCount
        {
            get
            {
                return _searchedProductCount;
            }
        }
        /// <summary>
        /// Gets the number of products per page
        /// </summary>
        public override int PageProductCount
        {
            get
            {
                // Throws until GetProducts has populated the models.
                return _productModels.Count;
            }
        }
        /// <summary>
        /// Gets the Vendors
        /// </summary>
        public List<VendorDoc> Vendors
        {
            get { return _vendors; }
        }
        /// <summary>
        /// Gets a value that whether related articles exist
        /// </summary>
        public override bool RelatedArticlesExist
        {
            get
            {
                return _relatedArticlesExist;
            }
        }
        /// <summary>
        /// Gets products
        /// </summary>
        /// <returns>Products</returns>
        public override ProductModelCollection GetProducts()
        {
            // Products are built once on first request; later calls return the same collection.
            if (_productModels == null)
            {
                _productModels = new ProductModelCollection();
                PopulateProducts();
            }

            return _productModels;
        }
        /// <summary>
        /// Gets parameter manager
        /// </summary>
        /// <returns>Parameter manager</returns>
        public override ParameterManager GetParameterManager()
        {
            if (_parameterManager == null)
            {
                //! Since there is only one level of elastic query - we are not to use the version which include search filter values
                _parameterManager = new ParameterManager(SiteContext.Current.Site.Id, Settings.Category.Id, _productIds, _vendorIds);
            }

            return _parameterManager;
        }
        /// <summary>
        /// Populate Product information
        /// </summary>
        /// <param name="productModel">Product model object</param>
        /// <param name="productDocument">Product fields document</param>
        /// <returns>Product id</returns>
        private static int PopulateProduct(ProductModel productModel, CategoryProductFieldsDocument productDocument)
        {
            productModel.Product = new Product();
            productModel.Product.CatalogNumber = productDocument.Catalog;
            productModel.Product.Id = productDocument.ContentId;
            productModel.Product.Name = productDocument.Name;
            productModel.Product.Rank = productDocument.Rank;
            productModel.Product.SearchRank = productDocument.SearchRank;
            productModel.Product.HasImage = productDocument.HasImage;

            //Return the document contentId to populate the list of productIds
            return productModel.Product.Id;
        }
        /// <summary>
        /// Populates articles
        /// </summary>
        /// <param name="productModel">Product model object</param>
        /// <param name="articleDocument">articleDocument</param>
        /// <param name="productId">product Id</param>
        private static void PopulateArticles(ProductModel productModel, ProductArticleDocument articleDocument, int productId)
        {
            ProductArticleInformation productArticleInformation = new ProductArticleInformation();
            productArticleInformation.ProductId = productId;
            productArticleInformation.ArticleCount = articleDocument.Count;
            productArticleInformation.ArticleTypeId = articleDocument.Id;
            productArticleInformation.ArticleTypeName = articleDocument.Name;

            productModel.ProductArticleInformationList.Add(productArticleInformation);
        }
        /// <summary>
        /// Populates vendor
        /// </summary>
        /// <param name="productVendorInformation">Represents product vendor information</param>
        /// <param name="vendorDocument">Product vendor document</param>
        /// <param name="siteId">Site id</param>
        private static void PopulateVendor(ProductVendorInformation productVendorInformation, ProductVendorDocument vendorDocument, int siteId)
        {
            productVendorInformation.ProductVendor = new ProductVendor();
            productVendorInformation.ProductVendor.IsManufacturer = vendorDocument.Manufacturer;
            // A vendor is treated as exactly one of manufacturer or seller.
            productVendorInformation.ProductVendor.IsSeller = !vendorDocument.Manufacturer;
            productVendorInformation.ProductVendor.VendorId = vendorDocument.ContentId;
            productVendorInformation.ProductVendor.LeadEnabled = vendorDocument.LeadEnabled;
            productVendorInformation.ProductVendor.ShowGetQuote = vendorDocument.ShowGetQuote;
            // Only enabled entities are built here, so both Enabled flags are fixed to true.
            productVendorInformation.ProductVendor.Enabled = true;

            productVendorInformation.Vendor = new Vendor();
            productVendorInformation.Vendor.KeyWords = vendorDocument.Keywords;
            productVendorInformation.Vendor.Name = vendorDocument.Name;
            productVendorInformation.Vendor.SiteId = siteId;
            productVendorInformation.Vendor.Enabled = true;
            productVendorInformation.Vendor.Id = vendorDocument.ContentId;
        }
        /// <summary>
        /// Populate vendor information
        /// </summary>
        /// <param name="productModel">Product model object</param>
        /// <param name="vendorDocument">Vendor document</param>
        /// <param name="siteId">Site id</param>
        /// <param name="vendorIdList">List of vendor ids</param>
        private static void PopulateVendorInformation(ProductModel productModel, ProductVendorDocument vendorDocument, int siteId, List<int> vendorIdList)
        {
            ProductVendorInformation productVendorInformation = new ProductVendorInformation();
            PopulateVendor(productVendorInformation, vendorDocument, siteId);

            // Keeps vendorIdList free of duplicates, while the vendor information is still added
            // to every product that carries it.
            if (!vendorIdList.Contains(vendorDocument.ContentId))
            {
                vendorIdList.Add(vendorDocument.ContentId);
            }

            productModel.ProductVendorInformationList.Add(productVendorInformation);
        }
        /// <summary>
        /// Populates specifications
        /// </summary>
        /// <param name="productModel">Product model object</param>
        /// <param name="specificationDocument">Specification document</param>
        /// <param name="productId">Product Id</param>
        private static void PopulateSpecification(ProductModel productModel, SpecificationDocument specificationDocument, int productId)
        {
            Core.Data.Entities.Specification specification = new Core.Data.Entities.Specification();
            specification.ContentId = productId;
            specification.ContentType = ContentType.Product;
            // A missing Enabled value in the document counts as enabled.
            specification.Enabled = specificationDocument.Enabled ?? true;
            specification.DisplayOptions = specificationDocument.DisplayOptions;
            specification.Id = specificationDocument.SpecificationId;
            specification.SpecificationTypeId = specificationDocument.SpecTypeId;
            specification.SpecificationValue = specificationDocument.Value;

            productModel.SpecificationList.Add(specification);
        }
        /// <summary>
        /// Generates product models from search response
        /// </summary>
        private void PopulateProducts()
        {
            _productModels = new ProductModelCollection();
            List<int> vendorIdList = new List<int>();//list of vendor ids
            List<int> productIdList = new List<int>();//list of product ids
            int pageProductCount;

            List<CategoryProductHitDocument> featuredSearchHits = new List<CategoryProductHitDocument>();

            //If vendor compression is enabled - we will need to cap the number of total hits to being from just numberOfRecords * numberOfRecords in a page as we will do a second pass to grab specific results.
            //Otherwise there will be numberOfRecords in a page.
            if (Settings.VendorCompressionEnabled)
            {
                pageProductCount = Settings.NumberOfRecordsPerPage * Settings.NumberOfRecordsPerPage;
            }
            else
            {
                pageProductCount = Settings.NumberOfRecordsPerPage;
            }

            CategoryProductHitsDocument hitDocument = GetSearchResults();

            //If we are configured to be featuring items, we need to prepopulate feature items if it is on the first page and sort by relevance.

            //Populate featured Products, if MaxScore has value that mean there is search result.
            if (hitDocument.MaxScore != null && Settings.StartIndex == 1 && Settings.SortBy == "Relevancy")
            {
                // Under vendor compression this relies on _pagedVendors, which GetSearchResults
                // sets above.
                featuredSearchHits = GetFeaturedSearchResults(hitDocument.MaxScore.Value);
            }

            //If we are filtering by vendors, we need to remove the vendors from the list and repopulate afterwards.
            if (Settings.VendorCompressionEnabled && Settings.FeaturedVendors != null && Settings.FeaturedVendors.Count > 0)
            {
                //Put all the hits with featured vendors first and then populate the rest of the products.
                GenerateProductModel(hitDocument.Hits.Where(x => x.Fields.Vendors.Exists(vendor => Settings.FeaturedVendors.Contains(vendor.ContentId))).ToList(), productIdList, vendorIdList, pageProductCount);

                //Then populate the rest of the products now that the other featured vendors have been added.
                GenerateProductModel(hitDocument.Hits, productIdList, vendorIdList, pageProductCount);
            }
            else if (Settings.VendorCompressionEnabled)
            {
                //Populate object
                GenerateProductModel(hitDocument.Hits, productIdList, vendorIdList, pageProductCount);
            }
            else
            {
                //Populate object
                //Featured product hits are found first in order to populate the object correctly and not overpopulate the list.
                GenerateProductModel(featuredSearchHits, productIdList, vendorIdList, pageProductCount);

                //Then populate the regular products.
                GenerateProductModel(hitDocument.Hits, productIdList, vendorIdList, pageProductCount);
            }

            //Set declared globals.
            _productIds = StringHelper.GetCommaSeparatedString(productIdList);
            _totalProductCount = hitDocument.Total;
            _searchedProductCount = hitDocument.Total;
            _vendorIds = StringHelper.GetCommaSeparatedString(vendorIdList);

            //This method mainly populates the vendors information and completes the other vendors for a certain product so we can see other vendor names on the search product display.
            PopulateMissingProducts();

            // The manager was already built during GetSearchResults, before any product or vendor
            // id was collected. Reload its product and vendor parameters with the final id lists,
            // including those merged in by PopulateMissingProducts.
            if (_parameterManager != null)
            {
                _parameterManager.LoadProductVendorParameters(_productIds, _vendorIds);
            }
        }

        /// <summary>
        /// Generate product model from provided CategoryProductHitDocuments
        /// </summary>
        /// <param name="documentsList">List of CategoryProductHitDocuments to generate product model from</param>
        /// <param name="productIdList">List to populate product IDs of products added to model</param>
        /// <param name="vendorIdList">List to populate vendor IDs of vendors added to model</param>
        /// <param name="productCountToDisplay">Count of products to display of products added to model</param>
        private void GenerateProductModel(List<CategoryProductHitDocument> documentsList, List<int> productIdList, List<int> vendorIdList, int productCountToDisplay)
        {
            // A product already in productIdList is skipped, and products beyond
            // productCountToDisplay are ignored. The order of documentsList therefore decides
            // which products are kept.
            foreach (CategoryProductHitDocument productDocument in documentsList)
            {
                //Check for duplicate products and whether the page product limit has been reached.
                if (!productIdList.Contains(productDocument.Fields.ContentId) && productIdList.Count < productCountToDisplay)
                {
                    productIdList.Add(productDocument.Fields.ContentId);

                    //Populate the ProductModel object.
                    AddProductToModel(productDocument, vendorIdList, true);
                }
            }
        }
        /// <summary>
        /// Adds product document to the ProductModel object
        /// </summary>
        /// <param name="productResultDocument">Product that needs to be added to the model</param>
        /// <param name="vendorIdList">List to populate vendor IDs of vendors added to model</param>
        /// <param name="isFeaturedProduct">Is featured product</param>
        private void AddProductToModel(CategoryProductHitDocument productResultDocument, List<int> vendorIdList, bool isFeaturedProduct)
        {
            ProductModel productModel = new ProductModel();
            // The product id is taken from the document's ContentId and reused for its articles
            // and specifications.
            int productId = PopulateProduct(productModel, productResultDocument.Fields);

            productModel.IsAdditionalProduct = false;

            //RelatedArticlesExist needs to be set based on the featured product (i.e. what will be shown out of the box), not any additional product we may search for
            if (!_relatedArticlesExist && productResultDocument.Fields.Articles.Where(x => x.Count > 0).Count() > 0)
            {
                _relatedArticlesExist = isFeaturedProduct;
            }

            if (isFeaturedProduct)
            {
                productModel.IsFeaturedProduct = isFeaturedProduct;
            }

            foreach (ProductArticleDocument articleDocument in productResultDocument.Fields.Articles)
            {
                PopulateArticles(productModel, articleDocument, productId);
            }

            // Either specification dictionary may be null in the document. Disabled specs are
            // added before enabled ones.
            if (productResultDocument.Fields.Specifications.SearchDisabledSpecs != null)
            {
                foreach (SpecificationDocument spec in productResultDocument.Fields.Specifications.SearchDisabledSpecs.Values)
                {
                    PopulateSpecification(productModel, spec, productId);
                }
            }

            if (productResultDocument.Fields.Specifications.SearchEnabledSpecs != null)
            {
                foreach (SpecificationDocument spec in productResultDocument.Fields.Specifications.SearchEnabledSpecs.Values)
                {
                    PopulateSpecification(productModel, spec, productId);
                }
            }

            foreach (ProductVendorDocument vendorDocument in productResultDocument.Fields.Vendors)
            {
                PopulateVendorInformation(productModel, vendorDocument, SiteContext.Current.Site.Id, vendorIdList);
            }

            _productModels.Add(productModel);
        }

        /// <summary>
        /// Gets search results from elasticsearch tool
        /// </summary>      
        private CategoryProductHitsDocument GetSearchResults()
        {
            CategoryProductResultDocument categoryProductResultDocument = new CategoryProductResultDocument();
            CategoryProductHitsDocument categoryProductHitsDocument = new CategoryProductHitsDocument();
            categoryProductHitsDocument.Hits = new List<CategoryProductHitDocument>();

            CategorySearchAspectContentCollection aspectContents = new CategorySearchAspectContentCollection();
            SearchOptionCollection searchOptions = new SearchOptionCollection();

            if (Settings.Category.IsSearchCategory)
            {
                searchOptions = GetSearchOptions(Settings.SearchOptionIds);
                aspectContents = _searchCategoryService.GetSearchAspectContentsBySearchAspectId(Settings.SearchAspectId);
            }

            SpecificationType sortSpecType = null;

            bool sortBySearchEnabledSpec = false;
            string sortBy = "Specification";
            // This call also creates _parameterManager through GetParameterManager. The multiplier
            // helpers used in the initializer below read _parameterManager directly, so this line
            // must run before them.
            bool includeTotalProductData = DisplayMissingProducts();

            if (Settings.SortBySpecificationTypeId > 0)
            {
                // Sorting by a specification type uses that type's SearchEnabled flag to choose
                // the sort field. It also turns off total product data, so the missing-product
                // data is not requested from the index.
                sortSpecType = _productService.GetSpecificationType(Settings.SortBySpecificationTypeId);
                sortBySearchEnabledSpec = sortSpecType.SearchEnabled;
                includeTotalProductData = false;
            }
            else
            {
                sortBy = Settings.SortBy;
            }

            CategorySearchInformation categorySearchInformation = new CategorySearchInformation
            {
                Index = SiteContext.Current.Site.Code,
                SearchText = Settings.SearchText,
                From = Settings.StartIndex - 1,
                Size = Settings.NumberOfRecordsPerPage,
                CompletenessMultiplier = GetCompletenessMultiplier(),
                BusinessValueMultiplier = GetBusinessValueMultiplier(),
                SortBy = sortBy,
                SortOrder = (string.IsNullOrEmpty(Settings.SortOrderBy) ? AscendingKey : Settings.SortOrderBy).ToUpperInvariant()
            };
            // The country filter is always the one for DefaultCountryIsoCode unless localization
            // filtering is disabled.
            if (!Settings.DisableLocalizationFilter)
                categorySearchInformation.Country = countryDao.GetCountryByIsoCode(DefaultCountryIsoCode);
            categorySearchInformation.Category = Settings.Category;
            categorySearchInformation.SortSpecTypeId = Settings.SortBySpecificationTypeId;
            categorySearchInformation.SortBySearchEnabledSpec = sortBySearchEnabledSpec;
            categorySearchInformation.IncludeTotalProductData = includeTotalProductData;
            categorySearchInformation.FilterVendorIds = Settings.FilterVendorIds;
            categorySearchInformation.EnableShowInMatrixFilter = false;
            categorySearchInformation.AspectContents.AddRange(aspectContents);
            categorySearchInformation.SearchOptions.AddRange(searchOptions);

            //Vendor compressed search.
            if (Settings.VendorCompressionEnabled)
            {
                //Finalize the list of vendors to search. We search 100k vendors first to get all the vendors with active hits.
                _pagedVendors = new List<int>();
                // UniqueVendorSize only sets how many vendor buckets to request, so every vendor
                // with matching products can be paged locally.
                categoryProductResultDocument = _elasticSearchService.SearchCompressedVendors(categorySearchInformation, UniqueVendorSize);
                var allVendorResults = categoryProductResultDocument.Aggregations.Vendors.Buckets;

                //Get the vendor names
                string vendorIds = StringHelper.GetCommaSeparatedString(allVendorResults, x => x.Term);
                VendorCollection vendorList = _productService.GetVendorsByIds(vendorIds);

                //Convert all the vendors to a list of ids so we can extract the paged results.
                List<int> allVendors = new List<int>();
                int totalHits = 0;
                // Bucket order is kept in allVendors and _vendors, so it defines vendor paging
                // order. The bucket counts are summed into the total.
                foreach (AggregationBucketDocument vendor in allVendorResults)
                {
                    allVendors.Add(vendor.Term);
                    totalHits += vendor.Count;

                    //Populate the VendorDoc object
                    VendorDoc vendorDoc = new VendorDoc();
                    vendorDoc.Id = vendor.Term;
                    // Null when the vendor id from the aggregation is not found in vendorList.
                    vendorDoc.Name = vendorList.Where(x => x.Id == vendor.Term).Select(x => x.Name).FirstOrDefault();
                    vendorDoc.VendorProductCount = vendor.Count;
                    _vendors.Add(vendorDoc);
                }

                //With featured vendors we cannot rely on From and Size alone, we need to calculate based on paging and featured vendor count.
                if (Settings.FeaturedVendors != null && Settings.FeaturedVendors.Count > 0)
                {
                    if (Settings.StartIndex == 1)
                    {
                        _pagedVendors.AddRange(Settings.FeaturedVendors);
                        _pagedVendors.AddRange(allVendors.Where(x => !Settings.FeaturedVendors.Contains(x)).Skip(categorySearchInformation.From).Take(categorySearchInformation.Size - Settings.FeaturedVendors.Count).ToList());
                    }
                    else
                    {
                        // Later pages page only the non-featured vendors, skipping From less the
                        // featured vendors shown on page 1, and taking a full Size.
                        _pagedVendors.AddRange(allVendors.Where(x => !Settings.FeaturedVendors.Contains(x)).Skip(categorySearchInformation.From - Settings.FeaturedVendors.Count).Take(categorySearchInformation.Size).ToList());
                    }
                }
                else
                {
                    // Without featured vendors, vendors are paged in the order the aggregation
                    // buckets return them.
                    _pagedVendors.AddRange(allVendors.Skip(categorySearchInformation.From).Take(categorySearchInformation.Size).ToList());
                }

                //Only continue if there is an array of vendorIds filtered out
                if (_pagedVendors.Count > 0)
                {
                    //We need to use the paged vendors to retrieve products which correspond to the specified page.
                    categorySearchInformation.From = 0;
                    categoryProductResultDocument = _elasticSearchService.SearchVendorCompressedProducts(categorySearchInformation, _pagedVendors);
                    categoryProductHitsDocument = categoryProductResultDocument.Hits;
                    // Total becomes the sum of product counts over all vendor buckets, not the
                    // number of hits returned for this page.
                    categoryProductHitsDocument.Total = totalHits;
                    categoryProductHitsDocument.MaxScore = categoryProductResultDocument.Hits.MaxScore;
                }
            }
            else
            {
                categoryProductResultDocument = _elasticSearchService.SearchFilteredCategoryProducts(categorySearchInformation);
                categoryProductHitsDocument = categoryProductResultDocument.Hits;
            }

            // The ids of relevant products are kept so the missing-product queries can use them.
            if (categoryProductResultDocument.Aggregations != null && categoryProductResultDocument.Aggregations.Hit != null)
            {
                _relevantProductIds = StringHelper.GetCommaSeparatedString(categoryProductResultDocument.Aggregations.Hit.Terms, x => x.Term);
            }

            return categoryProductHitsDocument;
        }
        /// <summary>
        /// Gets featured search results from elasticsearch tool
        /// </summary>
        /// <param name="searchRelevanceScore">Featured search relevance score to be applied</param>
        private List<CategoryProductHitDocument> GetFeaturedSearchResults(double searchRelevanceScore)
        {
            List<CategoryProductHitDocument> hits;

            CategorySearchAspectContentCollection aspectContents = new CategorySearchAspectContentCollection();
            SearchOptionCollection searchOptions = new SearchOptionCollection();

            if (Settings.Category.IsSearchCategory)
            {
                searchOptions = GetSearchOptions(Settings.SearchOptionIds);
                aspectContents = _searchCategoryService.GetSearchAspectContentsBySearchAspectId(Settings.SearchAspectId);
            }

            double relevanceScore = FeaturedRelevanceScoreLimit(searchRelevanceScore);
            int featuredProductCount = FeaturedItemCount();

            CategorySearchFeaturedProductInformation categorySearchInformation = new CategorySearchFeaturedProductInformation
            {
                Index = SiteContext.Current.Site.Code,
                SearchText = Settings.SearchText,
                Size = featuredProductCount,
                CompletenessMultiplier = GetCompletenessMultiplier(),
                BusinessValueMultiplier = GetBusinessValueMultiplier(),
                MinScore = relevanceScore
            };
            if (!Settings.DisableLocalizationFilter)
                categorySearchInformation.Country = countryDao.GetCountryByIsoCode(DefaultCountryIsoCode);
            categorySearchInformation.Category = Settings.Category;
            categorySearchInformation.AspectContents.AddRange(aspectContents);
            categorySearchInformation.SearchOptions.AddRange(searchOptions);
            categorySearchInformation.FilterVendorIds = Settings.FilterVendorIds;
            categorySearchInformation.EnableShowInMatrixFilter = false;

            //Vendor compressed search.
            if (Settings.VendorCompressionEnabled)
            {
                //We search this specific page's vendors in order to obtain the products.
                hits = _elasticSearchService.SearchVendorCompressedFeaturedProducts(categorySearchInformation, _pagedVendors).Hits.Hits;
            }
            else
            {
                hits = _elasticSearchService.SearchFeaturedProducts(categorySearchInformation).Hits.Hits;
            }

            return hits;
        }
        /// <summary>
        /// Gets search options from searchOptionIds
        /// </summary>
        /// <param name="searchOptionIds">Comma separated search option ids</param>
        private SearchOptionCollection GetSearchOptions(string searchOptionIds)
        {
            // Ids that are not integers or do not match a search option are skipped, so an empty
            // or null input gives an empty collection.
            SearchOptionCollection searchOptions = new SearchOptionCollection();

            if (!string.IsNullOrEmpty(searchOptionIds))
            {
                foreach (string val in searchOptionIds.Split(','))
                {
                    int searchOptionId = 0;
                    if (int.TryParse(val, out searchOptionId))
                    {
                        SearchOption searchOption = _searchCategoryService.GetSearchOption(searchOptionId);
                        if (searchOption != null)
                        {
                            searchOptions.Add(searchOption);
                        }
                    }
                }
            }

            return searchOptions;
        }
        /// <summary>
        /// Populates products that has no specifications but they are assigned under the category
        /// </summary>
        private void PopulateMissingProducts()
        {
            // Only for non-search categories, and only when the category allows products without
            // specifications.
            if (DisplayMissingProducts() && !Settings.Category.IsSearchCategory)
            {
                int pageNumber = 0;
                int pageProductCount = 0;
                bool isFirstPage = true;
                string sortBy = Settings.SortBy;
                // Relevance has no meaning for products without specifications, so no sort field
                // is passed.
                if (sortBy == "Relevancy")
                {
                    sortBy = null;
                }

                // Missing products only appear after all indexed products. Example with 10 per
                // page, 18 indexed products and EndIndex 25: 7 missing products are requested from
                // page 1.
                if (Settings.EndIndex > _totalProductCount)
                {
                    pageNumber = 1;
                    pageProductCount = Settings.EndIndex - _totalProductCount;

                    // Example with EndIndex 40 and 18 indexed products: pageProductCount is 22,
                    // which is more than 10, so pageNumber becomes 22 - 10 + 1 = 13 and the page
                    // is not treated as the first.
                    if (pageProductCount > Settings.NumberOfRecordsPerPage)
                    {
                        pageNumber = pageProductCount - Settings.NumberOfRecordsPerPage + 1;
                        isFirstPage = false;
                    }
                }

                if (pageProductCount > 0)
                {
                    ProductCollection missingProductList = ProductService.GetMissingProductsForCategory(Settings.Category.Id, Settings.VendorId, pageNumber, pageProductCount, sortBy, SiteContext.Current.Location, Settings.FilterVendorIds, Settings.SortBySpecificationTypeId, _relevantProductIds, Settings.SortOrderBy);

                    if (missingProductList.Count > 0)
                    {
                        PopulateProductModelCollection(missingProductList, isFirstPage);
                    }

                    // Requires TotalCount to have a value; Value throws otherwise.
                    _totalProductCount += missingProductList.TotalCount.Value;
                }
                else
                {
                    _totalProductCount += ProductService.GetMissingProductCountForCategory(Settings.Category.Id, SiteContext.Current.Location, Settings.FilterVendorIds, _relevantProductIds);
                }
            }
        }
        /// <summary>
        /// Populates ProductModel collection
        /// </summary>
        /// <param name="missingProducts">Represents product collection</param>
        /// <param name="isFirstPage">Indicates whether it is the first page of search results</param>
        private void PopulateProductModelCollection(ProductCollection missingProducts, bool isFirstPage)
        {
            //Product Id list
            string productIdList = StringHelper.GetCommaSeparatedString(missingProducts, x => x.Id);
            // The missing products' ids are appended to those already on the page so parameter
            // loading covers both.
            _productIds = MergeContentIds(_productIds, productIdList);

            //Product Vendor Information List
            ProductVendorsInformationCollection productVendorInformationList = ProductService.GetProductVendorsInformation(productIdList, SiteContext.Current.Location);
            string vendorIds = GetVendorIdString(productVendorInformationList);
            _vendorIds = MergeContentIds(_vendorIds, vendorIds);

            //Product Article Information List
            ProductArticleInformationCollection productArticleInformationList = null;
            if (Settings.ShowRelatedArticles)
            {
                productArticleInformationList = GetProductArticleInformationList(productIdList, Settings.FilterRelatedArticlesByArticleTypeIds);
            }

            //Specification List
            SpecificationCollection specificationList = ProductService.GetSpecifications(productIdList, GetDisplaySpecificationTypeIds());

            _productModels.AddRange(GetProductModelCollection(missingProducts, productVendorInformationList, specificationList, productArticleInformationList, isFirstPage));
        }

        /// <summary>
        /// Collects each vendor id once across all products, keeping the order in which ids are
        /// first seen.
        /// </summary>
        private static string GetVendorIdString(ProductVendorsInformationCollection productVendorsInformationList)
        {
            List<int> vendorIds = new List<int>();

            foreach (ProductVendorsInformation productVendorsInformation in productVendorsInformationList)
            {
                foreach (ProductVendorInformation productVendorInformation in productVendorsInformation.VendorInformation)
                {
                    if (!vendorIds.Contains(productVendorInformation.Vendor.Id))
                    {
                        vendorIds.Add(productVendorInformation.Vendor.Id);
                    }
                }
            }

            return vendorIds.GetCommaSeparatedString(x => x);
        }
        /// <summary>
        /// Appends each id from contentIds that is not already in baseContentIds. Example: "1,2"
        /// merged with "2,3" gives "1,2,3". Base ids are compared untrimmed while the new ids are
        /// trimmed; empty ids are skipped.
        /// </summary>
        private static string MergeContentIds(string baseContentIds, string contentIds)
        {
            string mergedContentIds = baseContentIds;
            var contentIdList = contentIds.Split(',');
            var baseIdList = baseContentIds.Split(',');

            foreach (var id in contentIdList)
            {
                if (id.Trim().Length > 0 && !baseIdList.Contains(id.Trim()))
                {
                    mergedContentIds += (string.IsNullOrEmpty(mergedContentIds) ? string.Empty : ",") + id;
                }
            }

            return mergedContentIds;
        }
        /// <summary>
        /// Calculates Relevancy Score Limit That Should be Applied.
        /// </summary>
        private double FeaturedRelevanceScoreLimit(double searchRelevanceScore)
        {
            double relevancePercentage = 0;
            double scoreLimit = 0;

            // Reads _parameterManager directly, so GetParameterManager must already have run.
            BaseParameter featuredSearchRelevancePercentageParameter = _parameterManager.GetCategoryParameter(ParameterType.FeaturedSearchRelevancePercentage);
            if (featuredSearchRelevancePercentageParameter != null && !string.IsNullOrEmpty(featuredSearchRelevancePercentageParameter.ParameterValue))
            {
                if (double.TryParse(featuredSearchRelevancePercentageParameter.ParameterValue, out relevancePercentage))
                {
                    scoreLimit = searchRelevanceScore * (relevancePercentage / 100);
                }
            }

            return scoreLimit;
        }
        /// <summary>
        /// Calculates number of items a user is willing to feature.
        /// </summary>
        private int FeaturedItemCount()
        {
            int featuredItemCount = 0;

            BaseParameter firstFeaturedItemsCount = _parameterManager.GetCategoryParameter(ParameterType.FeaturedSearchItemsCount);
            if (firstFeaturedItemsCount != null && !string.IsNullOrEmpty(firstFeaturedItemsCount.ParameterValue))
            {
                featuredItemCount = int.Parse(firstFeaturedItemsCount.ParameterValue, CultureInfo.CurrentCulture);
            }
            else
            {
                string siteFeaturedItemsCount = _parameterManager.GetSiteParameter(ParameterType.SiteFeaturedSearchItemsCount);
                if (!string.IsNullOrEmpty(siteFeaturedItemsCount))
                {
                    featuredItemCount = int.Parse(siteFeaturedItemsCount, CultureInfo.CurrentCulture);
                }
            }

            return featuredItemCount;
        }

        /// <summary>
        /// The parameter is a percentage: 150 gives 1.5. With no category or site value the default
        /// of 100 gives 1.0. A non-integer value makes int.Parse throw.
        /// </summary>
        private double GetCompletenessMultiplier()
        {
            int completenessMultiplier = 100;

            BaseParameter completenessMultiplierParameter = _parameterManager.GetCategoryParameter(ParameterType.CompletenessMultiplier);
            if (completenessMultiplierParameter != null && !string.IsNullOrEmpty(completenessMultiplierParameter.ParameterValue))
            {
                completenessMultiplier = int.Parse(completenessMultiplierParameter.ParameterValue, CultureInfo.CurrentCulture);
            }
            else
            {
                string siteCompletenessMultiplier = _parameterManager.GetSiteParameter(ParameterType.CompletenessMultiplier);
                if (!string.IsNullOrEmpty(siteCompletenessMultiplier))
                {
                    completenessMultiplier = int.Parse(siteCompletenessMultiplier, CultureInfo.CurrentCulture);
                }
            }

            //Return completeness multiplier
            return completenessMultiplier / 100d;
        }

        /// <summary>
        /// Same rules as the completeness multiplier: a percentage, defaulting to 100, which gives
        /// 1.0.
        /// </summary>
        private double GetBusinessValueMultiplier()
        {
            int businessValueMultiplier = 100;

            BaseParameter businessValueMultiplierParameter = _parameterManager.GetCategoryParameter(ParameterType.BusinessValueMultiplier);
            if (businessValueMultiplierParameter != null && !string.IsNullOrEmpty(businessValueMultiplierParameter.ParameterValue))
            {
                businessValueMultiplier = int.Parse(businessValueMultiplierParameter.ParameterValue, CultureInfo.CurrentCulture);
            }
            else
            {
                string siteBusinessValueMultiplier = _parameterManager.GetSiteParameter(ParameterType.BusinessValueMultiplier);
                if (!string.IsNullOrEmpty(siteBusinessValueMultiplier))
                {
                    businessValueMultiplier = int.Parse(siteBusinessValueMultiplier, CultureInfo.CurrentCulture);
                }
            }

            //Return business value multiplier
            return businessValueMultiplier / 100d;
        }

        /// <summary>
        /// Defaults to true when the category has no parameter. A value other than true or false
        /// makes bool.Parse throw.
        /// </summary>
        private bool DisplayMissingProducts()
        {
            bool displayMissingProducts = false;

            BaseParameter displayMissingProductsParameter = GetParameterManager().GetCategoryParameter(ParameterType.DisplayMissingProductsInSearchModels);
            if (displayMissingProductsParameter != null)
            {
                displayMissingProducts = bool.Parse(displayMissingProductsParameter.ParameterValue);
            }
            else
            {
                //Display by default
                displayMissingProducts = true;
            }

            return displayMissingProducts;
        }
    }
}
