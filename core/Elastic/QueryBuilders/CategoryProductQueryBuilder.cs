/*
 * Turns the search settings of a category page into complete Elasticsearch _search bodies as
 * JObjects. Each public method chooses paging, an extra vendor restriction, the featured rank
 * filter, a minimum score, a sort and aggregations, and passes them to Build. Build derives the
 * text query, the filters and the scoring functions from the information object. Sort maps SortBy
 * names to keyword fields, ParseIds reads the comma-separated vendor filter, and small helpers
 * build the individual clauses. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MelraDex.Elastic.Core.QueryBuilders
{
    /// <summary>
    /// Builds the Elasticsearch query DSL of the category product searches.
    /// Every search shares one shape:
    /// function_score( bool( must: multi_match(SearchText on name, catalog, text) or match_all,
    ///                       filter: category, country, vendors, one terms per search group, aspect options,
    ///                               showInMatrix, featured ranks ),
    ///                 functions: weight 1 + completeness * CompletenessMultiplier + businessValue * BusinessValueMultiplier,
    ///                 score_mode sum, boost_mode multiply ).
    /// So the score is text relevance * (1 + completeness factor + business value factor).
    /// </summary>
    public static class CategoryProductQueryBuilder
    {
        /// <summary>Rank values of featured products.</summary>
        public static readonly int[] FeaturedRanks = { 3, 4 };

        /// <summary>Bucket count of the "hit" aggregation that lists every matching product id.</summary>
        public const int TotalProductDataSize = 10000;

        /// <summary>
        /// Fields searched by multi_match when SearchText is not blank.
        /// </summary>
        public static readonly string[] TextFields = { "name", "catalog", "text" };

        /// <summary>One page of products, sorted as asked, with the "hit" aggregation when IncludeTotalProductData.</summary>
        public static JObject FilteredProducts(CategorySearchInformation information)
        {
            Require(information);
            // A product beyond the 10000 contentId buckets is missing from hit; buckets are sorted
            // by count, then by id.
            JObject aggregations = information.IncludeTotalProductData
                ? new JObject(new JProperty("hit", TermsAggregation("contentId", TotalProductDataSize)))
                : null;
            return Build(information, null, false, information.From, information.Size, null, Sort(information), aggregations);
        }

        /// <summary>Featured products (rank 3 or 4) scoring at least MinScore; optionally only of those vendors.</summary>
        public static JObject FeaturedProducts(CategorySearchFeaturedProductInformation information, IEnumerable<int> vendorIds)
        {
            Require(information);
            // No sort is passed, so hits come by score. A null vendorIds adds no vendor filter,
            // while an empty one matches nothing, because a terms filter with no values matches no
            // document.
            return Build(information, vendorIds, true, 0, information.Size, information.MinScore, null, null);
        }

        /// <summary>No hits, only the "vendors" aggregation: matching products counted per vendor id.</summary>
        public static JObject CompressedVendors(CategorySearchInformation information, int vendorSize)
        {
            // Build gets size 0, so only the aggregation comes back; a vendorSize below 1 is
            // raised to 1 by TermsAggregation.
            JObject aggregations = new JObject(new JProperty("vendors", TermsAggregation("vendorIds", vendorSize)));
            return Build(information, null, false, 0, 0, null, null, aggregations);
        }

        /// <summary>The products of those vendors: Size * Size of them from the first, sorted as asked.</summary>
        public static JObject VendorCompressedProducts(CategorySearchInformation information, IEnumerable<int> vendorIds)
        {
            Require(information);
            // A null vendorIds becomes an empty list, which yields no products. The size is Size
            // squared, so Size 5 fetches 25 products.
            return Build(information, vendorIds ?? Enumerable.Empty<int>(), false, 0, information.Size * information.Size, null, Sort(information), null);
        }

        static JObject Build(CategorySearchInformationBase information, IEnumerable<int> vendorIds, bool featured, int from, int size, double? minScore, JArray sort, JObject aggregations)
        {
            Require(information);
            // A blank SearchText matches every document with score 1, so the final score is the
            // function sum alone.
            JObject must = string.IsNullOrWhiteSpace(information.SearchText)
                ? new JObject(new JProperty("match_all", new JObject()))
                : new JObject(new JProperty("multi_match", new JObject(
                    new JProperty("query", information.SearchText.Trim()),
                    new JProperty("fields", new JArray(TextFields)))));

            // Clauses under bool filter only include or exclude documents and add nothing to the
            // score.
            JArray filter = new JArray();
            if (information.Category != null)
            {
                filter.Add(Term("categoryIds", information.Category.Id));
            }

            if (information.Country != null)
            {
                filter.Add(Term("countryIds", information.Country.Id));
            }

            List<int> filterVendorIds = ParseIds(information.FilterVendorIds);
            if (filterVendorIds.Count > 0)
            {
                filter.Add(Terms("vendorIds", filterVendorIds));
            }

            // This clause and the FilterVendorIds one both apply. With "1,2" and {2, 3}, a product
            // needs 1 or 2 and also 2 or 3 among its vendorIds.
            if (vendorIds != null)
            {
                filter.Add(Terms("vendorIds", vendorIds.Distinct()));
            }

            // Options of one search group are alternatives (OR); the groups all apply (AND).
            foreach (var group in information.SearchOptions.Where(x => x != null).GroupBy(x => x.SearchGroupId))
            {
                // Options 11 and 12 of group 1 and option 21 of group 2 give terms [11, 12] and
                // terms [21]. SearchOptions must not be null, since Where is called on it; null
                // entries are skipped.
                filter.Add(Terms("searchOptionIds", group.Select(x => x.Id).Distinct()));
            }

            // All aspect options go into one terms clause whatever their group, so a product needs
            // just one of them; AspectContents must not be null.
            List<int> aspectOptionIds = information.AspectContents.Where(x => x != null).Select(x => x.SearchOptionId).Distinct().ToList();
            if (aspectOptionIds.Count > 0)
            {
                filter.Add(Terms("searchOptionIds", aspectOptionIds));
            }

            if (information.EnableShowInMatrixFilter)
            {
                filter.Add(Term("showInMatrix", true));
            }

            if (featured)
            {
                filter.Add(Terms("rank", FeaturedRanks));
            }

            // score_mode sum adds the three functions, and boost_mode multiply applies that sum to
            // the query score. Completeness 0.5 with multiplier 2 and businessValue 3 with
            // multiplier 0.1 give 1 + 1 + 0.3 = 2.3, and a text score of 4 becomes 9.2.
            JObject query = new JObject(new JProperty("function_score", new JObject(
                new JProperty("query", new JObject(new JProperty("bool", new JObject(
                    new JProperty("must", new JArray(must)),
                    new JProperty("filter", filter))))),
                new JProperty("functions", new JArray(
                    new JObject(new JProperty("weight", 1.0)),
                    FieldValueFactor("completeness", information.CompletenessMultiplier),
                    FieldValueFactor("businessValue", information.BusinessValueMultiplier))),
                new JProperty("score_mode", "sum"),
                new JProperty("boost_mode", "multiply"))));

            // Negative from or size values are sent as 0.
            JObject search = new JObject(
                new JProperty("from", Math.Max(0, from)),
                new JProperty("size", Math.Max(0, size)),
                new JProperty("query", query));

            if (minScore.HasValue)
            {
                search.Add("min_score", minScore.Value);
            }

            if (sort != null)
            {
                search.Add("sort", sort);
                // track_scores makes each hit carry its computed score even though the results are
                // sorted by a field.
                search.Add("track_scores", true);
            }

            if (aggregations != null)
            {
                search.Add("aggs", aggregations);
            }

            return search;
        }

        /// <summary>
        /// Relevancy (or no sort) keeps Elasticsearch's default order, score descending. Product, Vendor and
        /// Specification sort on the keyword of the product name, vendor name or specification value.
        /// </summary>
        static JArray Sort(CategorySearchInformation information)
        {
            string field = null;
            // SortBy is matched case-sensitively. A null, unknown or Relevancy value, or
            // Specification without a positive SortSpecTypeId, leaves field null.
            switch (information.SortBy ?? string.Empty)
            {
                case "Product":
                    field = "name.keyword";
                    break;
                case "Vendor":
                    field = "vendors.name.keyword";
                    break;
                case "Specification":
                    if (information.SortSpecTypeId > 0)
                    {
                        // SortSpecTypeId 42 with SortBySearchEnabledSpec gives
                        // specifications.searchEnabledSpecs.42.value.keyword.
                        field = string.Format(CultureInfo.InvariantCulture, "specifications.{0}.{1}.value.keyword",
                            information.SortBySearchEnabledSpec ? "searchEnabledSpecs" : "searchDisabledSpecs", information.SortSpecTypeId);
                    }
                    break;
            }

            if (field == null)
            {
                return null;
            }

            // Only DESC, in any letter case, sorts descending; null or any other value gives
            // ascending.
            string order = string.Equals(information.SortOrder, "DESC", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";
            // Score descending breaks ties between equal sort values.
            return new JArray(
                new JObject(new JProperty(field, new JObject(new JProperty("order", order)))),
                new JObject(new JProperty("_score", new JObject(new JProperty("order", "desc")))));
        }

        static void Require(CategorySearchInformationBase information)
        {
            if (information == null)
            {
                throw new ArgumentNullException("information");
            }
        }

        static JObject FieldValueFactor(string field, double factor)
        {
            // modifier none uses the field value as it is, and missing 0 makes a document without
            // the field add nothing.
            return new JObject(new JProperty("field_value_factor", new JObject(
                new JProperty("field", field),
                new JProperty("factor", factor),
                new JProperty("modifier", "none"),
                new JProperty("missing", 0))));
        }

        static JObject TermsAggregation(string field, int size)
        {
            // Buckets are ordered by document count, most first, and equal counts by ascending
            // key; sizes below 1 become 1.
            return new JObject(new JProperty("terms", new JObject(
                new JProperty("field", field),
                new JProperty("size", Math.Max(1, size)),
                new JProperty("order", new JArray(
                    new JObject(new JProperty("_count", "desc")),
                    new JObject(new JProperty("_key", "asc")))))));
        }

        static JObject Term(string field, object value)
        {
            return new JObject(new JProperty("term", new JObject(new JProperty(field, value))));
        }

        static JObject Terms(string field, IEnumerable<int> values)
        {
            return new JObject(new JProperty("terms", new JObject(new JProperty(field, new JArray(values)))));
        }

        static List<int> ParseIds(string commaSeparatedIds)
        {
            List<int> ids = new List<int>();
            if (string.IsNullOrWhiteSpace(commaSeparatedIds))
            {
                return ids;
            }

            foreach (string part in commaSeparatedIds.Split(','))
            {
                int id;
                // Blank parts, non-integers and repeats are skipped: " 5, x,5,7" gives [5, 7] in
                // first-seen order.
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id) && !ids.Contains(id))
                {
                    ids.Add(id);
                }
            }

            return ids;
        }
    }
}
