/*
 * Checks the suggest endpoint, which returns product names that begin with a prefix. The match
 * ignores case ("anti-cd" finds "Anti-CD3"), and the list can be limited to given vendors. The
 * expected lists are in name order.
 */
using System.Linq;
using Xunit;

namespace MelraDex.Web.RESTApi.Tests
{
    public class SuggestTests
    {
        [Fact]
        public void SuggestsCategoryProductNamesByPrefix()
        {
            var names = Api.Get("/api/suggest?prefix=anti-cd")["body"].Select(x => (string)x).ToList();

            Assert.Equal(new[] { "Anti-CD3 antibody [OKT3]", "Anti-CD3 antibody, FITC conjugate", "Anti-CD3 epsilon antibody [SP7]", "Anti-CD4 antibody [RPA-T4]", "Anti-CD8 antibody [SP16]" }, names);
        }

        [Fact]
        public void SuggestsOnlyNamesOfGivenVendors()
        {
            // With vendors=2, only that vendor's names come back, and the shorter prefix "anti"
            // reaches past the CD products.
            var names = Api.Get("/api/suggest?prefix=anti&vendors=2")["body"].Select(x => (string)x).ToList();

            Assert.Equal(new[] { "Anti-CD3 epsilon antibody [SP7]", "Anti-CD8 antibody [SP16]", "Anti-GFP antibody" }, names);
        }
    }
}
