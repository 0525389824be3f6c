/*
 * Checks the specs endpoint. GET lists products whose specifications changed after a Unix time
 * stamp, paged by limit and offset, with a total in the header. POST stores citations sent as a
 * JSON object keyed by product id and answers 201 with status true. Bad query values give 400; a
 * body that can't be read or saved gives 500 with status false and an error text. The citation
 * test adds rows without removing them, so it compares counts before and after.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using MelraDex.Core.Data;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelraDex.Web.RESTApi.Tests
{
    /// <summary>
    /// The seed's specifications changed on 2024-01-01, 2025-06-01 and 2026-01-01.
    /// </summary>
    public class SpecsTests
    {
        /// <summary>
        /// Unix time in seconds, passed as the timeStamp query value.
        /// </summary>
        private const long December2025 = 1764547200;

        [Fact]
        public void SpecsChangedSinceTheTimeStampAreListed()
        {
            var answer = Api.Get("/api/specs?timeStamp=" + December2025 + "&limit=10&offset=0");

            // Three products changed after this time stamp, listed in id order; product 108 lists
            // specs 1083 and 1084.
            Assert.Equal("3", (string)answer["header"]["total"]);
            Assert.Equal(new[] { 105, 106, 108 }, answer["body"].Select(p => (int)p["pid"]));
            Assert.Equal(new[] { 1083, 1084 }, answer["body"][2]["specs"].Select(s => (int)s["id"]));
            // An earlier time stamp takes in more changes, 7 products.
            Assert.Equal("7", (string)Api.Get("/api/specs?timeStamp=1735689600&limit=10&offset=0")["header"]["total"]);
        }

        [Fact]
        public void LimitAndOffsetPageThroughTheProducts()
        {
            var answer = Api.Get("/api/specs?timeStamp=0&limit=2&offset=2");

            // Time stamp 0 takes in all 9 products; offset 2 skips two products and limit 2
            // returns 103 and 104.
            Assert.Equal("9", (string)answer["header"]["total"]);
            Assert.Equal(new[] { 103, 104 }, answer["body"].Select(p => (int)p["pid"]));
        }

        /// <summary>
        /// A missing time stamp and a non-numeric one get the same message; every case must still
        /// give 400.
        /// </summary>
        [Theory]
        [InlineData("limit=1&offset=0", "Invalid time stamp")]
        [InlineData("timeStamp=x&limit=1&offset=0", "Invalid time stamp")]
        [InlineData("timeStamp=0&limit=x&offset=0", "Invalid limit")]
        [InlineData("timeStamp=0&limit=1", "Invalid offset")]
        public void MissingOrInvalidParametersAreBadRequests(string query, string message)
        {
            var response = Api.Send(HttpMethod.Get, "/api/specs?" + query);

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains(message, response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void PostedCitationsAreStored()
        {
            // PublicationDate is in Unix seconds, and Journal may be left out, as in both entries
            // for product 110.
            var body = "{\"107\":[{\"Title\":\"Actin in motility\",\"Journal\":\"Cell Biol\",\"PublicationDate\":1700000000}],"
                + "\"110\":[{\"Title\":\"Histone marks\",\"PublicationDate\":1600000000},{\"Title\":\"ChIP atlas\",\"PublicationDate\":1650000000}]}";
            // The count is read before posting because earlier runs may already have added rows.
            var before = (long)Database.ExecuteScalar("SELECT count(*) FROM citation WHERE product_id = 110");
            var response = Api.Send(HttpMethod.Post, "/api/specs", body: body);

            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            Assert.Equal("true", (string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["status"]);
            Assert.Equal(before + 2, Database.ExecuteScalar("SELECT count(*) FROM citation WHERE product_id = 110"));
            // The posted seconds value must be stored as a date, checked here by reading back the
            // newest citation of product 107 as YYYY-MM-DD.
            Assert.Equal("2023-11-14", Database.ExecuteScalar("SELECT to_char(publication_date, 'YYYY-MM-DD') FROM citation WHERE product_id = 107 ORDER BY id DESC LIMIT 1"));
        }

        /// <summary>
        /// A key that is not a number and a product id that does not exist both give 500, not 400.
        /// </summary>
        [Theory]
        [InlineData("{\"abc\":[]}")]
        [InlineData("{\"999\":[{\"Title\":\"No such product\"}]}")]
        public void UnreadableOrUnsavableCitationsGiveServerError(string body)
        {
            var response = Api.Send(HttpMethod.Post, "/api/specs", body: body);
            var answer = JObject.Parse(response.Content.ReadAsStringAsync().Result);

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("false", (string)answer["status"]);
            Assert.False(string.IsNullOrEmpty((string)answer["error"]));
        }
    }
}
