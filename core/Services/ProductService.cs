using System;
using System.Collections.Generic;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Collections.ParameterCollections;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Core.Services
{
    public class ProductService : IProductService
    {
        /// <summary>Id 0 when there is no such product.</summary>
        public Product GetProduct(int productId) { throw new NotImplementedException(); }
        /// <summary>Products of the comma separated ids that exist, in any state.</summary>
        public ProductCollection GetProducts(string productIds) { throw new NotImplementedException(); }
        /// <summary>Product of the site (numeric site code) with that catalog number; Id 0 when none.</summary>
        public Product GetProductByCatalogNumber(string catalogNumber, int siteCode) { throw new NotImplementedException(); }
        /// <summary>Product of that vendor with that catalog number; Id 0 when none.</summary>
        public Product GetProductByVendorIdCatalogNumber(int vendorId, string catalogNumber) { throw new NotImplementedException(); }
        /// <summary>Id 0 when there is no such vendor.</summary>
        public Vendor GetVendor(int vendorId) { throw new NotImplementedException(); }
        public VendorCollection GetVendorsByIds(string vendorIds) { throw new NotImplementedException(); }
        /// <summary>The product's manufacturer vendor.</summary>
        public Vendor GetManufacturer(int productId) { throw new NotImplementedException(); }
        /// <summary>Names of the category's enabled products starting with the prefix, at most maxResults, by name.</summary>
        public IEnumerable<string> GetProductsByCategoryIdLikeProductName(int categoryId, string prefix, int maxResults) { throw new NotImplementedException(); }
        public IEnumerable<string> GetProductsByCategoryIdVendorIdsLikeProductName(int categoryId, string vendorIds, string prefix, int maxResults) { throw new NotImplementedException(); }
        /// <summary>Search options of each product, keyed by product id.</summary>
        public Dictionary<int, SearchOptionCollection> GetSearchOptionsByProductIdList(string productIds) { throw new NotImplementedException(); }
        /// <summary>The content's specification of that type; null when none.</summary>
        public Specification GetSpecification(ContentType contentType, int contentId, int specificationTypeId) { throw new NotImplementedException(); }
        /// <summary>Specifications of the products, only of the given types when specificationTypeIds is not empty.</summary>
        public SpecificationCollection GetSpecifications(string productIds, string specificationTypeIds) { throw new NotImplementedException(); }
        public SpecificationType GetSpecificationType(int specificationTypeId) { throw new NotImplementedException(); }
        public SpecificationTypeCollection GetSpecificationTypeByCategoryId(int categoryId) { throw new NotImplementedException(); }
        /// <summary>Each specification of the content with its type (and no category settings).</summary>
        public SpecificationInformationCollection GetSpecificationInformation(ContentType contentType, int contentId) { throw new NotImplementedException(); }
        /// <summary>The categories' specification types with their category settings (Specification null).</summary>
        public SpecificationInformationCollection GetSpecificationInformation(int[] categoryIds) { throw new NotImplementedException(); }
        /// <summary>Each product's vendors, with the prices shown at that location.</summary>
        public ProductVendorsInformationCollection GetProductVendorsInformation(string productIds, GeoLocation location) { throw new NotImplementedException(); }
        public ProductVendorInformationCollection GetProductVendorInformationByProductId(int productId) { throw new NotImplementedException(); }
        public ProductParameterCollection GetProductParameters(string productIds) { throw new NotImplementedException(); }
        public VendorParameterCollection GetVendorParameters(string vendorIds) { throw new NotImplementedException(); }
        /// <summary>True when the product's AllProductsActionsDisabled parameter is Enable.</summary>
        public bool IsAllActionsDisableProduct(int productId) { throw new NotImplementedException(); }
        /// <summary>True when the vendor's AllActionsDisabled parameter is Enable.</summary>
        public bool IsAllActionsDisable(int vendorId) { throw new NotImplementedException(); }
        /// <summary>Products of the category not among relevantProductIds, paged; TotalCount set.</summary>
        public ProductCollection GetMissingProductsForCategory(int categoryId, int? vendorId, int pageNumber, int pageSize, string sortBy, GeoLocation location, string filterVendorIds, int sortBySpecificationTypeId, string relevantProductIds, string sortOrder) { throw new NotImplementedException(); }
        public int GetMissingProductCountForCategory(int categoryId, GeoLocation location, string filterVendorIds, string relevantProductIds) { throw new NotImplementedException(); }
        /// <summary>The product's reviews, newest first, from offset, at most limit (all when 0); TotalCount = all the product's reviews.</summary>
        public ReviewCollection GetProductReviews(int productId, int limit, int offset) { throw new NotImplementedException(); }
        /// <summary>The site's enabled products having specifications modified since then, by id, paged (limit 0 = all); TotalCount set.</summary>
        public ProductCollection GetProductsWithChangedSpecifications(int siteId, DateTime since, int limit, int offset) { throw new NotImplementedException(); }
        /// <summary>Specifications of the products modified since then, with their types.</summary>
        public SpecificationInformationCollection GetChangedSpecificationInformation(string productIds, DateTime since) { throw new NotImplementedException(); }
        /// <summary>Stores the citations of each product (keyed by product id) in one transaction.</summary>
        public void SaveCitations(Dictionary<int, CitationCollection> citations) { throw new NotImplementedException(); }
    }
}
