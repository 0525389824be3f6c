/*
 * Plain data holders with settable properties, one class per kind of database row or value, shaped
 * after the columns the data access code maps. None of them validates or computes anything, so
 * whatever the mapping code sets, null strings included, is kept as it is.
 */
using System;

namespace MelraDex.Core.Data.Entities
{
    public class Site
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string ApiAlias { get; set; }
    }

    public class Country
    {
        public int Id { get; set; }
        public string IsoCode { get; set; }
        public string Name { get; set; }
        public int Flag1 { get; set; }
        public int Flag2 { get; set; }
        public int Flag3 { get; set; }
        public int Flag4 { get; set; }
    }

    public class Category
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsSearchCategory { get; set; }
    }

    public class Product
    {
        public int Id { get; set; }
        public int SiteId { get; set; }
        public int CategoryId { get; set; }
        public string Name { get; set; }
        public string CatalogNumber { get; set; }
        public int Rank { get; set; }
        public int SearchRank { get; set; }
        public bool HasImage { get; set; }
        public bool Enabled { get; set; }
    }

    public class Vendor
    {
        public int Id { get; set; }
        public int SiteId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Null when the row's parent_vendor_id is null, since VendorDao.Map reads it as int?.
        /// </summary>
        public int? ParentVendorId { get; set; }
        public string KeyWords { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// GetProductVendorInformation fills one of these per enabled product-vendor link, and
    /// ProductId with VendorId is the key it matches prices on.
    /// </summary>
    public class ProductVendor
    {
        public int ProductId { get; set; }
        public int VendorId { get; set; }
        public bool IsManufacturer { get; set; }
        public bool IsSeller { get; set; }
        public bool LeadEnabled { get; set; }
        public bool ShowGetQuote { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// ProductId and VendorId together name the product-vendor link a price belongs to, and one
    /// link can have several prices.
    /// </summary>
    public class ProductPrice
    {
        public int ProductId { get; set; }
        public int VendorId { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// In SpecificationDao, Id is filled from the type_id alias and Enabled from type_enabled, not
    /// from the plain id and enabled columns.
    /// </summary>
    public class SpecificationType
    {
        public int Id { get; set; }
        public string SpecType { get; set; }
        public bool IsVisible { get; set; }
        public bool Enabled { get; set; }
        public bool SearchEnabled { get; set; }
    }

    /// <summary>
    /// Per-category settings of a specification type; SpecificationTypeId is filled from the same
    /// type_id column as SpecificationType.Id.
    /// </summary>
    public class CategorySpecificationType
    {
        public int CategoryId { get; set; }
        public int SpecificationTypeId { get; set; }
        public bool ShowInMatrix { get; set; }
        public int SpecDisplayLength { get; set; }
    }

    /// <summary>
    /// ContentType and ContentId together name the owning content, and product specifications are
    /// those with ContentType.Product. ModifiedDate is the value the changed-specifications query
    /// compares with its since value, inclusively.
    /// </summary>
    public class Specification
    {
        public int Id { get; set; }
        public ContentType ContentType { get; set; }
        public int ContentId { get; set; }
        public int SpecificationTypeId { get; set; }
        public string SpecificationValue { get; set; }
        public bool Enabled { get; set; }
        public int DisplayOptions { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    public class SearchGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class SearchOption
    {
        public int Id { get; set; }
        public int SearchGroupId { get; set; }
        public string Name { get; set; }
        public int SortOrder { get; set; }
        public bool Enabled { get; set; }
    }

    public class CategorySearchGroup
    {
        public int Id { get; set; }
        public int CategoryId { get; set; }
        public int SearchGroupId { get; set; }
        public bool Enabled { get; set; }
        public bool Searchable { get; set; }
        public int SearchSortOrder { get; set; }
    }

    public class CategorySearchAspect
    {
        public int Id { get; set; }
        public int CategoryId { get; set; }
        public string AspectName { get; set; }
    }

    /// <summary>
    /// A search option that a search aspect narrows its products to.
    /// </summary>
    public class CategorySearchAspectContent
    {
        public int Id { get; set; }
        public int CategorySearchAspectId { get; set; }
        public int SearchOptionId { get; set; }
        public int SearchGroupId { get; set; }
    }

    public class ActionUrl
    {
        public string Url { get; set; }
    }

    public class Url
    {
        public string UrlText { get; set; }
    }

    /// <summary>
    /// Holds the address as a Url object whose UrlText carries the text, unlike ActionUrl, where
    /// Url is the string itself.
    /// </summary>
    public class Website
    {
        public int Id { get; set; }
        public Url Url { get; set; }
    }

    public class Citation
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public string Title { get; set; }
        public string Journal { get; set; }
        public string Url { get; set; }
        public DateTime PublicationDate { get; set; }
    }

    /// <summary>
    /// A customer review of a product.
    /// </summary>
    public class Review
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public string Author { get; set; }
        public int Rating { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
