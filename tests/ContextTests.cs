/*
 * Checks handling that applies to any route: a CORS preflight, choosing the site by the Host
 * header, and the Accept-Language header. Two tests use a fixed localhost:8080 URL instead of the
 * configured base.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace MelraDex.Web.RESTApi.Tests
{
    public class ContextTests
    {
        [Fact]
        public void PreflightRequestGetsEmptyOk()
        {
            var request = new HttpRequestMessage(HttpMethod.Options, "http://localhost:8080/api/anything/1");
            // The Origin header on an OPTIONS request makes it a CORS preflight, which must get
            // 200 with an empty body.
            request.Headers.Add("Origin", "http://client.example");
            var response = new HttpClient().SendAsync(request).Result;

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(string.Empty, response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void SiteIsFoundByHostWithApiPrefixFallback()
        {
            // The same request gets 403 under an unknown host and 200 under api.localhost.
            Assert.Equal(HttpStatusCode.Forbidden, Api.Send(HttpMethod.Get, "/api/suggest?prefix=anti", "other.example:8080").StatusCode);
            Assert.Equal(HttpStatusCode.OK, Api.Send(HttpMethod.Get, "/api/suggest?prefix=anti", "api.localhost:8080").StatusCode);
        }

        [Theory]
        [InlineData("de-DE")]
        [InlineData("xx")]
        public void AcceptLanguageSetsLocationOrFallsBackToUs(string language)
        {
            // A known culture and the unknown "xx" must both still give 200.
            var request = new HttpRequestMessage(HttpMethod.Get, "http://localhost:8080/api/product/101");
            request.Headers.Add("Accept-Language", language);

            Assert.Equal(HttpStatusCode.OK, new HttpClient().SendAsync(request).Result.StatusCode);
        }
    }
}
