/*
 * Sends JSON HTTP requests to the current session's server, or to a given override URL, and turns
 * the responses into typed objects. GetAsync, PostAsync and PutAsync all go through
 * UniversalCallApiAsync and then deserialize the body in ResponseToObject. DeleteAsync goes
 * through it too but discards the response. UniversalCallApiAsync builds the URL from
 * AppHelper.CurrentApp, attaches the session's bearer token, and passes non-success responses to
 * ErrorHelper.HandleHttpResponse, which throws. GetWithCacheAsync keeps results in a MonkeyCache
 * file store keyed by user, server and route, and the combo-box helpers reorder option lists so
 * default entries come first.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers.Enumerations;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Daltelor.MCore.Helpers
{
    public class ApiHelper
    {
        /// <summary>
        /// The timeout is in seconds, with a default of 300. When no cancellation source is given,
        /// UniversalCallApiAsync creates one for this call only.
        /// </summary>
        public static async Task<T> GetAsync<T>(string route, CancellationTokenSource cancelToken = null, string customServerURL = "", int timeout = 300)
        {
            return await ResponseToObject<T>(await UniversalCallApiAsync(RequestMethod.Get, route, null, timeout, cancelToken, customServerURL));
        }

        public static async Task<T> PostAsync<T>(string route, object data, CancellationTokenSource cancelToken = null, string customServerURL = "", int timeout = 300)
        {
            return await ResponseToObject<T>(await UniversalCallApiAsync(RequestMethod.Post, route, data, timeout, cancelToken, customServerURL));
        }

        public static async Task<T> PutAsync<T>(string route, object data, CancellationTokenSource cancelToken = null, string customServerURL = "", int timeout = 300)
        {
            return await ResponseToObject<T>(await UniversalCallApiAsync(RequestMethod.Put, route, data, timeout, cancelToken, customServerURL));
        }

        /// <summary>
        /// The response body is ignored. A failed status still throws, because isThrowWhenFailed
        /// keeps its default of true.
        /// </summary>
        public static async Task DeleteAsync(string route, CancellationTokenSource cancelToken = null, string customServerURL = "", int timeout = 300)
        {
            await UniversalCallApiAsync(RequestMethod.Delete, route, null, timeout, cancelToken, customServerURL);
        }

        /// <summary>
        /// The body is decoded as UTF-8 whatever charset the response declares, and the resulting
        /// text is handed to Json.NET.
        /// </summary>
        private static async Task<T> ResponseToObject<T>(HttpResponseMessage response)
        {
            byte[] content = await response.Content.ReadAsByteArrayAsync();
            return JsonConvert.DeserializeObject<T>(System.Text.Encoding.UTF8.GetString(content, 0, content.Length));
        }

        /// <summary>
        /// When isThrowWhenFailed is false, a non-success response is returned to the caller
        /// unread, and the caller must check its status itself.
        /// </summary>
        public static async Task<HttpResponseMessage> UniversalCallApiAsync(RequestMethod method, string route, 
            object data, int timeout = 300, 
            CancellationTokenSource cancelTokenSource = null, string customServerURL = "", bool isThrowWhenFailed = true)
        {
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();
                // The server certificate is accepted only when the platform reports no SSL policy
                // errors. The handler belongs to the client and is disposed along with it.
                clientHandler.ServerCertificateCustomValidationCallback = 
                    (HttpRequestMessage sender, System.Security.Cryptography.X509Certificates.X509Certificate2 cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) => { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; };

                using (HttpClient client = new HttpClient(clientHandler))
                {
                    // An empty or whitespace custom URL falls back to the session's server.
                    // CurrentApp and CurrentServer must therefore be set here, unlike the token
                    // lookup below, which is null-tolerant.
                    string currentServerURL = string.IsNullOrWhiteSpace(customServerURL) ? AppHelper.CurrentApp.CurrentServer.Info.Url : customServerURL; //server URL
                    currentServerURL = currentServerURL.Replace(" ", "");
                    if (!currentServerURL.EndsWith("/")) { currentServerURL += "/"; };
                    // Formatting removes any "{0}" placeholder in the combined text, while any
                    // other brace in the URL or route makes string.Format throw a FormatException.
                    string url = string.Format(currentServerURL + route, string.Empty);
                    Uri uri = new Uri(url);

                    string accessCode = AppHelper.CurrentApp?.CurrentServer?.LoginToken; //login token
                    // The check is only for null, so an empty token still produces a "Bearer"
                    // header.
                    if (accessCode != null) {
                        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessCode);
                    }
                    client.Timeout = TimeSpan.FromSeconds(timeout); //Timeout for client

                    if (cancelTokenSource == null) cancelTokenSource = new CancellationTokenSource();
                    // A second timeout is applied through the token as well as the client's own. A
                    // caller-supplied source is armed too, so its token cancels timeout seconds
                    // from now for everything else that shares it.
                    cancelTokenSource.CancelAfter(timeout * 1000); //Miliseconds //Timeout for server request

                    HttpResponseMessage response;
                    switch (method)
                    {
                        case RequestMethod.Get:
                            response = await client.GetAsync(uri, cancelTokenSource.Token);
                            break;
                        case RequestMethod.Post:
                            // Json.NET serializes the data, so a null data object is sent as the
                            // literal body "null".
                            var httpPostContent = new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");
                            response = await client.PostAsync(uri, httpPostContent, cancelTokenSource.Token);
                            break;
                        case RequestMethod.Put:
                            var httpPutContent = new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");
                            response = await client.PutAsync(uri, httpPutContent, cancelTokenSource.Token);
                            break;
                        case RequestMethod.Delete:
                            response = await client.DeleteAsync(uri, cancelTokenSource.Token);
                            break;
                        default:
                            // Only the four listed methods reach a request, and any other enum
                            // value throws here.
                            throw new NotImplementedException("Unsupported HTTP request method!, Only support GET, POST, and PUT.");
                    }

                    // Every branch of HandleHttpResponse throws. A failed response is therefore
                    // returned only when isThrowWhenFailed is false.
                    if (!response.IsSuccessStatusCode && isThrowWhenFailed)
                    {
                        await ErrorHelper.HandleHttpResponse(response);
                    }

                    // HttpClient buffers the response content by default, so callers can still
                    // read it after the client is disposed at the end of this block.
                    return response;
                }
            }
            catch (Exception ex)
            {
                // http://stackoverflow.com/questions/10679214/how-do-you-set-the-timeout-for-a-httpclient-request
                if (ex.InnerException is System.Net.WebException && (ex.InnerException as System.Net.WebException).Status == System.Net.WebExceptionStatus.Timeout)
                    throw new TimeoutException((ex.InnerException as System.Net.WebException).Message);
                else throw ex; 
            }
        }

        public static async Task<T> GetWithCacheAsync<T>(string route, CancellationTokenSource cancelTokenSource = null, 
            int days = 7, bool forceRefresh = false, 
            string customServerURL = "", int timeout = 300)
        {
            string currentServerURL = string.IsNullOrWhiteSpace(customServerURL) ? AppHelper.CurrentApp.CurrentServer.Info.Url : customServerURL; //server URL

            string cacheKey = "user" + AppHelper.CurrentApp.CurrentServer.UserID.ToString() + "_" + currentServerURL + route;

            //Check Cache
            if (!forceRefresh)
            {
                // An unexpired entry is returned without any network call.
                if (!MonkeyCache.FileStore.Barrel.Current.IsExpired(cacheKey))
                {
                    return MonkeyCache.FileStore.Barrel.Current.Get<T>(cacheKey);
                }
            }

            // This first response supplies only the ETag stored with the entry. The cached value
            // comes from the separate GetAsync request on the next line.
            HttpResponseMessage response = await UniversalCallApiAsync(RequestMethod.Get, route, null, timeout, cancelTokenSource, customServerURL);
            T result = await GetAsync<T>(route, cancelTokenSource, customServerURL);

            //Add or Refresh Cache
            MonkeyCache.FileStore.Barrel.Current.Empty(cacheKey);
            // The old entry is emptied before the new one is added with an expiry of the given
            // number of days.
            MonkeyCache.FileStore.Barrel.Current.Add(cacheKey, result, TimeSpan.FromDays(days), eTag: response.Headers.ETag?.Tag);

            return result;
        }

        /// <summary>
        /// Results are sorted by bitIsDefault in descending order. OrderByDescending is a stable
        /// sort, so items with equal flags keep the order the server sent.
        /// </summary>
        public static async Task<System.Collections.Generic.List<ComboBoxOutputModel>> GetComboBoxAsync(string key, string filter = "",
            CancellationTokenSource cancelTokenSource = null, int days = 7, 
            bool forceRefresh = false, string customServerURL = "", int timeout = 300)
        {
            // Key is appended as given; the filter is URL-encoded.
            var cbList = await GetAsync<System.Collections.Generic.List<ComboBoxOutputModel>>("api/v1.0/ComboBox/GetOptions?Key=" + key 
                + (string.IsNullOrWhiteSpace(filter) ? "" : "&Filter="+ Uri.EscapeDataString(filter)),
                 cancelTokenSource, customServerURL, timeout);

            //Override with default first.
            cbList = cbList.OrderByDescending(m => m.bitIsDefault).ToList();

            return cbList;
        }

        /// <summary>
        /// This has the same shape as GetComboBoxAsync but calls the EMarket options endpoint, and
        /// here the filter is appended as given.
        /// </summary>
        public static async Task<System.Collections.Generic.List<ComboBoxOutputModel>> GetComboBoxAsyncForEMarket(string key, string filter = "",
            CancellationTokenSource cancelTokenSource = null, int days = 7, 
            bool forceRefresh = false, string customServerURL = "", int timeout = 300)
        {
            var cbList = await GetAsync<System.Collections.Generic.List<ComboBoxOutputModel>>("api/v1.0/ComboBox/GetEMarketComboBoxOptions?Key=" + key 
                + (string.IsNullOrWhiteSpace(filter) ? "" : "&Filter="+ filter),
                 cancelTokenSource, customServerURL, timeout);

            //Override with default first.
            cbList = cbList.OrderByDescending(m => m.bitIsDefault).ToList();

            return cbList; 
        }
    }
}
