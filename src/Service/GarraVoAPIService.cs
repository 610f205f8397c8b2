/*
 * Sends authenticated HTTP requests to a remote REST API and hands the raw response back to
 * subclasses and callers to parse. Each request method joins a relative path onto one base URL and
 * attaches the same credential and caching headers. It then sends through the instance's single
 * HttpClient and throws ArgumentException on any non-success status, so callers only receive
 * successful responses. GetRequest sends no body, Post sends a JSON string, and
 * PostFormDataRequest sends a form-encoded body.
 */
using Biding.Database.DTO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public class GarraVoAPIService
    {
        /// <summary>
        /// Created once per instance in the constructor and reused for every request that instance
        /// or a subclass sends.
        /// </summary>
        protected readonly HttpClient HttpClient;
        /// <summary>
        /// The base URL and both credential values are read from environment variables once, when
        /// the type is first used, and fall back to built-in defaults if a variable is unset; later
        /// changes to the environment are not seen.
        /// </summary>
        private static readonly string ClientBaseURL = Environment.GetEnvironmentVariable("GARRAVO_API_URL") ?? "https://www.garravo.com/REST/";
        private static readonly string email = Environment.GetEnvironmentVariable("GARRAVO_API_EMAIL") ?? "api.user@example.com";
        private static readonly string password = Environment.GetEnvironmentVariable("GARRAVO_API_SECRETKEY") ?? "YOUR_SECRET_KEY";

        public GarraVoAPIService() {
            HttpClient = new HttpClient();
        }

        public async Task<HttpResponseMessage> GetRequest(string url) {
            string endpointPath;
            HttpRequestMessage message;
            HttpResponseMessage resultMessage;

            // Plain concatenation with no separator added, so for url "stats" the endpoint is the
            // base immediately followed by stats.
            endpointPath = ClientBaseURL + url;
            // Header names come from HttpRequestHeader member names via ToString, so a header goes
            // out under the member name, for example CacheControl; email and secretkey carry the
            // credentials on every call.
            message = new HttpRequestMessage(HttpMethod.Get, endpointPath)
            {
                Headers =
                {
                    { HttpRequestHeader.Accept.ToString(), "application/json" },
                    { "email", email },
                    { "secretkey", password },
                    { HttpRequestHeader.CacheControl.ToString(), "no-cache" }
                },
            };

            resultMessage = await HttpClient.SendAsync(message);
            // The exception carries the full endpoint and status code; the body of a failed
            // response is not read.
            if (!resultMessage.IsSuccessStatusCode)
            {
                throw new ArgumentException("The path " + endpointPath + " gets the following status code: " + resultMessage.StatusCode);
            }
            return resultMessage;
        }

        public async Task<HttpResponseMessage> Post(string url, string datas) {
            string endpointPath;
            HttpRequestMessage message;
            HttpResponseMessage resultMessage;

            endpointPath = ClientBaseURL + url;
            message = new HttpRequestMessage(HttpMethod.Post, endpointPath)
            {
                Headers =
                {
                    { HttpRequestHeader.Accept.ToString(), "application/json" },
                    { "email", email },
                    { "secretkey", password },
                    { HttpRequestHeader.ContentType.ToString(), "multipart/form-data" },
                    { HttpRequestHeader.CacheControl.ToString(), "no-cache" }
                },
                Method = HttpMethod.Post
            };
            // A null or empty string sends the POST with no body; otherwise the text goes as UTF-8
            // with a JSON media type.
            if (!string.IsNullOrEmpty(datas))
                message.Content = new StringContent(datas, Encoding.UTF8, "application/json");

            resultMessage = await HttpClient.SendAsync(message);
            if (!resultMessage.IsSuccessStatusCode)
            {
                throw new ArgumentException("The path " + endpointPath + " gets the following status code: " + resultMessage.StatusCode);
            }
            return resultMessage;
        }

        public async Task<HttpResponseMessage> PostFormDataRequest(string url, Dictionary<string, string> formDatas = null) {
            string endpointPath;
            HttpRequestMessage message;
            HttpResponseMessage resultMessage;

            endpointPath = ClientBaseURL + url;
            message = new HttpRequestMessage(HttpMethod.Post, endpointPath)
            {
                Headers =
                {
                    { HttpRequestHeader.Accept.ToString(), "application/json" },
                    { "email", email },
                    { "secretkey", password },
                    { HttpRequestHeader.ContentType.ToString(), "multipart/form-data" },
                    { HttpRequestHeader.CacheControl.ToString(), "no-cache" }
                },
                Method = HttpMethod.Post
            };
            // A null dictionary sends no body, while an empty dictionary still sends an empty
            // form-encoded body.
            if (formDatas != null)
                message.Content = new FormUrlEncodedContent(formDatas);

            resultMessage = await HttpClient.SendAsync(message);
            if (!resultMessage.IsSuccessStatusCode)
            {
                throw new ArgumentException("The path " + endpointPath + " gets the following status code: " + resultMessage.StatusCode);
            }
            return resultMessage;
        }
    }
}
