/*
 * Posts a JSON search body to one index of an Elasticsearch server and deserializes the answer
 * into CategoryProductResultDocument. Search builds the URL from the base address fixed by the
 * constructor. Post sends the body with HttpWebRequest and returns the response text, and ReadBody
 * reads a response stream as UTF-8. Error responses are read too, so their body ends up in the
 * thrown exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using MelraDex.Elastic.Core.QueryBuilders.Document;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelraDex.Elastic.Core
{
    /// <summary>
    /// Sends search requests to an Elasticsearch server over plain HTTP:
    /// POST {url}/{index}/_search?rest_total_hits_as_int=true with a JSON query body.
    /// </summary>
    public class ElasticsearchClient
    {
        /// <summary>
        /// Used both as the request Timeout and as the ReadWriteTimeout for each stream read or
        /// write.
        /// </summary>
        const int TimeoutMilliseconds = 30000;
        readonly string _baseUrl;

        /// <param name="baseUrl">Server address, e.g. http://127.0.0.1:9200</param>
        public ElasticsearchClient(string baseUrl)
        {
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                throw new ArgumentException("The Elasticsearch URL is not set (app setting elasticsearchUrl).", "baseUrl");
            }

            _baseUrl = baseUrl.Trim().TrimEnd('/');
        }

        /// <summary>
        /// Runs a search on one index and maps the response onto the category product documents.
        /// Throws when the server answers with a non-success status; the message carries the body.
        /// </summary>
        public CategoryProductResultDocument Search(string index, JObject query)
        {
            if (string.IsNullOrEmpty(index))
            {
                throw new ArgumentException("The index name is empty.", "index");
            }

            // The index is percent-escaped as one path segment; rest_total_hits_as_int asks for
            // hits.total as a plain number rather than an object.
            string url = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/_search?rest_total_hits_as_int=true", _baseUrl, Uri.EscapeDataString(index));
            // A null query is sent as {}, which Elasticsearch treats as match_all.
            string body = (query ?? new JObject()).ToString(Formatting.None);
            string response = Post(url, body);
            return JsonConvert.DeserializeObject<CategoryProductResultDocument>(response);
        }

        static string Post(string url, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Accept = "application/json";
            request.Timeout = TimeoutMilliseconds;
            request.ReadWriteTimeout = TimeoutMilliseconds;
            // Turns off the Expect: 100-continue handshake so the body goes out with the headers.
            request.ServicePoint.Expect100Continue = false;

            byte[] bytes = Encoding.UTF8.GetBytes(body);
            // The length is the UTF-8 byte count, which differs from the string length for
            // non-ASCII text.
            request.ContentLength = bytes.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(bytes, 0, bytes.Length);
            }

            // Only the response stage is inside the try; an exception while getting or writing the
            // request stream propagates unchanged.
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return ReadBody(response);
                }
            }
            catch (WebException exception)
            {
                HttpWebResponse errorResponse = exception.Response as HttpWebResponse;
                // No response means a transport failure, such as a timeout or a refused
                // connection, so there is no body to report.
                if (errorResponse == null)
                {
                    throw new InvalidOperationException("Elasticsearch request to " + url + " failed: " + exception.Message, exception);
                }

                using (errorResponse)
                {
                    string errorBody = ReadBody(errorResponse);
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                        "Elasticsearch request to {0} failed with status {1} ({2}): {3}",
                        url, (int)errorResponse.StatusCode, errorResponse.StatusDescription, errorBody), exception);
                }
            }
        }

        static string ReadBody(HttpWebResponse response)
        {
            using (Stream stream = response.GetResponseStream())
            {
                if (stream == null)
                {
                    return string.Empty;
                }

                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
