/*
 * Extends the product document with vendor links, a price and search option data, so its JSON
 * carries every ProductDoc key plus the short keys below.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelraDex.Web.RESTApi.AntibodySearch.Document
{
    public class ProductDetailDoc : ProductDoc
    {
        [JsonProperty(PropertyName = "vimg")]
        public string VendorImageUrl { get; set; }

        [JsonProperty(PropertyName = "vurl")]
        public string VendorUrl { get; set; }

        [JsonProperty(PropertyName = "pp")]
        public decimal Price { get; set; }

        /// <summary>
        /// Json.NET writes the integer keys of these dictionaries as JSON property-name strings.
        /// </summary>
        [JsonProperty(PropertyName = "so")]
        public Dictionary<int, string> SearchOptions { get; set; }

        [JsonProperty(PropertyName = "sg")]
        public Dictionary<int, string> SearchGroups { get; set; }

		[JsonProperty(PropertyName = "sgso")]
		public Dictionary<int, List<int>> SearchGroupSearchOptions { get; set; }

		[JsonProperty(PropertyName = "pcsa")]
		public string ProductCategorySearchAspect { get; set; }
    }
}
