/*
 * Describes a named search group and the options inside it, serialized with short keys and the
 * options nested as SearchOptionDoc entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelraDex.Web.RESTApi.AntibodySearch.Document
{
    [JsonObject]
    public class SearchGroupDoc
    {
        [JsonProperty(PropertyName = "gi")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "gn")]
        public string Name { get; set; }

        /// <summary>
        /// Get-only and never null; options are added to this list in place.
        /// </summary>
        private readonly IList<SearchOptionDoc> searchOptions = new List<SearchOptionDoc>();
        [JsonProperty(PropertyName = "sos")]
        public IList<SearchOptionDoc> SearchOptions
        {
            get { return searchOptions; }
        }
    }
}
