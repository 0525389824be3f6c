/*
 * Gives each entity and composite record its own list type, so DAO methods can return a typed
 * collection that BaseDao.Fill adds rows into, since every one derives from Collection<T>, which
 * is a List<T>. Only the product and review lists carry extra state: a total row count that the
 * paged DAO queries set from a second count query run beside the page query.
 */
using MelraDex.Core.Collections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Core.Data.Collections
{
    /// <summary>
    /// GetMissingProducts and GetProductsWithChangedSpecifications set this, while GetProducts
    /// leaves it null, so null means no count was asked for, not zero rows.
    /// </summary>
    public class ProductCollection : Collection<Product>
    {
        /// <summary>
        /// Total number of rows of a paged query, when it was asked for.
        /// </summary>
        public int? TotalCount { get; set; }
    }

    public class VendorCollection : Collection<Vendor> { }
    public class SpecificationCollection : Collection<Specification> { }
    public class SpecificationTypeCollection : Collection<SpecificationType> { }
    public class SearchOptionCollection : Collection<SearchOption> { }
    public class CategorySearchGroupCollection : Collection<CategorySearchGroup> { }
    public class CategorySearchAspectCollection : Collection<CategorySearchAspect> { }
    public class CategorySearchAspectContentCollection : Collection<CategorySearchAspectContent> { }
    public class WebsiteCollection : Collection<Website> { }
    public class CitationCollection : Collection<Citation> { }
    /// <summary>
    /// Unlike ProductCollection, the count is a plain int, so an unset value reads as 0.
    /// GetProductReviews sets it from a separate count, so with limit 10 and 25 reviews Count is 10
    /// and TotalCount is 25.
    /// </summary>
    public class ReviewCollection : Collection<Review>
    {
        /// <summary>
        /// Number of all the product's reviews, of which this is a page.
        /// </summary>
        public int TotalCount { get; set; }
    }

    public class SpecificationInformationCollection : Collection<SpecificationInformation> { }
    public class ProductVendorInformationCollection : Collection<ProductVendorInformation> { }
    public class ProductVendorsInformationCollection : Collection<ProductVendorsInformation> { }
    public class PriceInformationCollection : Collection<PriceInformation> { }
    public class ProductArticleInformationCollection : Collection<ProductArticleInformation> { }
    public class ActionInformationCollection : Collection<ActionInformation> { }
    public class ContactInformationCollection : Collection<ContactInformation> { }
}
