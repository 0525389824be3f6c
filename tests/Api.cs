/*
 * Sends real, blocking HTTP requests to the API base URL set in the apiUrl app setting, and every
 * test class goes through it. Send returns the whole response, Status returns only its status
 * code, and Get checks for 200 and then parses the body as a JSON object. Tests stay synchronous
 * because each call waits on .Result.
 */
using System.Configuration;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace MelraDex.Web.RESTApi.Tests
{
    /// <summary>
    /// Sends real HTTP requests to the program started by run.sh.
    /// </summary>
    public static class Api
    {
        /// <summary>
        /// One client is shared by all requests from all test classes.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        public static HttpResponseMessage Send(HttpMethod method, string path, string host = null, string body = null)
        {
            // The path is appended to the configured base URL as it stands, so it must begin with
            // a slash and carry its own query string.
            var request = new HttpRequestMessage(method, ConfigurationManager.AppSettings["apiUrl"] + path);
            if (host != null)
            {
                // Overriding the Host header lets a test reach the same server under another site
                // name.
                request.Headers.Host = host;
            }
            if (body != null)
            {
                request.Content = new StringContent(body, System.Text.Encoding.UTF8, "application/json");
            }
            return Client.SendAsync(request).Result;
        }

        public static HttpStatusCode Status(string path)
        {
            return Send(HttpMethod.Get, path).StatusCode;
        }

        /// <summary>
        /// GETs the path, expecting 200, and parses the answer.
        /// </summary>
        public static JObject Get(string path)
        {
            var response = Send(HttpMethod.Get, path);
            var text = response.Content.ReadAsStringAsync().Result;
            // The message holds the path, the status and the body text, so a failed request shows
            // the server's error; parsing comes only after this check, so an error body is never
            // parsed.
            Xunit.Assert.True(response.StatusCode == HttpStatusCode.OK, path + " gave " + response.StatusCode + ": " + text);
            return JObject.Parse(text);
        }
    }
}
