using System.Collections.Generic;
using MelraDex.Core.Configuration;
using MelraDex.Elastic.Core;
using MelraDex.Elastic.Core.QueryBuilders;
using MelraDex.Elastic.Core.QueryBuilders.Document;
using Newtonsoft.Json.Linq;

namespace MelraDex.Core.Services
{
    /// <summary>
    /// Category product searches in the site's search index (index name = site code). The queries are
    /// built by <see cref="CategoryProductQueryBuilder"/> and sent by <see cref="ElasticsearchClient"/>
    /// to the server named by the app setting elasticsearchUrl.
    /// </summary>
    public class ElasticsearchService
    {
        ElasticsearchClient _client;

        ElasticsearchClient Client
        {
            get { return _client ?? (_client = new ElasticsearchClient(CoreSettings.ElasticsearchUrl)); }
        }

        /// <summary>One page of matching products (From, Size, sort), with every matching product id when IncludeTotalProductData.</summary>
        public CategoryProductResultDocument SearchFilteredCategoryProducts(CategorySearchInformation information)
        {
            return Search(information, CategoryProductQueryBuilder.FilteredProducts(information));
        }

        /// <summary>Up to Size featured products (rank 3 or 4) scoring at least MinScore.</summary>
        public CategoryProductResultDocument SearchFeaturedProducts(CategorySearchFeaturedProductInformation information)
        {
            return Search(information, CategoryProductQueryBuilder.FeaturedProducts(information, null));
        }

        /// <summary>No products; the "vendors" aggregation counts matching products per vendor (up to vendorSize vendors).</summary>
        public CategoryProductResultDocument SearchCompressedVendors(CategorySearchInformation information, int vendorSize)
        {
            return Search(information, CategoryProductQueryBuilder.CompressedVendors(information, vendorSize));
        }

        /// <summary>The matching products of those vendors, Size * Size of them from the first.</summary>
        public CategoryProductResultDocument SearchVendorCompressedProducts(CategorySearchInformation information, List<int> vendorIds)
        {
            return Search(information, CategoryProductQueryBuilder.VendorCompressedProducts(information, vendorIds));
        }

        /// <summary>The featured products of those vendors.</summary>
        public CategoryProductResultDocument SearchVendorCompressedFeaturedProducts(CategorySearchFeaturedProductInformation information, List<int> vendorIds)
        {
            return Search(information, CategoryProductQueryBuilder.FeaturedProducts(information, vendorIds ?? new List<int>()));
        }

        CategoryProductResultDocument Search(CategorySearchInformationBase information, JObject query)
        {
            return Client.Search(information.Index, query) ?? new CategoryProductResultDocument();
        }
    }
}
