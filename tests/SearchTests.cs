/*
 * Checks the search endpoint against seed data. It covers the match count in the header, option
 * and vendor filters, featured products on page one, and vendor compression, which groups results
 * by vendor and pages by vendor. Counts and page contents depend on the page sizes and featuring
 * rules in the class comment.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelraDex.Web.RESTApi.Tests
{
    /// <summary>
    /// The page size is 3 and the vendor-compressed page size 2 (Web.config); the antibody category has
    /// 9 enabled products, 3 of each vendor, and features up to 2 of rank 3 or 4 on page 1.
    /// </summary>
    public class SearchTests
    {
        /// <summary>
        /// Returns product ids by default, or vendor ids when key is "vid".
        /// </summary>
        private static int[] Ids(JObject answer, string key = "pid")
        {
            return answer["body"].Select(p => (int)p[key]).ToArray();
        }

        [Fact]
        public void KeywordSearchCountsAllMatches()
        {
            var answer = Api.Get("/api/search?keyword=cd3");

            Assert.Equal("3", (string)answer["header"]["pc"]);
            // Ids are sorted before comparing because the order of results is not pinned here.
            Assert.Equal(new[] { 101, 102, 103 }, Ids(answer).OrderBy(x => x));
            Assert.Equal(new[] { "Host", "Clonality", "Applications" }, answer["body"][0]["specs"].Select(s => (string)s["n"]));
        }

        [Fact]
        public void SearchOptionsAreOrWithinGroupAndAcrossGroups()
        {
            // Mouse or Rabbit (Host), and Polyclonal (Clonality).
            var answer = Api.Get("/api/search?keyword=antibody&options=1,2,4");

            // Only 2 of the host matches are polyclonal, so options in different groups narrow
            // each other.
            Assert.Equal("2", (string)answer["header"]["pc"]);
            Assert.Equal(new[] { 103, 105 }, Ids(answer).OrderBy(x => x));
        }

        [Fact]
        public void VendorFilterAndSearchAspectNarrowTheResults()
        {
            var byVendor = Api.Get("/api/search?keyword=antibody&vendors=3");
            Assert.Equal("3", (string)byVendor["header"]["pc"]);
            // Every result belongs to vendor 3, and the count of 3 is that vendor's products.
            Assert.All(Ids(byVendor, "vid"), v => Assert.Equal(3, v));

            // Search aspect 1 keeps 6 of the 9 products.
            Assert.Equal("6", (string)Api.Get("/api/search?keyword=antibody&searchAspectId=1")["header"]["pc"]);
        }

        [Fact]
        public void FeaturedProductsComeFirstOnPageOneOnly()
        {
            var first = Ids(Api.Get("/api/search?keyword=antibody"));
            var second = Ids(Api.Get("/api/search?keyword=antibody&page=2"));

            // Page one shows 3 distinct products led by the featured 101 and 102. Page two still
            // lists 101 (101, 104, 110), so a product featured on page one also keeps its normal
            // place later.
            Assert.Equal(new[] { 101, 102 }, first.Take(2));
            Assert.Equal(3, first.Distinct().Count());
            Assert.Equal(3, second.Length);
            Assert.Equal(new[] { 101, 104, 110 }, second);
        }

        [Fact]
        public void CompressedVendorsArePagedWithTheirProducts()
        {
            var first = Api.Get("/api/search?keyword=antibody&compressVendors=true");
            var second = Api.Get("/api/search?keyword=antibody&compressVendors=true&page=2");

            // Each of the 3 vendors reports 3 products ("vpc"), and 9 in all. With 2 vendors per
            // page, page one holds the products of vendors 1 and 2 and page two those of vendor 3.
            Assert.Equal(new[] { 1, 2, 3 }, first["vendors"].Select(v => (int)v["id"]));
            Assert.Equal(new[] { 3, 3, 3 }, first["vendors"].Select(v => (int)v["vpc"]));
            Assert.Equal("9", (string)first["header"]["pc"]);
            Assert.Equal(new[] { 1, 2 }, Ids(first, "vid").Distinct().OrderBy(x => x));
            Assert.Equal(new[] { 3 }, Ids(second, "vid").Distinct());
            // Without compression the vendors entry is null.
            Assert.Equal(JTokenType.Null, Api.Get("/api/search?keyword=antibody")["vendors"].Type);
        }

        [Fact]
        public void FeaturedVendorsLeadPageOneAndLeaveLaterPages()
        {
            var first = Ids(Api.Get("/api/search?keyword=antibody&compressVendors=true&feature=3"), "vid");
            var second = Ids(Api.Get("/api/search?keyword=antibody&compressVendors=true&feature=3&page=2"), "vid");

            // Featuring vendor 3 moves it ahead of vendor 1 on page one, so page two holds only
            // vendor 2. Featuring 2 and 3 leaves only vendor 1 for page two.
            Assert.Equal(new[] { 3, 1 }, first.Distinct());
            Assert.Equal(new[] { 2 }, second.Distinct());
            Assert.Equal(new[] { 1 }, Ids(Api.Get("/api/search?keyword=antibody&compressVendors=true&feature=2,3&page=2"), "vid").Distinct());
        }
    }
}
