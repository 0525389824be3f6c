/*
 * Gathers fixed texts, keys and defaults for the search result matrix in one class that cannot be
 * instantiated; the sort entries come in pairs of a display label and a separate sort value.
 */
using System.Linq;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Web.RESTApi.AntibodySearch.SearchResult
{
	public sealed class MatrixConstants
	{
		/// <summary>
		/// Private so no instance can be made; members are reached through the class name.
		/// </summary>
		private MatrixConstants()
		{
		}

		#region Constants
		public const string PageNumberKey = "page";
		public const string SelectAllText = "Select All";
		public const string SelectNoneText = "Select None";
		/// <summary>
		/// Two pairs differ between label and sort value, "Item Name" with "Product" and "Company
		/// Name" with "Vendor", while Price and Relevancy use one text for both.
		/// </summary>
		public const string ItemNameSortDisplayName = "Item Name";
		public const string ItemNameSortText = "Product";
		public const string CompanyNameSortDisplayName = "Company Name";
		public const string CompanyNameSortText = "Vendor";
		public const string PriceSortDisplayName = "Price";
		public const string PriceSortText = "Price";
		public const string RelevancySortDisplayName = "Relevancy";
		public const string RelevancySortText = "Relevancy";
		public const string TopMessage = "Select up to 5 products from below to compare or request more information.";
		public const string BottomMessage = "Select up to 5 products from above to compare or request more information.";
		public const string ContentArticleControlPath = "~/Modules/Article/ContentArticleList.ascx";
		public const ThumbImagesSize DefaultThumbImageSize = ThumbImagesSize.Medium;

		public const string PrimaryLeadActionText = "Get Quote";
		public const string DirectClickThroughActionText = "Request Info";
		public const string SelectedItemsActionText = "Get Quote";
		public const string SecondaryLeadActionText = "Get Quote";
		#endregion
	}
}
