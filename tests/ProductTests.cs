/*
 * Checks the product endpoint for one id and for a list of ids. It covers the detail fields, which
 * specifications are shown, when the price is zero, and which supplier URL is chosen. All expected
 * values come from seed data. One test changes product_vendor rows and restores them in a finally
 * block.
 */
using System.Linq;
using System.Net;
using MelraDex.Core.Data;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelraDex.Web.RESTApi.Tests
{
    public class ProductTests
    {
        /// <summary>
        /// Returns the spec names in the order the answer gives them, so asserts on it check both
        /// order and membership.
        /// </summary>
        private static string[] SpecNames(JToken product)
        {
            return product["specs"].Select(s => (string)s["n"]).ToArray();
        }

        [Fact]
        public void ProductDetailsCarryVendorLinksPriceOptionsAndAspects()
        {
            // In the answer, "sg" maps group ids to names, "so" maps option ids to names, and
            // "sgso" maps each group id to its option ids.
            var product = Api.Get("/api/product/101")["body"];

            Assert.Equal("Anti-CD3 antibody [OKT3]", (string)product["name"]);
            Assert.Equal(1, (int)product["vid"]);
            Assert.Equal("Abcore Biosciences", (string)product["vendor"]);
            Assert.Equal("https://www.abcore.example", (string)product["vurl"]);
            Assert.Equal("https://img.melradex.example/vendors/1/medium.png", (string)product["vimg"]);
            Assert.Equal("https://www.abcore.example/products/AB-1001", (string)product["surl"]);
            // The price "pp" is read as a decimal; 0 stands for a price that is not shown.
            Assert.Equal(395m, (decimal)product["pp"]);
            Assert.True((bool)product["featured"]);
            Assert.Equal(new[] { "Host", "Clonality", "Applications" }, SpecNames(product));
            Assert.Equal("Host", (string)product["sg"]["1"]);
            Assert.Equal("Monoclonal", (string)product["so"]["3"]);
            // Group 2 holds option 3, Monoclonal, the same pairing the competitor test uses for
            // this product.
            Assert.Equal(new[] { 3 }, product["sgso"]["2"].Select(x => (int)x));
            Assert.Equal("Monoclonal antibodies", (string)product["pcsa"]);
        }

        [Fact]
        public void UnknownProductIdIsNotFound()
        {
            Assert.Equal(HttpStatusCode.NotFound, Api.Status("/api/product/999"));
        }

        [Fact]
        public void ProductListGivesEachProductsDetails()
        {
            var body = Api.Get("/api/product?pids=101,102")["body"];

            // Products come back in the order requested, so body[1] is 102.
            Assert.Equal(new[] { 101, 102 }, body.Select(p => (int)p["pid"]));
            Assert.Equal(420m, (decimal)body[1]["pp"]);
        }

        /// <summary>
        /// One bad id among good ones fails the whole list with 404; it is not dropped.
        /// </summary>
        [Theory]
        [InlineData("/api/product", HttpStatusCode.BadRequest)]
        [InlineData("/api/product?pids=101,999", HttpStatusCode.NotFound)]
        [InlineData("/api/product?pids=101,109", HttpStatusCode.NotFound)]
        public void ProductListRejectsMissingUnknownOrDisabledIds(string path, HttpStatusCode status)
        {
            Assert.Equal(status, Api.Status(path));
        }

        [Fact]
        public void ForcedSpecsShowAlwaysOthersNeedEnabledVisibleAndDisplayBit()
        {
            // 105: Clonality has display options 3; 110: the forced Host has 1;
            // 104: Conjugate is disabled; 106: Storage Buffer's type is invisible.
            Assert.Equal(new[] { "Host", "Applications", "Reactivity" }, SpecNames(Api.Get("/api/product/105")["body"]));
            Assert.Contains("Host", SpecNames(Api.Get("/api/product/110")["body"]));
            // These two only check for absence, so the other specs of products 104 and 106 are not
            // pinned.
            Assert.DoesNotContain("Conjugate", SpecNames(Api.Get("/api/product/104")["body"]));
            Assert.DoesNotContain("Storage Buffer", SpecNames(Api.Get("/api/product/106")["body"]));
        }

        [Fact]
        public void PriceIsShownOnlyWhenShowPriceResolvesToDisplay()
        {
            // Product 105 sets ShowPrice to Hide; the others inherit the site's Display.
            Assert.Equal(0m, (decimal)Api.Get("/api/product/105")["body"]["pp"]);
            // Product 106 sets nothing, so it inherits the site's setting and keeps its price.
            Assert.Equal(310m, (decimal)Api.Get("/api/product/106")["body"]["pp"]);
        }

        [Theory]
        [InlineData("enabled = false")]
        [InlineData("is_manufacturer = false")]
        public void ProductWithoutEnabledManufacturerHasNoPrice(string change)
        {
            try
            {
                // The SET clause is joined in from the InlineData. Turning off either enabled or
                // is_manufacturer must be enough to zero the price.
                Database.ExecuteScalar("UPDATE product_vendor SET " + change + " WHERE product_id = 201");
                Assert.Equal(0m, (decimal)Api.Get("/api/product/201")["body"]["pp"]);
            }
            finally
            {
                // Both columns are set back to true whatever they held before, so later tests see
                // product 201 with its seed price.
                Database.ExecuteScalar("UPDATE product_vendor SET enabled = true, is_manufacturer = true WHERE product_id = 201");
            }
        }

        [Fact]
        public void SupplierUrlComesFromMostSpecificActionUnlessActionsAreDisabled()
        {
            // The three products cover three outcomes: a URL from a more specific action (102),
            // one from a broader action (103), and an empty string where actions are disabled
            // (110).
            Assert.Equal("https://www.rabbitek.example/supplier", (string)Api.Get("/api/product/102")["body"]["surl"]);
            Assert.Equal("https://www.melradex.example/antibodies/suppliers", (string)Api.Get("/api/product/103")["body"]["surl"]);
            Assert.Equal(string.Empty, (string)Api.Get("/api/product/110")["body"]["surl"]);
        }
    }
}
