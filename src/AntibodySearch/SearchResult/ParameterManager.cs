/*
 * Resolves display settings for site, category, product and vendor from parameter collections
 * loaded in the constructor. Hierarchical lookups climb product, vendor, category, site, moving up
 * when a level has no entry or holds the numeric form of DisplayStatus.HierarchicalCategory.
 * Values are strings turned into DisplayStatus by Enum.Parse, and the site level ends the chain
 * with None when nothing is set. LoadProductVendorParameters swaps in fresh product and vendor
 * data, so results depend on which ids were loaded last.
 */
using System;
using System.Globalization;
using System.Linq;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Data.Collections.ParameterCollections;
using MelraDex.Core.Data.Entities.Parameters;
using MelraDex.Core.Services;

namespace MelraDex.Web.RESTApi.AntibodySearch.SearchResult
{
	public class ParameterManager
	{
		#region Class variables
		private readonly CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
		private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
		private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
		/// <summary>
		/// Lookups use FirstOrDefault, so when duplicates exist the first matching entry in
		/// collection order wins.
		/// </summary>
		private CategoryParameterCollection _categoryParameters = null;
		private SiteParameterCollection _siteParameters = null;
		private ProductParameterCollection _productParameters = null;
		private VendorParameterCollection _vendorParameters = null;
		#endregion

		#region Constructor
		/// <summary>
		/// Loads all four parameter sets up front; the id strings go to ProductService unchanged.
		/// </summary>
		public ParameterManager(int siteId, int categoryId, string productIds, string vendorIds)
		{
			_siteParameters = _siteService.GetSiteParameterListBySiteId(siteId);
			_categoryParameters = _categoryService.GetCategoryParametersByCategoryId(categoryId);
			_productParameters = _productService.GetProductParameters(productIds);
			_vendorParameters = _productService.GetVendorParameters(vendorIds);
		}

		/// <summary>
		/// Without a category the collection is empty, so category lookups find nothing,
		/// hierarchical chains go straight to site values and GetCategoryParameter returns null.
		/// </summary>
		public ParameterManager(int siteId, string productIds, string vendorIds)
		{
			_siteParameters = _siteService.GetSiteParameterListBySiteId(siteId);
			_categoryParameters = new CategoryParameterCollection();
			_productParameters = _productService.GetProductParameters(productIds);
			_vendorParameters = _productService.GetVendorParameters(vendorIds);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Enum.Parse accepts a member name or numeric string, e.g. "Enable"; null throws
		/// ArgumentNullException and an empty string or unmatched name throws ArgumentException,
		/// which no caller here catches.
		/// </summary>
		private static DisplayStatus GetDisplayStatus(string parameterValue)
		{
			return (DisplayStatus)Enum.Parse(typeof(DisplayStatus), parameterValue);
		}
		#endregion

		#region Hierarchical parameters public methods
		/// <summary>
		/// Uses the vendor's own value unless it is missing or the marker, then defers to the
		/// category and through it the site. Example: no vendor entry and a category value
		/// "Disable" gives Disable.
		/// </summary>
		public DisplayStatus GetHierarchicalVendorDisplayStatusParameter(int vendorId, ParameterType parameterType)
		{
			DisplayStatus displayStatus = DisplayStatus.None;

			VendorParameter vendorParameter = _vendorParameters.FirstOrDefault(p => (p.VendorId == vendorId && p.ParameterType == parameterType));

			// The marker is compared as the enum's integer in invariant culture, so a value stored
			// as the member name is not treated as the marker and is parsed directly.
			if(vendorParameter == null || (vendorParameter !=null && vendorParameter.ParameterValue == ((int)DisplayStatus.HierarchicalCategory).ToString( CultureInfo.InvariantCulture)))
			{
				displayStatus = GetHierarchicalCategoryDisplayStatusParameter(parameterType);
			}
			else
			{
				displayStatus = GetDisplayStatus(vendorParameter.ParameterValue);
			}
			return displayStatus;
		}

		/// <summary>
		/// Top of the chain: a product entry wins unless absent or the marker, then vendorId is
		/// tried, then category, then site.
		/// </summary>
		public DisplayStatus GetHierarchicalProductDisplayStatusParameter(int productId, int vendorId, ParameterType parameterType)
		{
			DisplayStatus displayStatus = DisplayStatus.None;

			ProductParameter productParameter = _productParameters.FirstOrDefault(p => (p.ProductId == productId && p.ParameterType == parameterType));

			if (productParameter == null || (productParameter != null && productParameter.ParameterValue == ((int)DisplayStatus.HierarchicalCategory).ToString(CultureInfo.InvariantCulture)))
			{
				displayStatus = GetHierarchicalVendorDisplayStatusParameter(vendorId, parameterType);
			}
			else
			{
				displayStatus = GetDisplayStatus(productParameter.ParameterValue);
			}

			return displayStatus;
		}

		/// <summary>
		/// Matches ParameterType only, not CategoryId, so the first entry of that type in the
		/// loaded category set is used.
		/// </summary>
		public DisplayStatus GetHierarchicalCategoryDisplayStatusParameter(ParameterType parameterType)
		{
			DisplayStatus displayStatus = DisplayStatus.None;

			CategoryParameter categoryParameter = _categoryParameters.FirstOrDefault(p => (p.ParameterType == parameterType));

			if (categoryParameter == null || (categoryParameter != null && categoryParameter.ParameterValue == ((int)DisplayStatus.HierarchicalCategory).ToString(CultureInfo.InvariantCulture)))
			{
				displayStatus = GetSiteDisplayStatusParameter(parameterType);
			}
			else
			{
				displayStatus = GetDisplayStatus(categoryParameter.ParameterValue);
			}

			return displayStatus;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Unlike the hierarchical vendor lookup, this skips the category level: a missing or
		/// marker value goes straight to the site setting. ProductModel compares its result with
		/// Disable for each vendor.
		/// </summary>
		public DisplayStatus GetVendorDisplayStatusParameter(int vendorId, ParameterType parameterType)
		{
			DisplayStatus displayStatus = DisplayStatus.None;

			VendorParameter vendorParameter = _vendorParameters.FirstOrDefault(p => (p.VendorId == vendorId && p.ParameterType == parameterType));

			if(vendorParameter == null || (vendorParameter != null && vendorParameter.ParameterValue == ((int)DisplayStatus.HierarchicalCategory).ToString(CultureInfo.InvariantCulture)))
			{
				displayStatus = GetSiteDisplayStatusParameter(parameterType);
			}
			else
			{
				displayStatus = GetDisplayStatus(vendorParameter.ParameterValue);
			}
			
			return displayStatus;
		}

		/// <summary>
		/// Any vendor entry is parsed as found, marker included, with no fallback to category or
		/// site; only a missing entry yields defaultStatus.
		/// </summary>
		public DisplayStatus GetVendorDisplayStatusParameter(int vendorId, ParameterType parameterType, DisplayStatus defaultStatus)
		{
			DisplayStatus displayStatus = defaultStatus;

			VendorParameter vendorParameter = _vendorParameters.FirstOrDefault(p => (p.VendorId == vendorId && p.ParameterType == parameterType));

			if (vendorParameter != null)
			{
				displayStatus = GetDisplayStatus(vendorParameter.ParameterValue);
			}

			return displayStatus;
		}

		/// <summary>
		/// Without a site entry the result is DisplayStatus.None.
		/// </summary>
		public DisplayStatus GetSiteDisplayStatusParameter(ParameterType parameterType)
		{
			DisplayStatus displayStatus = DisplayStatus.None;

			SiteParameter siteParameter = _siteParameters.FirstOrDefault(p => (p.ParameterType == parameterType));

			if (siteParameter != null)
				displayStatus = GetDisplayStatus(siteParameter.ParameterValue);

			return displayStatus;
		}
		
		/// <summary>
		/// Returns the raw string, or string.Empty when the site has no entry of this type.
		/// </summary>
		public string GetSiteParameter(ParameterType parameterType)
		{
			string siteParameterValue = string.Empty;

			SiteParameter siteParameter = _siteParameters.FirstOrDefault(p => (p.ParameterType == parameterType));

			if (siteParameter != null)
				siteParameterValue = siteParameter.ParameterValue;

			return siteParameterValue;
		}

		public string GetHierarchicalCategoryParameter(ParameterType parameterType)
		{
			string parameterValue = string.Empty;

			CategoryParameter categoryParameter = _categoryParameters.FirstOrDefault(p => (p.ParameterType == parameterType));

			// Falls back to the site when the category entry is missing or its value is null or
			// empty; unlike the display status lookups there is no marker check.
			if (categoryParameter == null || String.IsNullOrEmpty(categoryParameter.ParameterValue))
			{
				parameterValue = GetSiteParameter(parameterType);
			}
			else
			{
				parameterValue = categoryParameter.ParameterValue;
			}

			return parameterValue;
		}

		public BaseParameter GetCategoryParameter(ParameterType parameterType)
		{
			return _categoryParameters.FirstOrDefault(p => (p.ParameterType == parameterType));
		}

		/// <summary>
		/// True only when a matching entry for the given content type and id parses to Enable;
		/// other content types, missing or empty values and every other status give false, with no
		/// fallback to higher levels.
		/// </summary>
		public bool GetBooleanParameterValue(ContentType contentType, int contentId, ParameterType parameterType)
		{
			bool status = false;

			BaseParameter baseParameter = null;

			switch (contentType)
			{
				case ContentType.Vendor:
					baseParameter = _vendorParameters.FirstOrDefault(p => (p.VendorId == contentId && p.ParameterType == parameterType));
					break;

				case ContentType.Category:
					baseParameter = _categoryParameters.FirstOrDefault(p => (p.CategoryId == contentId && p.ParameterType == parameterType));
					break;

				case ContentType.Product:
					baseParameter = _productParameters.FirstOrDefault(p => (p.ProductId == contentId && p.ParameterType == parameterType));
					break;

			}

			if (baseParameter != null && !string.IsNullOrEmpty(baseParameter.ParameterValue))
			{
				DisplayStatus displayStatus = GetDisplayStatus(baseParameter.ParameterValue);

				if (displayStatus == DisplayStatus.Enable)
				{
					status = true;
				}
			}

			return status;
		}

		/// <summary>
		/// Caution: Modification in Matrix result set requires this method call if it is not utilizing lazy loading functionality
		/// </summary>
		public void LoadProductVendorParameters(string productIds, string vendorIds)
		{
			// Replaces both collections outright, so entries for ids missing from the new lists
			// are no longer found; category and site data stay as loaded.
			_productParameters = _productService.GetProductParameters(productIds);
			_vendorParameters = _productService.GetVendorParameters(vendorIds);
		}
		#endregion
	}
}
