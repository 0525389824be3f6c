/*
 * Carries a single search option's id and name under the JSON keys "oi" and "on".
 */
using Newtonsoft.Json;
namespace MelraDex.Web.RESTApi.AntibodySearch.Document
{
    [JsonObject]
    public class SearchOptionDoc
    {
        [JsonProperty(PropertyName = "oi")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "on")]
        public string Name { get; set; }
    }
}
