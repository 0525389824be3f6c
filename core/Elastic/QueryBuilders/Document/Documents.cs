/*
 * Newtonsoft.Json shapes for reading a category product search response. Each JsonProperty name
 * maps a property to a response field, from the top-level hits and aggregations down to each
 * product's source with its vendors, articles and specifications. Lists and nested objects
 * initialized in their declarations stay non-null when their field is absent from the JSON.
 * Aggregations, MaxScore, Score and the specification dictionaries are not initialized and can be
 * null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelraDex.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// A search response of the category product index.
    /// </summary>
    public class CategoryProductResultDocument
    {
        /// <summary>
        /// Initialized so that Hits is non-null even on an empty result, which ElasticsearchService
        /// returns when the client gives null.
        /// </summary>
        [JsonProperty("hits")]
        public CategoryProductHitsDocument Hits { get; set; } = new CategoryProductHitsDocument();

        [JsonProperty("aggregations")]
        public CategoryProductAggregationsDocument Aggregations { get; set; }
    }

    public class CategoryProductHitsDocument
    {
        /// <summary>
        /// Mapped to an int, so this expects total to be a bare number in the response.
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        /// <summary>
        /// Null when nothing matched.
        /// </summary>
        [JsonProperty("max_score")]
        public double? MaxScore { get; set; }

        [JsonProperty("hits")]
        public List<CategoryProductHitDocument> Hits { get; set; } = new List<CategoryProductHitDocument>();
    }

    public class CategoryProductHitDocument
    {
        /// <summary>
        /// Nullable because a hit can come back without a score.
        /// </summary>
        [JsonProperty("_score")]
        public double? Score { get; set; }

        /// <summary>
        /// Named Fields, but it is filled from _source, the stored document of the hit.
        /// </summary>
        [JsonProperty("_source")]
        public CategoryProductFieldsDocument Fields { get; set; }
    }

    /// <summary>
    /// A product as it is indexed.
    /// </summary>
    public class CategoryProductFieldsDocument
    {
        [JsonProperty("contentId")]
        public int ContentId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("catalog")]
        public string Catalog { get; set; }

        [JsonProperty("rank")]
        public int Rank { get; set; }

        [JsonProperty("searchRank")]
        public int SearchRank { get; set; }

        [JsonProperty("hasImage")]
        public bool HasImage { get; set; }

        [JsonProperty("vendors")]
        public List<ProductVendorDocument> Vendors { get; set; } = new List<ProductVendorDocument>();

        [JsonProperty("articles")]
        public List<ProductArticleDocument> Articles { get; set; } = new List<ProductArticleDocument>();

        [JsonProperty("specifications")]
        public ProductSpecificationsDocument Specifications { get; set; } = new ProductSpecificationsDocument();
    }

    public class ProductVendorDocument
    {
        [JsonProperty("contentId")]
        public int ContentId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("manufacturer")]
        public bool Manufacturer { get; set; }

        [JsonProperty("leadEnabled")]
        public bool LeadEnabled { get; set; }

        [JsonProperty("showGetQuote")]
        public bool ShowGetQuote { get; set; }

        [JsonProperty("keywords")]
        public string Keywords { get; set; }
    }

    public class ProductArticleDocument
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }
    }

    /// <summary>
    /// Specifications keyed by specification type id, split by whether the type is searched.
    /// </summary>
    public class ProductSpecificationsDocument
    {
        /// <summary>
        /// Keys are the specification type ids as strings, since JSON object keys are always
        /// strings.
        /// </summary>
        [JsonProperty("searchEnabledSpecs")]
        public Dictionary<string, SpecificationDocument> SearchEnabledSpecs { get; set; }

        [JsonProperty("searchDisabledSpecs")]
        public Dictionary<string, SpecificationDocument> SearchDisabledSpecs { get; set; }
    }

    public class SpecificationDocument
    {
        [JsonProperty("specificationId")]
        public int SpecificationId { get; set; }

        [JsonProperty("specTypeId")]
        public int SpecTypeId { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// Nullable, so a missing enabled flag can be told apart from false.
        /// </summary>
        [JsonProperty("enabled")]
        public bool? Enabled { get; set; }

        [JsonProperty("displayOptions")]
        public int DisplayOptions { get; set; }
    }

    public class CategoryProductAggregationsDocument
    {
        [JsonProperty("vendors")]
        public VendorAggregationDocument Vendors { get; set; }

        [JsonProperty("hit")]
        public HitAggregationDocument Hit { get; set; }
    }

    public class VendorAggregationDocument
    {
        [JsonProperty("buckets")]
        public List<AggregationBucketDocument> Buckets { get; set; } = new List<AggregationBucketDocument>();
    }

    public class HitAggregationDocument
    {
        /// <summary>
        /// Named Terms, but it is filled from the buckets array, the same as
        /// VendorAggregationDocument.Buckets.
        /// </summary>
        [JsonProperty("buckets")]
        public List<AggregationBucketDocument> Terms { get; set; } = new List<AggregationBucketDocument>();
    }

    public class AggregationBucketDocument
    {
        /// <summary>
        /// Keys are read as integers. For the vendors aggregation, each key is a vendor id and
        /// doc_count is the number of matching products of that vendor.
        /// </summary>
        [JsonProperty("key")]
        public int Term { get; set; }

        [JsonProperty("doc_count")]
        public int Count { get; set; }
    }
}
