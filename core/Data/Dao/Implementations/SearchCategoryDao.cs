/*
 * Reads a category's search setup: its aspects and their contents, its search groups, and the
 * search options of a group or of products. All option queries select OptionColumns and map with
 * MapOption; GetSearchOptionsByProductIds also selects the product id and groups the flat rows
 * into per-product lists in memory.
 */
using System.Collections.Generic;
using System.Data;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Extensions;

namespace MelraDex.Core.Data.Dao.Implementations
{
    public class SearchCategoryDao : BaseDao
    {
        /// <summary>
        /// The columns carry the alias so, so every query using them must name search_option as so.
        /// </summary>
        private const string OptionColumns = "so.id, so.search_group_id, so.name, so.sort_order, so.enabled";

        /// <summary>
        /// Reads columns by name, so the extra product_id column in GetSearchOptionsByProductIds is
        /// ignored and one mapper serves both row shapes.
        /// </summary>
        private static SearchOption MapOption(IDataRecord r)
        {
            return new SearchOption
            {
                Id = r.Get<int>("id"),
                SearchGroupId = r.Get<int>("search_group_id"),
                Name = r.Get<string>("name"),
                SortOrder = r.Get<int>("sort_order"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// Aspects come in id order; an unknown category gives an empty collection.
        /// </summary>
        public CategorySearchAspectCollection GetSearchAspectsByCategoryId(int categoryId)
        {
            return Fill(new CategorySearchAspectCollection(), "SELECT id, category_id, aspect_name FROM category_search_aspect WHERE category_id = @categoryId ORDER BY id",
                r => new CategorySearchAspect { Id = r.Get<int>("id"), CategoryId = r.Get<int>("category_id"), AspectName = r.Get<string>("aspect_name") },
                "@categoryId", categoryId);
        }

        public CategorySearchAspectContentCollection GetSearchAspectContents(int searchAspectId)
        {
            return Fill(new CategorySearchAspectContentCollection(), "SELECT id, category_search_aspect_id, search_option_id, search_group_id FROM category_search_aspect_content WHERE category_search_aspect_id = @aspectId ORDER BY id",
                r => new CategorySearchAspectContent
                {
                    Id = r.Get<int>("id"),
                    CategorySearchAspectId = r.Get<int>("category_search_aspect_id"),
                    SearchOptionId = r.Get<int>("search_option_id"),
                    SearchGroupId = r.Get<int>("search_group_id")
                },
                "@aspectId", searchAspectId);
        }

        public CategorySearchGroupCollection GetCategorySearchGroups(int categoryId)
        {
            // Sorted by search_sort_order, with id keeping ties stable. Disabled and
            // non-searchable groups are returned as well, their flags left for callers to check.
            return Fill(new CategorySearchGroupCollection(), "SELECT id, category_id, search_group_id, enabled, searchable, search_sort_order FROM category_search_group WHERE category_id = @categoryId ORDER BY search_sort_order, id",
                r => new CategorySearchGroup
                {
                    Id = r.Get<int>("id"),
                    CategoryId = r.Get<int>("category_id"),
                    SearchGroupId = r.Get<int>("search_group_id"),
                    Enabled = r.Get<bool>("enabled"),
                    Searchable = r.Get<bool>("searchable"),
                    SearchSortOrder = r.Get<int>("search_sort_order")
                },
                "@categoryId", categoryId);
        }

        /// <summary>Null when there is no such group.</summary>
        public SearchGroup GetSearchGroup(int searchGroupId)
        {
            return QueryFirst("SELECT id, name FROM search_group WHERE id = @id", r => new SearchGroup { Id = r.Get<int>("id"), Name = r.Get<string>("name") }, "@id", searchGroupId);
        }

        /// <summary>Null when there is no such option.</summary>
        public SearchOption GetSearchOption(int searchOptionId)
        {
            return QueryFirst("SELECT " + OptionColumns + " FROM search_option so WHERE so.id = @id", MapOption, "@id", searchOptionId);
        }

        /// <summary>
        /// Options of the category search group's group; when vendorIds is not null only those that
        /// an enabled product of the category from one of those vendors has.
        /// </summary>
        public SearchOptionCollection GetSearchOptionsByCategorySearchGroupId(int categorySearchGroupId, int[] vendorIds)
        {
            // The join resolves the category search group id to its search group. The vendor
            // filter keeps an option only if some enabled product of that same category, through
            // an enabled product vendor link to a listed vendor, has it; an empty vendorIds array,
            // unlike null, matches no vendor and returns no options.
            var sql = "SELECT " + OptionColumns + " FROM search_option so JOIN category_search_group csg ON csg.search_group_id = so.search_group_id WHERE csg.id = @id" +
                (vendorIds == null ? string.Empty :
                    " AND EXISTS (SELECT 1 FROM product_search_option pso JOIN product p ON p.id = pso.product_id JOIN product_vendor pv ON pv.product_id = p.id" +
                    " WHERE pso.search_option_id = so.id AND p.category_id = csg.category_id AND p.enabled AND pv.enabled AND pv.vendor_id = ANY(@vendorIds))") +
                " ORDER BY so.sort_order, so.id";
            // A null vendorIds is still bound, as an empty array, because the parameter is always
            // passed even when the SQL does not use it.
            return Fill(new SearchOptionCollection(), sql, MapOption, "@id", categorySearchGroupId, "@vendorIds", vendorIds ?? new int[0]);
        }

        /// <summary>The search options of the products, keyed by product id; products without options are left out.</summary>
        public Dictionary<int, SearchOptionCollection> GetSearchOptionsByProductIds(int[] productIds)
        {
            var result = new Dictionary<int, SearchOptionCollection>();
            // Rows come sorted by product, then group, sort order and id, so each product's list
            // keeps that order as rows are appended.
            var rows = Query("SELECT pso.product_id, " + OptionColumns + " FROM product_search_option pso JOIN search_option so ON so.id = pso.search_option_id" +
                " WHERE pso.product_id = ANY(@ids) ORDER BY pso.product_id, so.search_group_id, so.sort_order, so.id",
                r => new KeyValuePair<int, SearchOption>(r.Get<int>("product_id"), MapOption(r)), "@ids", productIds);
            foreach (var row in rows)
            {
                // A product's first row creates its list; products without rows never get a key,
                // so callers must use ContainsKey or TryGetValue before indexing.
                if (!result.ContainsKey(row.Key))
                {
                    result.Add(row.Key, new SearchOptionCollection());
                }
                result[row.Key].Add(row.Value);
            }
            return result;
        }
    }
}
