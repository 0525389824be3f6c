using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Collections.ParameterCollections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Dao.Implementations;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Data.Entities.Parameters;
using MelraDex.Core.Helpers;

namespace MelraDex.Core.Services
{
    public class ProductService : IProductService
    {
        private readonly ProductDao _productDao = new ProductDao();
        private readonly VendorDao _vendorDao = new VendorDao();
        private readonly SpecificationDao _specificationDao = new SpecificationDao();
        private readonly SearchCategoryDao _searchCategoryDao = new SearchCategoryDao();
        private readonly ReviewDao _reviewDao = new ReviewDao();

        /// <summary>Id 0 when there is no such product.</summary>
        public Product GetProduct(int productId)
        {
            return _productDao.GetProduct(productId) ?? new Product();
        }

        /// <summary>Products of the comma separated ids that exist, in any state.</summary>
        public ProductCollection GetProducts(string productIds)
        {
            return _productDao.GetProducts(Ids(productIds));
        }

        /// <summary>Product of the site (numeric site code) with that catalog number; Id 0 when none.</summary>
        public Product GetProductByCatalogNumber(string catalogNumber, int siteCode)
        {
            return _productDao.GetProductByCatalogNumber(catalogNumber, siteCode.ToString(CultureInfo.InvariantCulture)) ?? new Product();
        }

        /// <summary>Product of that vendor with that catalog number; Id 0 when none.</summary>
        public Product GetProductByVendorIdCatalogNumber(int vendorId, string catalogNumber)
        {
            return _productDao.GetProductByVendorIdCatalogNumber(vendorId, catalogNumber) ?? new Product();
        }

        /// <summary>Id 0 when there is no such vendor.</summary>
        public Vendor GetVendor(int vendorId)
        {
            return _vendorDao.GetVendor(vendorId) ?? new Vendor();
        }

        public VendorCollection GetVendorsByIds(string vendorIds)
        {
            return _vendorDao.GetVendors(Ids(vendorIds));
        }

        /// <summary>The product's manufacturer vendor.</summary>
        public Vendor GetManufacturer(int productId)
        {
            return _vendorDao.GetManufacturer(productId) ?? new Vendor();
        }

        /// <summary>Names of the category's enabled products starting with the prefix, at most maxResults, by name.</summary>
        public IEnumerable<string> GetProductsByCategoryIdLikeProductName(int categoryId, string prefix, int maxResults)
        {
            return _productDao.GetProductNamesLike(categoryId, null, prefix, maxResults);
        }

        public IEnumerable<string> GetProductsByCategoryIdVendorIdsLikeProductName(int categoryId, string vendorIds, string prefix, int maxResults)
        {
            return _productDao.GetProductNamesLike(categoryId, Ids(vendorIds), prefix, maxResults);
        }

        /// <summary>Search options of each product, keyed by product id.</summary>
        public Dictionary<int, SearchOptionCollection> GetSearchOptionsByProductIdList(string productIds)
        {
            return _searchCategoryDao.GetSearchOptionsByProductIds(Ids(productIds));
        }

        /// <summary>The content's specification of that type; null when none.</summary>
        public Specification GetSpecification(ContentType contentType, int contentId, int specificationTypeId)
        {
            return _specificationDao.GetSpecification(contentType, contentId, specificationTypeId);
        }

        /// <summary>Specifications of the products, only of the given types when specificationTypeIds is not empty.</summary>
        public SpecificationCollection GetSpecifications(string productIds, string specificationTypeIds)
        {
            return _specificationDao.GetProductSpecifications(Ids(productIds), Ids(specificationTypeIds));
        }

        public SpecificationType GetSpecificationType(int specificationTypeId)
        {
            return _specificationDao.GetSpecificationType(specificationTypeId);
        }

        public SpecificationTypeCollection GetSpecificationTypeByCategoryId(int categoryId)
        {
            return _specificationDao.GetSpecificationTypesByCategoryId(categoryId);
        }

        /// <summary>Each specification of the content with its type (and no category settings).</summary>
        public SpecificationInformationCollection GetSpecificationInformation(ContentType contentType, int contentId)
        {
            return _specificationDao.GetSpecificationInformation(contentType, contentId);
        }

        /// <summary>The categories' specification types with their category settings (Specification null).</summary>
        public SpecificationInformationCollection GetSpecificationInformation(int[] categoryIds)
        {
            return _specificationDao.GetCategorySpecificationInformation(categoryIds);
        }

        /// <summary>Each product's vendors, with the prices shown at that location.</summary>
        public ProductVendorsInformationCollection GetProductVendorsInformation(string productIds, GeoLocation location)
        {
            var result = new ProductVendorsInformationCollection();
            foreach (var information in _vendorDao.GetProductVendorInformation(Ids(productIds), location))
            {
                var product = result.FirstOrDefault(p => p.ProductId == information.ProductVendor.ProductId);
                if (product == null)
                {
                    product = new ProductVendorsInformation { ProductId = information.ProductVendor.ProductId };
                    result.Add(product);
                }
                product.VendorInformation.Add(information);
            }
            return result;
        }

        public ProductVendorInformationCollection GetProductVendorInformationByProductId(int productId)
        {
            var result = new ProductVendorInformationCollection();
            result.AddRange(_vendorDao.GetProductVendorInformation(new[] { productId }, null));
            return result;
        }

        public ProductParameterCollection GetProductParameters(string productIds)
        {
            return _productDao.GetProductParameters(Ids(productIds));
        }

        public VendorParameterCollection GetVendorParameters(string vendorIds)
        {
            return _vendorDao.GetVendorParameters(Ids(vendorIds));
        }

        /// <summary>True when the product's AllProductsActionsDisabled parameter is Enable.</summary>
        public bool IsAllActionsDisableProduct(int productId)
        {
            return IsEnabled(_productDao.GetProductParameters(new[] { productId }).FirstOrDefault(p => p.ParameterType == ParameterType.AllProductsActionsDisabled));
        }

        /// <summary>True when the vendor's AllActionsDisabled parameter is Enable.</summary>
        public bool IsAllActionsDisable(int vendorId)
        {
            return IsEnabled(_vendorDao.GetVendorParameters(new[] { vendorId }).FirstOrDefault(p => p.ParameterType == ParameterType.AllActionsDisabled));
        }

        /// <summary>Products of the category not among relevantProductIds, paged; TotalCount set.</summary>
        /// <remarks>pageNumber and pageSize are read as the first and last row (1-based), as ElasticsearchDataManager computes them.</remarks>
        public ProductCollection GetMissingProductsForCategory(int categoryId, int? vendorId, int pageNumber, int pageSize, string sortBy, GeoLocation location, string filterVendorIds, int sortBySpecificationTypeId, string relevantProductIds, string sortOrder)
        {
            return _productDao.GetMissingProducts(categoryId, vendorId, pageNumber, pageSize, Ids(filterVendorIds), sortBySpecificationTypeId, Ids(relevantProductIds), sortOrder);
        }

        public int GetMissingProductCountForCategory(int categoryId, GeoLocation location, string filterVendorIds, string relevantProductIds)
        {
            return _productDao.GetMissingProductCount(categoryId, Ids(filterVendorIds), Ids(relevantProductIds));
        }

        /// <summary>The product's reviews, newest first, from offset, at most limit (all when 0); TotalCount = all the product's reviews.</summary>
        public ReviewCollection GetProductReviews(int productId, int limit, int offset)
        {
            return _reviewDao.GetProductReviews(productId, limit, offset);
        }

        /// <summary>The site's enabled products having specifications modified since then, by id, paged (limit 0 = all); TotalCount set.</summary>
        public ProductCollection GetProductsWithChangedSpecifications(int siteId, DateTime since, int limit, int offset)
        {
            return _productDao.GetProductsWithChangedSpecifications(siteId, since, limit, offset);
        }

        /// <summary>Specifications of the products modified since then, with their types.</summary>
        public SpecificationInformationCollection GetChangedSpecificationInformation(string productIds, DateTime since)
        {
            return _specificationDao.GetChangedProductSpecificationInformation(Ids(productIds), since);
        }

        /// <summary>Stores the citations of each product (keyed by product id) in one transaction.</summary>
        public void SaveCitations(Dictionary<int, CitationCollection> citations)
        {
            _reviewDao.SaveCitations(citations);
        }

        private static int[] Ids(string commaSeparatedIds)
        {
            return StringHelper.GetIntegerListFromCommaSeparatedList(commaSeparatedIds).ToArray();
        }

        private static bool IsEnabled(BaseParameter parameter)
        {
            return parameter != null && Enum.TryParse(parameter.ParameterValue, out DisplayStatus status) && status == DisplayStatus.Enable;
        }
    }
}
