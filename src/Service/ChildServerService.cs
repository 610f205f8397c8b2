/*
 * Sends a synchronization GET request to each tag server in a fixed list, one after another, using
 * Basic authentication. Target addresses can be redirected through the TAG_SERVERS_URL environment
 * variable. Credentials come from CHILD_SERVER_CREDENTIALS, with a built-in fallback string when
 * that variable is unset. Each request is wrapped in its own try block, so a failure on one server
 * does not stop the loop from reaching the rest.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public class ChildServerService : IChildServerService
    {
        public ChildServerService() { 
            
        }

        /// <summary>
        /// All requests share one HttpClient that is created for this call and disposed after the
        /// loop. The method reports nothing about which servers answered successfully.
        /// </summary>
        public async Task RefreshTags()
        {
            HttpClient HttpClient = new();
            string[] urls =
            {
                "https://tag-eu-1.api.adserver.example/api/public/Synchronization/UpdateSiteFormats",
                "https://tag-eu-2.api.adserver.example/api/public/Synchronization/UpdateSiteFormats",
                "https://tag-eu-3.api.adserver.example/api/public/Synchronization/UpdateSiteFormats",
                "https://tag-eu-4.api.adserver.example/api/public/Synchronization/UpdateSiteFormats",
                "https://tag-eu-5.api.adserver.example/api/public/Synchronization/UpdateSiteFormats",
                "https://tag-eu-sbg-1.api.adserver.example/api/public/Synchronization/UpdateSiteFormats",
                "https://tag-eu-sbg-2.api.adserver.example/api/public/Synchronization/UpdateSiteFormats",
                "https://tag-eu-sbg-3.api.adserver.example/api/public/Synchronization/UpdateSiteFormats",
                "https://tag-eu-sbg-4.api.adserver.example/api/public/Synchronization/UpdateSiteFormats",
                "https://tag-eu-sbg-5.api.adserver.example/api/public/Synchronization/UpdateSiteFormats"
            };
            foreach (string url in urls) {
                HttpRequestMessage request = new(HttpMethod.Get, Environment.GetEnvironmentVariable("TAG_SERVERS_URL") is string tagServersUrl ? url.Replace("https://", tagServersUrl) : url)
                {
                    Headers =
                    {
                        { HttpRequestHeader.Accept.ToString(), "application/json"},
                        { HttpRequestHeader.CacheControl.ToString(), "no-cache"},
                    }
                };
                try 
                { 
                    // The credential string is read again for every request and sent as "Basic "
                    // followed by the Base64 of its UTF-8 bytes, as HTTP Basic authentication
                    // expects.
                    string credentials = Environment.GetEnvironmentVariable("CHILD_SERVER_CREDENTIALS") ?? "sync-account@adserver.example:<PASSWORD>";
                    string CredentialAsBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
                    request.Headers.Add("Authorization", "Basic " + CredentialAsBase64);
                    HttpResponseMessage httpResponseMessage = await HttpClient.SendAsync(request);
                    request.Dispose();
                    // A non-success status is turned into an exception that the catch below
                    // absorbs, so it ends only this URL's attempt and the loop continues with the
                    // next one.
                    if (!httpResponseMessage.IsSuccessStatusCode)
                        throw new ArgumentException($"The path {url} gets the following status code: {httpResponseMessage.StatusCode}");
                } 
                catch(Exception)
                {
                }
            }
            HttpClient.Dispose();
        }

    }
}
