/*
 * Checks the product reviews endpoint. Reviews are found by product id, or by vendor id plus
 * catalog number. They are paged with limit and offset, newest first, and the header carries a
 * total.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace MelraDex.Web.RESTApi.Tests
{
    public class ProductReviewsTests
    {
        [Fact]
        public void ReviewsArePagedNewestFirstWithTheirTotal()
        {
            var page = Api.Get("/api/productreviews?pid=101&limit=2&offset=1");
            var rest = Api.Get("/api/productreviews?pid=101&offset=1");

            // The total of 4 counts every review whatever the paging. Offset 1 skips review 4,
            // limit 2 then gives 3 and 2, and with no limit the rest (3, 2, 1) come back.
            Assert.Equal("4", (string)page["header"]["total"]);
            Assert.Equal(new[] { 3, 2 }, page["body"].Select(r => (int)r["id"]));
            Assert.Equal(new[] { 3, 2, 1 }, rest["body"].Select(r => (int)r["id"]));
        }

        [Fact]
        public void VendorAndCatalogNumberFindTheProductsReviews()
        {
            var answer = Api.Get("/api/productreviews?vid=2&catalog=RT-2002");

            Assert.Equal("3", (string)answer["header"]["total"]);
            // All three reviews belong to product 105, which the vendor and catalog pair names.
            Assert.All(answer["body"], r => Assert.Equal(105, (int)r["pid"]));
        }

        /// <summary>
        /// A known vendor with a catalog number it does not carry gives 404 naming the number; a
        /// vendor without a catalog number gives 400 instead.
        /// </summary>
        [Theory]
        [InlineData("/api/productreviews?pid=999", HttpStatusCode.NotFound, "Product not found.")]
        [InlineData("/api/productreviews?vid=99&catalog=AB-1001", HttpStatusCode.NotFound, "Vendor not found.")]
        [InlineData("/api/productreviews?vid=1&catalog=RT-2002", HttpStatusCode.NotFound, "RT-2002")]
        [InlineData("/api/productreviews?vid=1", HttpStatusCode.BadRequest, "Invalid parameters")]
        public void UnknownProductVendorOrCatalogNumberAreNotFound(string path, HttpStatusCode status, string message)
        {
            var response = Api.Send(HttpMethod.Get, path);

            Assert.Equal(status, response.StatusCode);
            Assert.Contains(message, response.Content.ReadAsStringAsync().Result);
        }
    }
}
