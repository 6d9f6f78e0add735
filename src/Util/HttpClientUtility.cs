using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace GalvoDor.Util
{
    public static class HttpClientUtility
    {
        /// <summary>
        /// Posts like PostAsJsonAsync, but a server that cannot be reached is answered as 503
        /// Service Unavailable instead of thrown, so callers handle it as a failure status.
        /// </summary>
        public static async Task<HttpResponseMessage> PostAsJsonOrUnavailableAsync<T>(this HttpClient client, string url, T value)
        {
            try
            {
                return await client.PostAsJsonAsync(url, value);
            }
            catch (HttpRequestException)
            {
                return new HttpResponseMessage(HttpStatusCode.ServiceUnavailable);
            }
        }
    }
}
