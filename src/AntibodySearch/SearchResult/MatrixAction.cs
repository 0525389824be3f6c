/*
 * Holds the action flags and website link for one product row;
 * ProductModel.PopulateActionParameters fills the lead and disable flags, which start false until
 * set.
 */
using System.Web;

namespace MelraDex.Web.RESTApi.AntibodySearch.SearchResult
{
	public class MatrixAction
	{
		#region Public Properties
		public bool LeadEnabled
		{
			get;
			set;
		}
		public bool PrimaryLeadEnabled
		{
			get;
			set;
		}
		public bool AllActionsDisabled
		{
			get;
			set;
		}
		public bool AllActionsDisabledForProduct
		{
			get;
			set;
		}
		public bool AllActionsDisabledForManufacturer
		{
			get;
			set;
		}
		public string ProductWebsiteUrl
		{
			get;
			set;
		}
		#endregion
	}
}
