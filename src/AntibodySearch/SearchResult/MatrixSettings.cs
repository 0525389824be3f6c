using System.Collections.Generic;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Web.RESTApi.AntibodySearch.SearchResult
{
	/// <summary>
	/// Display and search options for one result grid request; every flag defaults to false, every
	/// number to 0 and every string to null.
	/// </summary>
	public class MatrixSettings
	{
		#region Class variables
		private Category _category = null;
		/// <summary>
		/// StartIndex and EndIndex are stored as given; nothing here checks that start is not after
		/// end or that either is in range.
		/// </summary>
		private int _startIndex = 0;
		private int _endIndex = 0;
		/// <summary>
		/// Null means no single-vendor filter, which is different from a vendor id of 0.
		/// </summary>
		private int? _vendorId = null;
		/// <summary>
		/// Paging values start at 0 and are not checked, so a caller must set a page size above 0
		/// before dividing by it.
		/// </summary>
		private int _currentPageNumber = 0;
		private int _numberOfRecordsPerPage = 0;
		private int _allSpecificationDisplayLength = 0;
		private int _searchAspectId = 0;
		private bool _directClickThrough = false;
		private bool _showCatalogNumber = false;
		private bool _showAllProductsAction = false;
		private bool _showCheckBoxes = false;
		private bool _showManufacturer = false;
		private bool _showSpecifications = false;
		private bool _showLinkToItemDetailPage = false;
		private bool _showImages = false;
		private bool _showImagesForFeatured = false;
		private bool _showVendorSpecifications = false;
		private bool _showRelatedArticles = false;
		private bool _showPrices = false;
		private bool _showModelCount = false;
		private bool _enableFullTextSearch = false;
		private bool _enableElasticSearch = false;
		private bool _enableSqlElasticSearch = false;
		private bool _enableThriftElasticSearch = false;
		private bool _disableLocalizationFilter = false;
		private bool _productsAvailableWithAction = false;
		/// <summary>
		/// Left at the enum's zero value unless set; MatrixConstants.DefaultThumbImageSize is
		/// Medium.
		/// </summary>
		private ThumbImagesSize _thumbImageSize;
		private string _checkBoxAlignment;
		private string _sortBy;
		private string _sortOrderBy;
		/// <summary>
		/// Only meaningful when SortBy selects a specification; otherwise it stays 0.
		/// </summary>
		private int _sortBySpecificationTypeId;
		private string _blankSpecificationText;
		private string _primaryLeadActionText;
		private string _secondaryLeadActionText;
		private string _actionsTurnedOffText;
		private string _directClickThroughActionText;
		/// <summary>
		/// Comma separated id lists are kept as raw strings and are parsed elsewhere, so spacing
		/// and empty entries are not normalised here.
		/// </summary>
		private string _filterVendorIds;
		private string _filterRelatedArticlesByArticleTypeIds;
		private string _searchText;
		private string _selectedItemsActionText;
		private string _searchOptionIds;
		/// <summary>
		/// Switches between the compressed and non compressed vendor layouts described on the
		/// property.
		/// </summary>
		private bool _vendorCompressionEnabled = false;
		/// <summary>
		/// Null until set; callers must handle a missing list as well as an empty one.
		/// </summary>
		private List<int> _featuredVendors;
		#endregion

		#region Public properties
		/// <summary>
		/// Category of products to be shown on matrix control
		/// </summary>
		public Category Category
		{
			get { return _category; }
			set { _category = value; }
		}

		/// <summary>
		/// Start index to be shown in search results
		/// </summary>
		public int StartIndex
		{
			get { return _startIndex; }
			set { _startIndex = value; }
		}

		/// <summary>
		/// End index to be shown in search results
		/// </summary>
		public int EndIndex
		{
			get { return _endIndex; }
			set { _endIndex = value; }
		}

		/// <summary>
		/// Vendor id to filter out products of particular vendor
		/// </summary>
		public int? VendorId
		{
			get { return _vendorId; }
			set { _vendorId = value; }
		}

		/// <summary>
		/// Current page number in case of paging
		/// </summary>
		public int CurrentPageNumber
		{
			get { return _currentPageNumber; }
			set { _currentPageNumber = value; }
		}

		/// <summary>
		/// Maximum number of products to be shown on per page
		/// </summary>
		public int NumberOfRecordsPerPage
		{
			get { return _numberOfRecordsPerPage; }
			set { _numberOfRecordsPerPage = value; }
		}

		/// <summary>
		/// Maximum number of characters to show in specification tooltip
		/// </summary>
		public int AllSpecificationDisplayLength
		{
			get { return _allSpecificationDisplayLength; }
			set { _allSpecificationDisplayLength = value; }
		}

		/// <summary>
		/// Search aspect id belonging to the product's category
		/// </summary>
		public int SearchAspectId
		{
			get { return _searchAspectId; }
			set { _searchAspectId = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if direct clickthrough action to be present or not
		/// </summary>
		public bool DirectClickThrough
		{
			get { return _directClickThrough; }
			set { _directClickThrough = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if catalog number to be shown or not
		/// </summary>
		public bool ShowCatalogNumber
		{
			get { return _showCatalogNumber; }
			set { _showCatalogNumber = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if "All Products" action to be shown or not
		/// </summary>
		public bool ShowAllProductsAction
		{
			get { return _showAllProductsAction; }
			set { _showAllProductsAction = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if checkboxes should be shown or not
		/// </summary>
		public bool ShowCheckBoxes
		{
			get { return _showCheckBoxes; }
			set { _showCheckBoxes = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if manufacturer should be shown or not
		/// </summary>
		public bool ShowManufacturer
		{
			get { return _showManufacturer; }
			set { _showManufacturer = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if specifications should be shown or not
		/// </summary>
		public bool ShowSpecifications
		{
			get { return _showSpecifications; }
			set { _showSpecifications = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if link to detail page action should be present or not
		/// </summary>
		public bool ShowLinkToItemDetailPage
		{
			get { return _showLinkToItemDetailPage; }
			set { _showLinkToItemDetailPage = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if images should be shown or not
		/// </summary>
		public bool ShowImages
		{
			get { return _showImages; }
			set { _showImages = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if images of featured products should be shown or not
		/// </summary>
		public bool ShowImagesForFeatured
		{
			get { return _showImagesForFeatured; }
			set { _showImagesForFeatured = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if vendor specifications should be shown or not
		/// </summary>
		public bool ShowVendorSpecifications
		{
			get { return _showVendorSpecifications; }
			set { _showVendorSpecifications = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if related articles should be shown or not
		/// </summary>
		public bool ShowRelatedArticles
		{
			get { return _showRelatedArticles; }
			set { _showRelatedArticles = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if product prices should be shown or not
		/// </summary>
		public bool ShowPrices
		{
			get { return _showPrices; }
			set { _showPrices = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if product model count should be shown or not
		/// </summary>
		public bool ShowModelCount
		{
			get { return _showModelCount; }
			set { _showModelCount = value; }
		}

		/// <summary>
		/// Enables each search tokens to be searched as following:
		/// <para> Search Token OR Search Token* OR BeahvioralTokenGenerator.LikeWild + Search Token + Search Token* + BeahvioralTokenGenerator.LikeWild </para>
		/// <para> This parameter can only be enabled on text search also known as keyword search </para>
		/// <para> Set this option only if enable full text search is set </para>
		/// </summary>
		public bool EnableFullTextSearch
		{
			get { return _enableFullTextSearch; }
			set { _enableFullTextSearch = value; }
		}

		/// <summary>
		/// Enables elastic search for search tokens given
		/// </summary>
		public bool EnableElasticSearch
		{
			get { return _enableElasticSearch; }
			set { _enableElasticSearch = value; }
		}

		/// <summary>
		/// Enables elastic search for each search tokens and utilize SQL search result
		/// </summary>
		public bool EnableSqlElasticSearch
		{
			get { return _enableSqlElasticSearch; }
			set { _enableSqlElasticSearch = value; }
		}

		/// <summary>
		/// Enables thrift elastic search for each search tokens and utilize SQL search result
		/// </summary>
		public bool EnableThriftElasticSearch
		{
			get { return _enableThriftElasticSearch; }
			set { _enableThriftElasticSearch = value; }
		}

		/// <summary>
		/// Disables Language Translation filter for search option bar
		/// </summary>
		public bool DisableLocalizationFilter
		{
			get { return _disableLocalizationFilter; }
			set { _disableLocalizationFilter = value; }
		}

		/// <summary>
		/// Boolean parameter to determine if any product actions are available
		/// to render events specific to browser
		/// </summary>
		public bool ProductsAvailableWithAction
		{
			get { return _productsAvailableWithAction; }
			set { _productsAvailableWithAction = value; }
		}

		/// <summary>
		/// Thumb image size of the product
		/// </summary>
		public ThumbImagesSize ThumbImageSize
		{
			get { return _thumbImageSize; }
			set { _thumbImageSize = value; }
		}

		/// <summary>
		/// Checkbox column alignment to be used, on the left hand side or right hand side
		/// </summary>
		public string CheckBoxAlignment
		{
			get { return _checkBoxAlignment; }
			set { _checkBoxAlignment = value; }
		}

		/// <summary>
		/// Sort option column name to sort by
		/// </summary>
		public string SortBy
		{
			get { return _sortBy; }
			set { _sortBy = value; }
		}

		/// <summary>
		/// Sort order by column name: ASC | DESC
		/// </summary>
		public string SortOrderBy
		{
			get { return _sortOrderBy; }
			set { _sortOrderBy = value; }
		}

		/// <summary>
		/// If sort option is set to Specification then specificationTypeId is required to filter specifications
		/// </summary>
		public int SortBySpecificationTypeId
		{
			get { return _sortBySpecificationTypeId; }
			set { _sortBySpecificationTypeId = value; }
		}

		/// <summary>
		/// Default text to render if specification value is blank
		/// </summary>
		public string BlankSpecificationText
		{
			get { return _blankSpecificationText; }
			set { _blankSpecificationText = value; }
		}

		/// <summary>
		/// Text to render above primary lead link on search result matrix
		/// </summary>
		public string PrimaryLeadActionText
		{
			get { return _primaryLeadActionText; }
			set { _primaryLeadActionText = value; }
		}

		/// <summary>
		/// Text to render above secondary lead link on search result matrix
		/// </summary>
		public string SecondaryLeadActionText
		{
			get { return _secondaryLeadActionText; }
			set { _secondaryLeadActionText = value; }
		}

		/// <summary>
		/// Text to render in place of link text for a vendor that has no actions available to him
		/// </summary>
		public string ActionsTurnedOffText
		{
			get { return _actionsTurnedOffText; }
			set { _actionsTurnedOffText = value; }
		}

		/// <summary>
		/// Text to render above direct clickthrough link on search result matrix
		/// </summary>
		public string DirectClickThroughActionText
		{
			get { return _directClickThroughActionText; }
			set { _directClickThroughActionText = value; }
		}

		/// <summary>
		/// It will take comma seperated vendor ids
		/// </summary>
		public string FilterVendorIds
		{
			get { return _filterVendorIds; }
			set { _filterVendorIds = value; }
		}

		/// <summary>
		/// It will take comma seperated article type ids
		/// Please note that this id takes primarily BioArticle type ids
		/// </summary>
		public string FilterRelatedArticlesByArticleTypeIds
		{
			get { return _filterRelatedArticlesByArticleTypeIds; }
			set { _filterRelatedArticlesByArticleTypeIds = value; }
		}

		/// <summary>
		/// If given any text, it will be considered as query + (condition on SearchOptionIds)
		/// </summary>
		public string SearchText
		{
			get { return _searchText; }
			set { _searchText = value; }
		}

		/// <summary>
		/// Text to be rendered in send to action button
		/// </summary>
		public string SelectedItemsActionText
		{
			get { return _selectedItemsActionText; }
			set { _selectedItemsActionText = value; }
		}

		/// <summary>
		/// It will take comma seperated aspect ids
		/// </summary>
		public string SearchOptionIds
		{
			get { return _searchOptionIds; }
			set { _searchOptionIds = value; }
		}

		/// <summary>
		/// Vendor compression feature will have two versions:
		/// 1) non compressed (default): o-schema.product -> o-schema.product-vendor -> o-schema.vendor
		/// 2) compressed: o-schema.product-vendor -> o-schema.vendor
		/// </summary>
		public bool VendorCompressionEnabled
		{
			get { return _vendorCompressionEnabled; }
			set { _vendorCompressionEnabled = value; }
		}

		/// <summary>
		/// X-Schema updates: Featured Vendors can be passed to sort matrix
		/// </summary>
		public List<int> FeaturedVendors
		{
			get { return _featuredVendors; }
			set { _featuredVendors = value; }
		}
		#endregion
	}
}
