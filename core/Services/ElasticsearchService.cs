using System;
using System.Collections.Generic;
using MelraDex.Elastic.Core.QueryBuilders;
using MelraDex.Elastic.Core.QueryBuilders.Document;

namespace MelraDex.Core.Services
{
    public class ElasticsearchService
    {
        public CategoryProductResultDocument SearchFilteredCategoryProducts(CategorySearchInformation information) { throw new NotImplementedException(); }
        public CategoryProductResultDocument SearchFeaturedProducts(CategorySearchFeaturedProductInformation information) { throw new NotImplementedException(); }
        public CategoryProductResultDocument SearchCompressedVendors(CategorySearchInformation information, int vendorSize) { throw new NotImplementedException(); }
        public CategoryProductResultDocument SearchVendorCompressedProducts(CategorySearchInformation information, List<int> vendorIds) { throw new NotImplementedException(); }
        public CategoryProductResultDocument SearchVendorCompressedFeaturedProducts(CategorySearchFeaturedProductInformation information, List<int> vendorIds) { throw new NotImplementedException(); }
    }
}
