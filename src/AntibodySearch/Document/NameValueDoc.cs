/*
 * Holds one name and value pair, written by Json.NET under the short keys "n" and "v".
 */
using Newtonsoft.Json;

namespace MelraDex.Web.RESTApi.AntibodySearch.Document
{
    public class NameValueDoc
    {
        [JsonProperty(PropertyName = "n")]
        public string Name { get; set; }
        [JsonProperty(PropertyName = "v")]
        public string Value { get; set; }
    }
}
