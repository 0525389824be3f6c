/*
 * Carries the inputs of a category product search as plain settable properties. A shared base
 * holds the index, text, size, score multipliers, country, category and vendor filter, plus
 * collections that are created with the object and filled in place. One subclass adds paging and
 * sorting for listing searches, and the other adds a minimum score for featured-product searches.
 */
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Elastic.Core.QueryBuilders
{
    /// <summary>
    /// What a category product search is narrowed by: text, category, search options, aspect, vendors and country.
    /// </summary>
    public abstract class CategorySearchInformationBase
    {
        public string Index { get; set; }
        public string SearchText { get; set; }
        public int Size { get; set; }
        public double CompletenessMultiplier { get; set; }
        public double BusinessValueMultiplier { get; set; }
        public Country Country { get; set; }
        public Category Category { get; set; }
        public string FilterVendorIds { get; set; }
        public bool EnableShowInMatrixFilter { get; set; }
        /// <summary>
        /// These are get-only and initialized here, so they are never null and callers add to them
        /// rather than replace them.
        /// </summary>
        public CategorySearchAspectContentCollection AspectContents { get; } = new CategorySearchAspectContentCollection();
        public SearchOptionCollection SearchOptions { get; } = new SearchOptionCollection();
    }

    public class CategorySearchInformation : CategorySearchInformationBase
    {
        public int From { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int SortSpecTypeId { get; set; }
        public bool SortBySearchEnabledSpec { get; set; }
        public bool IncludeTotalProductData { get; set; }
    }

    /// <summary>
    /// Featured products (rank 3 or 4) scoring at least MinScore.
    /// </summary>
    public class CategorySearchFeaturedProductInformation : CategorySearchInformationBase
    {
        public double MinScore { get; set; }
    }
}
