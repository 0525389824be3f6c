/*
 * Checks how a product's display status for one parameter type resolves. The product level wins
 * over the vendor level, the vendor level over the category level, and the category level over the
 * site level; with nothing set, the result is None. The test writes rows straight into the four
 * parameter tables and then reads the status again. xUnit calls Dispose after the test, and
 * Dispose deletes every row of this type so the first check starts from nothing.
 */
using System;
using MelraDex.Core.Data;
using MelraDex.Core.Data.Entities;
using MelraDex.Web.RESTApi.AntibodySearch.SearchResult;
using Xunit;

namespace MelraDex.Web.RESTApi.Tests
{
    /// <summary>
    /// Uses PrimaryLead, which no request reads, on product 104 of vendor 1 in category 10 of site 1.
    /// </summary>
    public class ParameterManagerTests : IDisposable
    {
        /// <summary>
        /// The enum value is passed as an int because the tables store parameter_type as a number.
        /// </summary>
        private const int PrimaryLead = (int)ParameterType.PrimaryLead;

        private static DisplayStatus Resolve()
        {
            return new ParameterManager(1, 10, "104", "1").GetHierarchicalProductDisplayStatusParameter(104, 1, ParameterType.PrimaryLead);
        }

        private static void Execute(string sql, string value)
        {
            Database.ExecuteScalar(sql, "@type", PrimaryLead, "@value", value);
        }

        public void Dispose()
        {
            foreach (var table in new[] { "site_parameter", "category_parameter", "vendor_parameter", "product_parameter" })
            {
                // Only the parameter type is bound; the table name is joined in from the fixed
                // array above.
                Database.ExecuteScalar("DELETE FROM " + table + " WHERE parameter_type = @type", "@type", PrimaryLead);
            }
        }

        [Fact]
        public void ProductFallsBackToVendorCategoryThenSite()
        {
            // With no row at any level, the result is None.
            Assert.Equal(DisplayStatus.None, Resolve());

            // By the asserts below, the stored value 4 gives Display, 5 gives Hide, 3 gives
            // Disable and 2 gives Enable.
            Execute("INSERT INTO site_parameter (site_id, parameter_type, parameter_value) VALUES (1, @type, @value)", "4");
            Assert.Equal(DisplayStatus.Display, Resolve());

            // Value 1 does not override here: the site's Display still holds, so 1 behaves as
            // unset.
            Execute("INSERT INTO category_parameter (category_id, parameter_type, parameter_value) VALUES (10, @type, @value)", "1");
            Assert.Equal(DisplayStatus.Display, Resolve());
            Execute("UPDATE category_parameter SET parameter_value = @value WHERE parameter_type = @type", "5");
            Assert.Equal(DisplayStatus.Hide, Resolve());

            // Vendor 3 (Disable) overrides the category's Hide.
            Execute("INSERT INTO vendor_parameter (vendor_id, parameter_type, parameter_value) VALUES (1, @type, @value)", "3");
            Assert.Equal(DisplayStatus.Disable, Resolve());

            Execute("INSERT INTO product_parameter (product_id, parameter_type, parameter_value) VALUES (104, @type, @value)", "1");
            // Product value 1 again leaves the vendor's Disable in place, while 2 below overrides
            // it.
            Assert.Equal(DisplayStatus.Disable, Resolve());
            Execute("UPDATE product_parameter SET parameter_value = @value WHERE parameter_type = @type", "2");
            Assert.Equal(DisplayStatus.Enable, Resolve());
        }
    }
}
