/*
 * Small service classes that each create their own data access object and forward calls to it.
 * Where callers pass comma-separated id strings, these are turned into integer arrays via
 * StringHelper on the way, so entries that are not integers are dropped. A few methods add a rule
 * of their own: LocationService falls back to the US country, MediaService returns null without a
 * site, and LeadService and UrlService take only the first action from the list that LeadDao
 * returns.
 */
using System.Collections.Generic;
using System.Linq;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Collections.ParameterCollections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Dao.Implementations;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Helpers;

namespace MelraDex.Core.Services
{
    public class CategoryService
    {
        private readonly CategoryDao _categoryDao = new CategoryDao();

        /// <summary>Null when there is no such category.</summary>
        public Category GetById(int categoryId)
        {
            return _categoryDao.GetById(categoryId);
        }

        public CategoryParameterCollection GetCategoryParametersByCategoryId(int categoryId)
        {
            return _categoryDao.GetCategoryParameters(categoryId);
        }
    }

    public class SearchCategoryService
    {
        private readonly SearchCategoryDao _searchCategoryDao = new SearchCategoryDao();

        public CategorySearchAspectCollection GetSearchAspectsByCategoryId(int categoryId)
        {
            return _searchCategoryDao.GetSearchAspectsByCategoryId(categoryId);
        }

        public CategorySearchAspectContentCollection GetSearchAspectContentsBySearchAspectId(int searchAspectId)
        {
            return _searchCategoryDao.GetSearchAspectContents(searchAspectId);
        }

        public CategorySearchGroupCollection GetCategorySearchGroupsByCategoryId(int categoryId)
        {
            return _searchCategoryDao.GetCategorySearchGroups(categoryId);
        }

        public SearchGroup GetSearchGroup(int searchGroupId)
        {
            return _searchCategoryDao.GetSearchGroup(searchGroupId);
        }

        /// <summary>Null when there is no such option.</summary>
        public SearchOption GetSearchOption(int searchOptionId)
        {
            return _searchCategoryDao.GetSearchOption(searchOptionId);
        }

        public SearchOptionCollection GetSearchOptionsByCategorySearchGroupId(int categorySearchGroupId)
        {
            // Passes null as the vendor filter, unlike the VendorIds overload below, which passes
            // the parsed vendor ids.
            return _searchCategoryDao.GetSearchOptionsByCategorySearchGroupId(categorySearchGroupId, null);
        }

        /// <summary>Only the options that some product of those vendors has.</summary>
        public SearchOptionCollection GetSearchOptionsByCategorySearchGroupIdVendorIds(int categorySearchGroupId, string vendorIds)
        {
            // Entries that are not integers are dropped, so "5,x" passes only vendor 5. A null or
            // empty string gives an empty array, not null.
            return _searchCategoryDao.GetSearchOptionsByCategorySearchGroupId(categorySearchGroupId, StringHelper.GetIntegerListFromCommaSeparatedList(vendorIds).ToArray());
        }
    }

    public class SiteService
    {
        private readonly SiteDao _siteDao = new SiteDao();

        /// <summary>Null when no site has that API alias (host:port).</summary>
        public Site GetSiteByApiAlias(string apiAlias)
        {
            return _siteDao.GetSiteByApiAlias(apiAlias);
        }

        public SiteParameterCollection GetSiteParameterListBySiteId(int siteId)
        {
            return _siteDao.GetSiteParameters(siteId);
        }
    }

    public class LocationService
    {
        /// <summary>
        /// Used only when the requested ISO code finds no country.
        /// </summary>
        private const string DefaultIsoCode = "US";
        private readonly CountryDao _countryDao = new CountryDao();

        /// <summary>The country of that ISO code; the US when the code is unknown.</summary>
        public Country GetCountryByIsoCode(string isoCode)
        {
            // A second query runs only when the first returns null. If the US is also missing, the
            // result is null.
            return _countryDao.GetCountryByIsoCode(isoCode) ?? _countryDao.GetCountryByIsoCode(DefaultIsoCode);
        }
    }

    public class LeadService
    {
        private readonly LeadDao _leadDao = new LeadDao();

        /// <summary>The action of that type and name for the most specific content: product, vendor, category, then site; null when none.</summary>
        public ActionInformation GetActionInformation(Dictionary<ContentType, int> contentInfo, ActionType actionType, string actionName)
        {
            // Takes the first action GetActions returns; an empty result gives null.
            return _leadDao.GetActions(contentInfo, actionType, actionName).FirstOrDefault();
        }

        /// <summary>All actions of those contents.</summary>
        public ActionInformationCollection GetActionInformationCollection(Dictionary<ContentType, int> contentIds, GeoLocation location)
        {
            // Passes null for both the action type and the name, unlike GetActionInformation.
            return _leadDao.GetActions(contentIds, null, null);
        }
    }

    public class ContactService
    {
        private readonly ContentDao _contentDao = new ContentDao();

        public ContactInformationCollection GetVendorContactInformation(ContactEntityType entityType, int entityId, GeoLocation location)
        {
            return _contentDao.GetContactInformation(entityType, entityId);
        }
    }

    public class MediaService
    {
        private readonly ContentDao _contentDao = new ContentDao();

        /// <summary>URL of the content's image of that size; null when none.</summary>
        public string GetContentImage(Site site, ContentType contentType, int contentId, ThumbImagesSize size)
        {
            // Without a site, no query runs and the result is null.
            return site == null ? null : _contentDao.GetImageUrl(site.Id, contentType, contentId, size);
        }
    }

    public class UrlService
    {
        private readonly LeadDao _leadDao = new LeadDao();

        public string GetProductWebsiteUrl(int productId, int manufacturerId, GeoLocation location)
        {
            // The dictionary is keyed by content type, so it holds one product id and one vendor
            // id, both given to the same GetActions call.
            var contents = new Dictionary<ContentType, int> { { ContentType.Product, productId }, { ContentType.Vendor, manufacturerId } };
            var action = _leadDao.GetActions(contents, ActionType.Website, null).FirstOrDefault();
            // Null when no Website action comes back for either content; otherwise the URL of the
            // first action's ActionUrl.
            return action == null ? null : action.ActionUrl.Url;
        }
    }

    public class ArticleService
    {
        private readonly ContentDao _contentDao = new ContentDao();

        public ProductArticleInformationCollection GetProductArticleCountForArticleTypes(string productIds, string articleTypeIds, GeoLocation location)
        {
            // Both strings are parsed the same way. For example, productIds "10,11" and
            // articleTypeIds "2" become the arrays [10, 11] and [2].
            return _contentDao.GetProductArticleCounts(StringHelper.GetIntegerListFromCommaSeparatedList(productIds).ToArray(), StringHelper.GetIntegerListFromCommaSeparatedList(articleTypeIds).ToArray());
        }
    }
}
