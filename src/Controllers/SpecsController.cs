/*
 * Exposes spec data for the current site. GET returns specs newer than a Unix timestamp, in pages
 * set by limit and offset. POST stores citation data sent as JSON. GET rejects a missing or
 * malformed timestamp, limit or offset with a 400. POST answers 201 with a small status object, or
 * logs the exception and throws a 500 that carries the error message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelraDex.Core;
using MelraDex.Core.Data.Collections;
using MelraDex.Core.Data.Entities;
using MelraDex.Core.Helpers;
using MelraDex.Web.RESTApi.Document;
using MelraDex.Web.RESTApi.Specification.SpecResult;

namespace MelraDex.Web.RESTApi.Controllers
{
    public class SpecsController : ControllerBase
    {
        #region Member Variables

        /// <summary>
        /// One data manager is created per controller instance and shared by GET and POST.
        /// </summary>
        private SpecsDataManager _dataManager = new SpecsDataManager();

        #endregion Member Variables

        #region Public Methods

        /// <summary>
        /// Handles GET requests for /api/specs
        /// </summary>
        /// <returns></returns>
        public MainDoc Get()
        {
            DateTime unixTimeStamp;
            var mainDoc = new MainDoc();

            // Get request parameters
            var queryParams = Request.RequestUri.ParseQueryString();

            // Verify time stamp
            var timeStampStr = queryParams["timeStamp"];
            // The timestamp is parsed as a double, so a fractional value is accepted before it is
            // converted to a DateTime.
            if (double.TryParse(timeStampStr, out var timeStamp))
            {
                unixTimeStamp = DateTimeHelper.ConvertFromUnixTimestamp(timeStamp);
            }
            else
            {
                var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid time stamp");
                throw new HttpResponseException(exceptionResponse);
            }

            // Verify limit
            var limitStr = queryParams["limit"];
            // Unlike the reviews endpoint, limit and offset are required here and have no default.
            if (!int.TryParse(limitStr, out var limit))
            {
                var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid limit");
                throw new HttpResponseException(exceptionResponse);
            }

            // Verify offset
            var offsetStr = queryParams["offset"];
            if (!int.TryParse(offsetStr, out var offset))
            {
                var exceptionResponse = GetResponseException(HttpStatusCode.BadRequest, "Invalid offset");
                throw new HttpResponseException(exceptionResponse);
            }

            // Specs are restricted to the site that ContextHandler placed on SiteContext for this
            // request.
            var response = _dataManager.GetSpecList(unixTimeStamp, SiteContext.Current.Site.Id, limit, offset);

            // Add response to main document
            mainDoc.Body = response.Body;
            mainDoc.Header = response.Header;

            return mainDoc;
        }

        /// <summary>
        /// Handles POST requests for /api/specs
        /// </summary>
        /// <returns></returns>
        public HttpResponseMessage Post([FromBody]dynamic body)
        {
            try
            {
                // The dynamic body is serialized back to JSON and read again as citation
                // collections keyed by integer, and UnixDateTimeConverter reads dates as seconds
                // since the Unix epoch; bad JSON or non-integer keys throw into the catch below.
                Dictionary<int, CitationCollection> citationData = JsonConvert.DeserializeObject<Dictionary<int, CitationCollection>>(JsonConvert.SerializeObject(body), new UnixDateTimeConverter());

                _dataManager.SaveCitations(citationData);
                Dictionary<string, string> dictionaryMessage = new Dictionary<string, string>
                {
                    {
                        "status",
                        "true"
                    }
                };
                // The "Citations created" content is replaced on the next line, so clients receive
                // a JSON object whose status is "true".
                var response = Request.CreateResponse(HttpStatusCode.Created, "Citations created");
                response.Content = new ObjectContent(typeof(Dictionary<string, string>), dictionaryMessage,
                    new JsonMediaTypeFormatter());
                return response;
            }
            catch (Exception ex)
            {
                Dictionary<string, string> dictionaryMessage = new Dictionary<string, string>
                {
                    {
                        "status",
                        "false"
                    },
                    {
                        "error",
                        ex.Message
                    }
                };
                // The exception is logged before the 500 response is built.
                Log.Error(ex);
                var response = Request.CreateErrorResponse(HttpStatusCode.InternalServerError, "Error Occured");
                response.Content = new ObjectContent(typeof(Dictionary<string, string>), dictionaryMessage,
                    new JsonMediaTypeFormatter());
                // Throwing HttpResponseException sends this prepared 500 response as it is.
                throw new HttpResponseException(response);
            }
        }

        #endregion Public Methods
    }
}
