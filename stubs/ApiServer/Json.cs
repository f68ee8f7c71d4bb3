// The company-server stand-in of this project: reads and writes JSON with Newtonsoft, as the app does,
// so property names stay as the app's models spell them.
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace ApiServer
{
    public static class Json
    {
        public static IResult Reply(object model)
        {
            return Results.Text(JsonConvert.SerializeObject(model), "application/json", Encoding.UTF8);
        }

        /// <summary>A failure with a short message body; the app shows the body as the error.</summary>
        public static IResult Error(int statusCode, string message)
        {
            return Results.Text(message, "text/plain", Encoding.UTF8, statusCode);
        }

        /// <summary>The request body as T; default when it is empty or not valid JSON for T.</summary>
        public static async Task<T> ReadAsync<T>(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body, Encoding.UTF8))
            {
                try
                {
                    return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
                }
                catch (JsonException)
                {
                    return default(T);
                }
            }
        }
    }
}
