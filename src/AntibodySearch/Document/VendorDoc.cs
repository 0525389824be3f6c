/*
 * Carries a vendor's id, name and product count for JSON output, with the count under the key
 * "vpc".
 */
using Newtonsoft.Json;

namespace MelraDex.Web.RESTApi.AntibodySearch.Document
{
    public class VendorDoc
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "vpc")]
        public int VendorProductCount { get; set; }
	}
}
