/*
 * Returns search suggestions for a typed prefix, optionally scoped by vendors. Both query values
 * are passed to SearchHelper as read, and the result goes straight into the response body.
 */
using System.Net.Http;
using System.Web.Http;
using MelraDex.Web.RESTApi.Document;
using MelraDex.Web.RESTApi.AntibodySearch;

namespace MelraDex.Web.RESTApi.Controllers
{
    /// <summary>
    /// Search suggestion API controller
    /// </summary>
    public class SuggestController : ControllerBase
    {
        #region Public Methods

        /// <summary>
        /// Handles GET requests for /api/suggest
        /// </summary>
        /// <returns></returns>
        public MainDoc Get()
        {
            var mainDoc = new MainDoc();

            var queryParams = Request.RequestUri.ParseQueryString();

            var prefix = queryParams["prefix"];
            var vendors = queryParams["vendors"];
            // Neither value is checked here, so an absent parameter arrives as null, and 10 is
            // passed as a fixed third argument.
            var response = SearchHelper.GetSearchSuggestions(prefix, vendors, 10);
            mainDoc.Body = response;

            return mainDoc;
        }

        #endregion Public Methods
    }
}
