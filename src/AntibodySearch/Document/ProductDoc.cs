/*
 * Describes one product result for JSON output, mapping each property to a short key such as "pid"
 * or "catno", with specifications nested as name and value pairs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelraDex.Web.RESTApi.AntibodySearch.Document
{
    public class ProductDoc
    {
        [JsonProperty(PropertyName = "pid")]
        public int ContentId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string ContentName { get; set; }

        [JsonProperty(PropertyName = "vid")]
        public int VendorId { get; set; }

        [JsonProperty(PropertyName = "vendor")]
        public string VendorName { get; set; }
        /// <summary>
        /// Created once and exposed without a setter, so the list is never null and the JSON always
        /// carries a specs array, empty when nothing was added; callers fill it through the getter.
        /// </summary>
        private readonly IList<NameValueDoc> specifications = new List<NameValueDoc>();

        [JsonProperty(PropertyName = "specs")]
        public IList<NameValueDoc> Specifications
        {
            get { return specifications; }
        }
        
        [JsonProperty(PropertyName = "surl")]
        public string SupplierUrl { get; set; }

        [JsonProperty(PropertyName = "featured")]
        public bool RelevancyFeatured { get; set; }

        [JsonProperty(PropertyName = "catno")]
        public string CatalogNumber { get; set; }
    }
}
