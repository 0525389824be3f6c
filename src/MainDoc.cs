using System.Collections.Generic;
using MelraDex.Web.RESTApi.AntibodySearch.Document;
using Newtonsoft.Json;

namespace MelraDex.Web.RESTApi
{
    /// <summary>
    /// The envelope of every answer: the body, header values such as counts, and the vendor list of a vendor-compressed search.
    /// </summary>
    public class MainDoc
    {
        [JsonProperty(PropertyName = "body")]
        public object Body { get; set; }

        [JsonProperty(PropertyName = "header")]
        public Dictionary<string, string> Header { get; set; }

        [JsonProperty(PropertyName = "vendors")]
        public List<VendorDoc> Vendors { get; set; }
    }
}
