using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace MelraDex.Web.RESTApi.Controllers
{
    /// <summary>
    /// Base of the API controllers.
    /// </summary>
    public abstract class ControllerBase : ApiController
    {
        /// <summary>
        /// The error answer that a controller throws in an HttpResponseException.
        /// </summary>
        protected HttpResponseMessage GetResponseException(HttpStatusCode statusCode, string message)
        {
            return Request.CreateErrorResponse(statusCode, message);
        }
    }
}
