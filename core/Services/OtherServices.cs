using System;
using System.Collections.Generic;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Collections.ParameterCollections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Core.Services
{
    public class CategoryService
    {
        /// <summary>Null when there is no such category.</summary>
        public Category GetById(int categoryId) { throw new NotImplementedException(); }
        public CategoryParameterCollection GetCategoryParametersByCategoryId(int categoryId) { throw new NotImplementedException(); }
    }

    public class SearchCategoryService
    {
        public CategorySearchAspectCollection GetSearchAspectsByCategoryId(int categoryId) { throw new NotImplementedException(); }
        public CategorySearchAspectContentCollection GetSearchAspectContentsBySearchAspectId(int searchAspectId) { throw new NotImplementedException(); }
        public CategorySearchGroupCollection GetCategorySearchGroupsByCategoryId(int categoryId) { throw new NotImplementedException(); }
        public SearchGroup GetSearchGroup(int searchGroupId) { throw new NotImplementedException(); }
        /// <summary>Null when there is no such option.</summary>
        public SearchOption GetSearchOption(int searchOptionId) { throw new NotImplementedException(); }
        public SearchOptionCollection GetSearchOptionsByCategorySearchGroupId(int categorySearchGroupId) { throw new NotImplementedException(); }
        /// <summary>Only the options that some product of those vendors has.</summary>
        public SearchOptionCollection GetSearchOptionsByCategorySearchGroupIdVendorIds(int categorySearchGroupId, string vendorIds) { throw new NotImplementedException(); }
    }

    public class SiteService
    {
        /// <summary>Null when no site has that API alias (host:port).</summary>
        public Site GetSiteByApiAlias(string apiAlias) { throw new NotImplementedException(); }
        public SiteParameterCollection GetSiteParameterListBySiteId(int siteId) { throw new NotImplementedException(); }
    }

    public class LocationService
    {
        /// <summary>The country of that ISO code; the US when the code is unknown.</summary>
        public Country GetCountryByIsoCode(string isoCode) { throw new NotImplementedException(); }
    }

    public class LeadService
    {
        /// <summary>The action of that type and name for the most specific content: product, vendor, category, then site; null when none.</summary>
        public ActionInformation GetActionInformation(Dictionary<ContentType, int> contentInfo, ActionType actionType, string actionName) { throw new NotImplementedException(); }
        /// <summary>All actions of those contents.</summary>
        public ActionInformationCollection GetActionInformationCollection(Dictionary<ContentType, int> contentIds, GeoLocation location) { throw new NotImplementedException(); }
    }

    public class ContactService
    {
        public ContactInformationCollection GetVendorContactInformation(ContactEntityType entityType, int entityId, GeoLocation location) { throw new NotImplementedException(); }
    }

    public class MediaService
    {
        /// <summary>URL of the content's image of that size; null when none.</summary>
        public string GetContentImage(Site site, ContentType contentType, int contentId, ThumbImagesSize size) { throw new NotImplementedException(); }
    }

    public class UrlService
    {
        public string GetProductWebsiteUrl(int productId, int manufacturerId, GeoLocation location) { throw new NotImplementedException(); }
    }

    public class ArticleService
    {
        public ProductArticleInformationCollection GetProductArticleCountForArticleTypes(string productIds, string articleTypeIds, GeoLocation location) { throw new NotImplementedException(); }
    }
}
