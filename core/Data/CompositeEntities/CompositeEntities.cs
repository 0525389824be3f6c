/*
 * Plain holders that join rows of several tables into one record, such as a product vendor with
 * its prices or a contact with its websites. Their collection properties are get-only and created
 * empty with the object, so callers add to them rather than replace them; ContentDao fills
 * ContactInformation.Websites this way after a second query.
 */
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Core.Data.CompositeEntities
{
    /// <summary>
    /// A specification with its type and the category's settings for that type; either may be null.
    /// </summary>
    public class SpecificationInformation
    {
        public Specification Specification { get; set; }
        public SpecificationType SpecificationType { get; set; }
        public CategorySpecificationType CategorySpecificationType { get; set; }
    }

    public class PriceInformation
    {
        public ProductPrice Price { get; set; }
    }

    public class ProductVendorInformation
    {
        public ProductVendor ProductVendor { get; set; }
        public Vendor Vendor { get; set; }
        /// <summary>
        /// Never null; a vendor with no prices keeps an empty list.
        /// </summary>
        public PriceInformationCollection PriceInformations { get; } = new PriceInformationCollection();
    }

    /// <summary>
    /// All vendors of one product.
    /// </summary>
    public class ProductVendorsInformation
    {
        public int ProductId { get; set; }
        public ProductVendorInformationCollection VendorInformation { get; } = new ProductVendorInformationCollection();
    }

    public class ProductArticleInformation
    {
        public int ProductId { get; set; }
        public int ArticleTypeId { get; set; }
        public string ArticleTypeName { get; set; }
        /// <summary>
        /// One row of product_article, so a product has one entry per article type that has a row.
        /// </summary>
        public int ArticleCount { get; set; }
    }

    public class ActionInformation
    {
        public ActionType ActionType { get; set; }
        public string Name { get; set; }
        public ContentType ContentType { get; set; }
        public int ContentId { get; set; }
        /// <summary>
        /// LeadDao builds this by wrapping the action's url column.
        /// </summary>
        public ActionUrl ActionUrl { get; set; }
    }

    public class ContactInformation
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public WebsiteCollection Websites { get; } = new WebsiteCollection();
    }
}
