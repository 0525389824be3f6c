using System;
using System.Collections.Generic;
using System.Data;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Collections.ParameterCollections;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Data.Entities.Parameters;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    public class ProductDao : BaseDao
    {
        internal const string Columns = "p.id, p.site_id, p.category_id, p.name, p.catalog_number, p.rank, p.search_rank, p.has_image, p.enabled";

        // Enabled products of a category, filtered by @vendorId (0 = any), @vendorIds (empty = any)
        // and without @relevantIds.
        private const string MissingProductsFilter =
            " FROM product p WHERE p.category_id = @categoryId AND p.enabled AND NOT (p.id = ANY(@relevantIds))" +
            " AND (@vendorId = 0 OR EXISTS (SELECT 1 FROM product_vendor pv WHERE pv.product_id = p.id AND pv.enabled AND pv.vendor_id = @vendorId))" +
            " AND (cardinality(@vendorIds) = 0 OR EXISTS (SELECT 1 FROM product_vendor pv WHERE pv.product_id = p.id AND pv.enabled AND pv.vendor_id = ANY(@vendorIds)))";

        internal static Product Map(IDataRecord r)
        {
            return new Product
            {
                Id = r.Get<int>("id"),
                SiteId = r.Get<int>("site_id"),
                CategoryId = r.Get<int>("category_id"),
                Name = r.Get<string>("name"),
                CatalogNumber = r.Get<string>("catalog_number"),
                Rank = r.Get<int>("rank"),
                SearchRank = r.Get<int>("search_rank"),
                HasImage = r.Get<bool>("has_image"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        /// <summary>Null when there is no such product.</summary>
        public Product GetProduct(int productId)
        {
            return QueryFirst("SELECT " + Columns + " FROM product p WHERE p.id = @id", Map, "@id", productId);
        }

        /// <summary>The products of those ids that exist, in the order of the ids.</summary>
        public ProductCollection GetProducts(int[] productIds)
        {
            return Fill(new ProductCollection(), "SELECT " + Columns + " FROM product p WHERE p.id = ANY(@ids) ORDER BY array_position(@ids, p.id)", Map, "@ids", productIds);
        }

        /// <summary>The site's product with that catalog number, an enabled one first; null when none.</summary>
        public Product GetProductByCatalogNumber(string catalogNumber, string siteCode)
        {
            return QueryFirst("SELECT " + Columns + " FROM product p JOIN site s ON s.id = p.site_id WHERE s.code = @siteCode AND p.catalog_number = @catalog ORDER BY p.enabled DESC, p.id LIMIT 1",
                Map, "@siteCode", siteCode, "@catalog", catalogNumber ?? string.Empty);
        }

        /// <summary>The vendor's product with that catalog number, an enabled one first; null when none.</summary>
        public Product GetProductByVendorIdCatalogNumber(int vendorId, string catalogNumber)
        {
            return QueryFirst("SELECT " + Columns + " FROM product p JOIN product_vendor pv ON pv.product_id = p.id WHERE pv.vendor_id = @vendorId AND p.catalog_number = @catalog ORDER BY p.enabled DESC, p.id LIMIT 1",
                Map, "@vendorId", vendorId, "@catalog", catalogNumber ?? string.Empty);
        }

        /// <summary>
        /// Distinct names of the category's enabled products starting with the prefix (any case), by
        /// name, at most maxResults (all when 0); only products of those vendors when vendorIds is not null.
        /// </summary>
        public List<string> GetProductNamesLike(int categoryId, int[] vendorIds, string prefix, int maxResults)
        {
            var pattern = (prefix ?? string.Empty).Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";
            var sql = "SELECT DISTINCT p.name FROM product p WHERE p.category_id = @categoryId AND p.enabled AND p.name ILIKE @pattern" +
                (vendorIds == null ? string.Empty : " AND EXISTS (SELECT 1 FROM product_vendor pv WHERE pv.product_id = p.id AND pv.enabled AND pv.vendor_id = ANY(@vendorIds))") +
                " ORDER BY p.name LIMIT NULLIF(GREATEST(@max, 0), 0)";
            return Query(sql, r => r.Get<string>("name"), "@categoryId", categoryId, "@pattern", pattern, "@vendorIds", vendorIds ?? new int[0], "@max", maxResults);
        }

        public ProductParameterCollection GetProductParameters(int[] productIds)
        {
            return Fill(new ProductParameterCollection(), "SELECT product_id, parameter_type, parameter_value FROM product_parameter WHERE product_id = ANY(@ids) ORDER BY product_id, parameter_type",
                r => new ProductParameter { ProductId = r.Get<int>("product_id"), ParameterType = r.GetEnum<ParameterType>("parameter_type"), ParameterValue = r.Get<string>("parameter_value") },
                "@ids", productIds);
        }

        /// <summary>
        /// The category's enabled products outside relevantProductIds, rows firstRow to lastRow
        /// (1-based, both included) of the sort: by the value of the specification type when
        /// sortBySpecificationTypeId is positive, else by name, in
        /// sortOrder (ASC or DESC). TotalCount is the number of all such products.
        /// </summary>
        public ProductCollection GetMissingProducts(int categoryId, int? vendorId, int firstRow, int lastRow, int[] filterVendorIds, int sortBySpecificationTypeId, int[] relevantProductIds, string sortOrder)
        {
            var orderBy = sortBySpecificationTypeId > 0
                ? "(SELECT min(s.specification_value) FROM specification s WHERE s.content_type = 3 AND s.content_id = p.id AND s.specification_type_id = @sortSpecTypeId)"
                : "p.name";
            var direction = string.Equals(sortOrder, "DESC", StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC";
            var first = Math.Max(firstRow, 1);
            var parameters = MissingProductsParameters(categoryId, vendorId, filterVendorIds, relevantProductIds);
            var products = Fill(new ProductCollection(), "SELECT " + Columns + MissingProductsFilter + " ORDER BY " + orderBy + direction + ", p.id LIMIT @count OFFSET @offset", Map,
                Parameters(parameters, "@sortSpecTypeId", sortBySpecificationTypeId, "@count", Math.Max(lastRow - first + 1, 0), "@offset", first - 1));
            products.TotalCount = QueryInt("SELECT count(*)" + MissingProductsFilter, parameters);
            return products;
        }

        public int GetMissingProductCount(int categoryId, int[] filterVendorIds, int[] relevantProductIds)
        {
            return QueryInt("SELECT count(*)" + MissingProductsFilter, MissingProductsParameters(categoryId, null, filterVendorIds, relevantProductIds));
        }

        private static object[] MissingProductsParameters(int categoryId, int? vendorId, int[] filterVendorIds, int[] relevantProductIds)
        {
            return new object[] { "@categoryId", categoryId, "@vendorId", vendorId ?? 0, "@vendorIds", filterVendorIds, "@relevantIds", relevantProductIds };
        }

        /// <summary>
        /// The site's enabled products with a specification modified at or after since, by id, from
        /// offset, at most limit (all when 0); TotalCount is the number of all such products.
        /// </summary>
        public ProductCollection GetProductsWithChangedSpecifications(int siteId, DateTime since, int limit, int offset)
        {
            const string filter = " FROM product p WHERE p.site_id = @siteId AND p.enabled" +
                " AND EXISTS (SELECT 1 FROM specification s WHERE s.content_type = 3 AND s.content_id = p.id AND s.modified_date >= @since)";
            var products = Fill(new ProductCollection(), "SELECT " + Columns + filter + " ORDER BY p.id LIMIT NULLIF(GREATEST(@limit, 0), 0) OFFSET GREATEST(@offset, 0)", Map,
                "@siteId", siteId, "@since", since, "@limit", limit, "@offset", offset);
            products.TotalCount = QueryInt("SELECT count(*)" + filter, "@siteId", siteId, "@since", since);
            return products;
        }
    }
}
