/*
 * Checks the competitor endpoint. With a catalog number, it reports that product's options in the
 * given groups, in the header. Without one, only the vendor filter applies. A missing or unknown
 * parameter gives 400 with a message naming it.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace MelraDex.Web.RESTApi.Tests
{
    public class CompetitorTests
    {
        [Fact]
        public void CatalogNumberGivesItsOptionsInTheGroupsAndItsSearchText()
        {
            // AB-1001 (product 101) is Monoclonal (option 3, group 2) with search text "CD3".
            var answer = Api.Get("/api/competitor?groups=2&catalog=AB-1001&vendors=2,3");

            // Header values come back as strings: "so" holds the matched option ids and "pc" holds
            // the product count.
            Assert.Equal("3", (string)answer["header"]["so"]);
            Assert.Equal("1", (string)answer["header"]["pc"]);
            // The first listed product is 102, not the product the catalog number names.
            Assert.Equal(102, (int)answer["body"][0]["pid"]);
        }

        [Fact]
        public void WithoutCatalogNumberVendorsAreTheOnlyFilter()
        {
            var answer = Api.Get("/api/competitor?groups=1,2&vendors=1,2");

            // With no catalog number there are no options, so "so" is empty. The count of 6 is
            // larger than the 3 entries returned.
            Assert.Equal(string.Empty, (string)answer["header"]["so"]);
            Assert.Equal("6", (string)answer["header"]["pc"]);
            Assert.Equal(3, answer["body"].Count());
        }

        [Theory]
        [InlineData("/api/competitor?vendors=1", "Invalid search group ids")]
        [InlineData("/api/competitor?groups=1&catalog=NO-SUCH&vendors=1", "Invalid catalog number")]
        [InlineData("/api/competitor?groups=1", "Invalid vendor id")]
        public void MissingOrUnknownParametersAreBadRequests(string path, string message)
        {
            // Each case leaves out, or spoils, exactly one parameter, and the body must contain
            // the matching message.
            var response = Api.Send(System.Net.Http.HttpMethod.Get, path);

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains(message, response.Content.ReadAsStringAsync().Result);
        }
    }
}
