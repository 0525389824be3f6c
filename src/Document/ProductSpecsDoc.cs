using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelraDex.Web.RESTApi.Document
{
    /// <summary>
    /// A product with its specifications changed since the time stamp asked for.
    /// </summary>
    public class ProductSpecsDoc
    {
        [JsonProperty(PropertyName = "pid")]
        public int ProductId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "catno")]
        public string CatalogNumber { get; set; }

        [JsonProperty(PropertyName = "specs")]
        public IList<SpecDoc> Specifications { get; } = new List<SpecDoc>();
    }

    /// <summary>
    /// A specification: type name, value and when it last changed, as a unix time stamp.
    /// </summary>
    public class SpecDoc
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "n")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "v")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "t"), JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime ModifiedDate { get; set; }
    }
}
