/*
 * Answers CORS preflight requests itself. An OPTIONS request that carries an Origin header gets an
 * empty 200 response at once, while every other request continues down the pipeline.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace MelraDex.Web.RESTApi.Handlers
{
    /// <summary>
    /// Preflight request handler to enable CORS
    /// </summary>
    public class PreflightRequestsHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The method is compared case-sensitively with "OPTIONS", and an OPTIONS request
            // without an Origin header is passed on.
            if (request.Headers.Contains("Origin") && request.Method.Method.Equals("OPTIONS"))
            {
                var response = new HttpResponseMessage { StatusCode = HttpStatusCode.OK };
                var tcs = new TaskCompletionSource<HttpResponseMessage>();
                tcs.SetResult(response);
                return tcs.Task;
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}
