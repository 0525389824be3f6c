/*
 * Serves as the abstract base for search-result data sources behind a product matrix. Subclasses
 * supply the products, filter parameters, counts and article flag, and this class supplies shared
 * lookups. It builds the category's displayable specification types and their display lengths on
 * first use and keeps them for the life of the instance, and it caches parent vendors by id. The
 * helper methods pass the current site context's location to the lead, URL and article services.
 * GetProductModelCollection joins raw products with their vendor information, specifications and,
 * when settings allow, article counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Services;

namespace MelraDex.Web.RESTApi.AntibodySearch.SearchResult
{
    public abstract class DataManager
    {
        #region Fields

        /// <summary>
        /// Only the constructor that takes settings assigns this, and every member that reads
        /// Settings.Category dereferences it.
        /// </summary>
        private MatrixSettings _settings;
        /// <summary>
        /// Maps a parent vendor id to the fetched vendor, so each parent is requested from the
        /// product service at most once per instance.
        /// </summary>
        private Dictionary<int, Vendor> _parentVendors = new Dictionary<int, Vendor>();
        private SpecificationTypeCollection _displaySpecificationTypes;
        /// <summary>
        /// Maps a specification type id to its display length and is filled in the same pass as
        /// _displaySpecificationTypes.
        /// </summary>
        private Dictionary<int, int> _specificationTypeDisplayLengths = new Dictionary<int, int>();
        private UrlService _urlService = ServiceFactory.CreateService<UrlService>();
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DataManager class.
        /// </summary>
        protected DataManager()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DataManager class.
        /// </summary>
        protected DataManager(MatrixSettings matrixSettings)
        {
            _settings = matrixSettings;
        }

        #endregion

        #region Properties
        protected ProductService ProductService
        {
            get { return _productService; }
        }

        public MatrixSettings Settings
        {
            get { return _settings; }
        }
        #endregion

        /// <summary>
        /// Returns a collection of Products.
        /// </summary>
        /// <returns></returns>
        public abstract ProductModelCollection GetProducts();

        /// <summary>
        /// Returns all the Filter Parameters to be used in the Parameter Multi-select controls.
        /// </summary>
        /// <returns></returns>
        public abstract ParameterManager GetParameterManager();

        /// <summary>
        /// Returns the number of products available.
        /// </summary>
        public abstract int TotalProductCount { get; }

        /// <summary>
        /// Returns the number of products matching search criteria.
        /// </summary>
        public abstract int SearchedProductCount { get; }

        /// <summary>
        /// Returns the number of products for the current page.
        /// </summary>
        public abstract int PageProductCount { get; }

        /// <summary>
        /// Returns whether any related articles exist.
        /// </summary>
        public abstract bool RelatedArticlesExist { get; }

        /// <summary>
        /// Returns the vendor itself when it has no parent id; otherwise returns the cached or
        /// newly fetched parent. For example, the first vendor whose parent id is 7 triggers
        /// GetVendor(7), and later vendors with parent 7 reuse that stored result, even a null one.
        /// </summary>
        public virtual Vendor GetParentVendor(Vendor vendor)
        {
            Vendor parentVendor = vendor;

            if (vendor.ParentVendorId.HasValue)
            {
                if (_parentVendors.ContainsKey(vendor.ParentVendorId.Value))
                {
                    parentVendor = _parentVendors[vendor.ParentVendorId.Value];
                }
                else
                {
                    parentVendor = _productService.GetVendor(vendor.ParentVendorId.Value);
                    // Add is safe here because ContainsKey just returned false for this key.
                    _parentVendors.Add(vendor.ParentVendorId.Value, parentVendor);
                }
            }

            return parentVendor;
        }

        public virtual SpecificationTypeCollection DisplaySpecificationTypes
        {
            get
            {
                // Builds the list on first access, so callers never see the null backing field.
                PopulateDisplaySpecificationTypeList();
                return _displaySpecificationTypes;
            }
        }
        /// <summary>
        /// The null check on _displaySpecificationTypes makes this run once; both that list and the
        /// display-length map are filled together, so every accessor calls this first.
        /// </summary>
        private void PopulateDisplaySpecificationTypeList()
        {
            if (_displaySpecificationTypes == null)
            {
                _displaySpecificationTypes = new SpecificationTypeCollection();

                // Fetches specification information for the settings' category only.
                SpecificationInformationCollection specInfoList = _productService.GetSpecificationInformation(new int[] { Settings.Category.Id });
                foreach (SpecificationInformation specInfo in specInfoList)
                {
                    if (specInfo.SpecificationType != null)
                    {
                        // Only add the Specification Type if it is visible and shown in the matrix.
						if (specInfo.SpecificationType.IsVisible)
						{
							// A type is kept only if it is visible globally and flagged for the
							// matrix in this category.
							if(specInfo.CategorySpecificationType.ShowInMatrix)
							{
								_displaySpecificationTypes.Add(specInfo.SpecificationType);
								// Dictionary.Add throws if the service returns the same
								// specification type id twice.
								_specificationTypeDisplayLengths.Add(specInfo.SpecificationType.Id, specInfo.CategorySpecificationType.SpecDisplayLength);
							}
						}
                    }
                }
            }
        }

        public virtual Dictionary<int, int> SpecificationTypeDisplayLength
        {
            get
            {
                PopulateDisplaySpecificationTypeList();
                return _specificationTypeDisplayLengths;
            }
        }

        /// <summary>
        /// Joins the display type ids with commas. For example, ids 3, 8 and 12 give "3,8,12", and
        /// an empty list gives an empty string.
        /// </summary>
        public virtual string GetDisplaySpecificationTypeIds()
        {
            PopulateDisplaySpecificationTypeList();

            StringBuilder sbSpecTypeIds = new StringBuilder();

            foreach (SpecificationType specificationType in _displaySpecificationTypes)
            {
                sbSpecTypeIds.Append(specificationType.Id);
                sbSpecTypeIds.Append(",");
            }
            if (sbSpecTypeIds.Length > 0)
            {
                // Drops the comma appended after the last id.
                sbSpecTypeIds.Remove(sbSpecTypeIds.Length - 1, 1);
            }
            return sbSpecTypeIds.ToString();
        }

        public virtual ActionInformationCollection GetActionInformationList(int productId, int manufacturerId)
        {
            // Keys the lead lookup by product, the settings' category, manufacturer and current
            // site.
            Dictionary<ContentType, int> contentIds = new Dictionary<ContentType, int>();
            contentIds.Add(ContentType.Product, productId);
            contentIds.Add(ContentType.Category, this.Settings.Category.Id);
            contentIds.Add(ContentType.Manufacturer, manufacturerId);
			contentIds.Add(ContentType.Site, SiteContext.Current.Site.Id);

			return _leadService.GetActionInformationCollection(contentIds, SiteContext.Current.Location);
        }

        public virtual string GetProductWebsiteUrl(int productId, int manufacturerId)
        {
            return _urlService.GetProductWebsiteUrl(productId, manufacturerId, SiteContext.Current.Location);
        }

        /// <summary>
        /// Passes both strings to the article service unchanged.
        /// </summary>
        public virtual ProductArticleInformationCollection GetProductArticleInformationList(string productIds, string filterArticleTypeIds)
        {
            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
            return articleService.GetProductArticleCountForArticleTypes(productIds, filterArticleTypeIds, SiteContext.Current.Location);
        }

        /// <summary>
        /// Builds one model per product, in the products' order, with each lookup matched by
        /// product id through a linear scan. isAdditional is copied onto every model.
        /// </summary>
        protected ProductModelCollection GetProductModelCollection(ProductCollection products, ProductVendorsInformationCollection productVendorsInformationList, SpecificationCollection specifications, ProductArticleInformationCollection productArticleInformationList, bool isAdditional)
        {
            var productModelCollection = new ProductModelCollection();

            foreach (Product product in products)
            {
                ProductModel productModel = new ProductModel();
                productModel.Product = product;
                productModel.IsAdditionalProduct = isAdditional;

                // Product Vendor Information
                ProductVendorsInformation productVendorsInfo = productVendorsInformationList
                                                                            .FirstOrDefault(p => p.ProductId == product.Id);
                // A product with no matching vendor entry gets no vendor information added.
                if (productVendorsInfo != null)
                {
                    productModel.ProductVendorInformationList.AddRange(productVendorsInfo.VendorInformation);
                }

                // Specifications
                productModel.SpecificationList.AddRange(specifications
                    .Where(s => s.ContentType == ContentType.Product && s.ContentId == product.Id));

                // Related Articles
                if (this.Settings.ShowRelatedArticles)
                {
                    // When related articles are turned off, the article list argument is not read.
                    productModel.ProductArticleInformationList.AddRange(productArticleInformationList
                        .Where(a => a.ProductId == product.Id));
                }

                productModelCollection.Add(productModel);
            }

            return productModelCollection;
        }
    }
}
