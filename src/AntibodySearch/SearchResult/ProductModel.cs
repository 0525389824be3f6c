using System.Collections.Generic;
using System.Linq;
using System.Web;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.CompositeEntities;
using MelraDex.Core.Data.Entities;

namespace MelraDex.Web.RESTApi.AntibodySearch.SearchResult
{
	/// <summary>
	/// One grid row: a product with its vendors, related articles and specifications; the
	/// collections are created once and only exposed for filling.
	/// </summary>
	public class ProductModel
	{
		#region Class variables
		private ProductVendorInformationCollection productVendorInformationList = new ProductVendorInformationCollection();
		private ProductArticleInformationCollection productArticleInformationList = new ProductArticleInformationCollection();
		private SpecificationCollection specificationList = new SpecificationCollection();
		#endregion

		#region Public properties
		/// <summary>
		/// Current Product Entity
		/// </summary>
		public Product Product { get; set; }

		/// <summary>
		/// A list of product vendor information
		/// </summary>
		public ProductVendorInformationCollection ProductVendorInformationList
		{
			get { return productVendorInformationList; }
		}

		/// <summary>
		/// A list of related articles information
		/// </summary>
		public ProductArticleInformationCollection ProductArticleInformationList
		{
			get { return productArticleInformationList; }
		}

		/// <summary>
		/// List of product specifications
		/// </summary>
		public SpecificationCollection SpecificationList
		{
			get { return specificationList; }
		}

		/// <summary>
		/// Manufacturer of a product from the list of vendors
		/// </summary>
		public Vendor Manufacturer
		{
			get 
			{
				Vendor manufacturer = null;
				// Only the first vendor flagged as manufacturer is used; null when none is
				// flagged.
				ProductVendorInformation manufacturerInformation = productVendorInformationList.FirstOrDefault(v => v.ProductVendor.IsManufacturer);

				if (manufacturerInformation != null)
					manufacturer = manufacturerInformation.Vendor;

				return manufacturer; 
			}
		}

		/// <summary>
		/// Product vendor information of a manufacturer
		/// </summary>
		public ProductVendorInformation ManufacturerInformation
		{
			get { return productVendorInformationList.FirstOrDefault(v => v.ProductVendor.IsManufacturer); }
		}

		/// <summary>
		/// This indicates that the product is an additional product in featured vendor i.e.
		/// in the time of expansion of featured vendor's product to show additional products
		/// </summary>
		public bool IsAdditionalProduct
		{
			get;
			set;
		}

		/// <summary>
		/// This indicates that the product is a featured product
		/// </summary>
		public bool IsFeaturedProduct
		{
			get;
			set;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Starts with all actions disabled and turns them back on if any vendor's
		/// AllActionsDisabled status resolves to Disable.
		/// </summary>
		public void PopulateActionParameters(MatrixAction matrixAction, ParameterManager parameterManager)
		{
			// LeadEnabled and PrimaryLeadEnabled are not reset here, so a MatrixAction reused from
			// another product keeps true values.
			matrixAction.AllActionsDisabled = true;
			matrixAction.AllActionsDisabledForManufacturer = true;
			matrixAction.AllActionsDisabledForProduct = parameterManager.GetBooleanParameterValue(ContentType.Product, Product.Id, ParameterType.AllProductsActionsDisabled);

			foreach (ProductVendorInformation productVendorInformation in productVendorInformationList)
			{
				// Once any vendor enables leads the flag stays true; later vendors cannot turn it
				// off.
				if (matrixAction.LeadEnabled == false)
				{
					matrixAction.LeadEnabled = productVendorInformation.ProductVendor.LeadEnabled;
				}
				if (matrixAction.PrimaryLeadEnabled == false)
				{
					if(parameterManager.GetBooleanParameterValue(ContentType.Vendor, productVendorInformation.Vendor.Id, ParameterType.PrimaryLead) == true)
					{
						matrixAction.PrimaryLeadEnabled = true;
					}
				}
				// This uses vendor then site, skipping the category level.
				if (parameterManager.GetVendorDisplayStatusParameter(productVendorInformation.Vendor.Id, ParameterType.AllActionsDisabled) == DisplayStatus.Disable)
				{
					if (matrixAction.AllActionsDisabled == true)
					{
						matrixAction.AllActionsDisabled = false;
					}
					// Only a manufacturer vendor whose actions are not disabled clears the
					// manufacturer flag.
					if (productVendorInformation.ProductVendor.IsManufacturer == true)
					{
						matrixAction.AllActionsDisabledForManufacturer = false;
					}
				}
			}
		}
		#endregion
	}
}
