/*
 * Carries one review in the review endpoint's JSON answer, filled from the review entity by
 * ProductReviewDataManager; the JsonProperty names, not the C# names, set what clients read.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelraDex.Web.RESTApi.Document
{
    /// <summary>
    /// One review of a product; the date is a unix time stamp.
    /// </summary>
    public class ProductReviewDoc
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "pid")]
        public int ProductId { get; set; }

        [JsonProperty(PropertyName = "author")]
        public string Author { get; set; }

        [JsonProperty(PropertyName = "rating")]
        public int Rating { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        /// <summary>
        /// Newtonsoft writes whole seconds since 1970 after converting to UTC, so fractions of a
        /// second are lost.
        /// </summary>
        [JsonProperty(PropertyName = "date"), JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime CreatedDate { get; set; }
    }
}
