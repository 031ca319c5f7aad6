/*
 * Each request gets its own formatter copy holding that request's callback and the shared
 * serializer settings, so one request's callback never reaches another. The header and write steps
 * read that copy's field: with a callback, the body is the name and an opening parenthesis, then
 * the base JSON, then the closing text.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace SeldaZa.WebApi.Filters
{
    /// <summary>
    /// JSON formatter that answers JSONP: with a "callback" query parameter the JSON is written as
    /// the script callback(json); without one it is plain JSON. WebApiModule puts it first, so it
    /// writes every JSON answer with the serializer settings set on it.
    /// </summary>
    public class JsonpFormatter : JsonMediaTypeFormatter
    {
        /// <summary>
        /// Empty on the registered instance; set only on per-request copies.
        /// </summary>
        private string callback;

        public JsonpFormatter()
        {
            SupportedMediaTypes.Add(new MediaTypeHeaderValue("application/javascript"));
            SupportedMediaTypes.Add(new MediaTypeHeaderValue("text/javascript"));
        }

        public override MediaTypeFormatter GetPerRequestFormatterInstance(Type type, HttpRequestMessage request, MediaTypeHeaderValue mediaType)
        {
            return new JsonpFormatter
            {
                SerializerSettings = SerializerSettings,
                callback = HttpUtility.ParseQueryString(request.RequestUri.Query)["callback"]
            };
        }

        public override void SetDefaultContentHeaders(Type type, HttpContentHeaders headers, string mediaType)
        {
            // A callback makes the body script, so the content type becomes application/javascript
            // whatever was negotiated.
            base.SetDefaultContentHeaders(type, headers, string.IsNullOrEmpty(callback) ? mediaType : "application/javascript");
        }

        public override Task WriteToStreamAsync(Type type, object value, Stream stream, HttpContentHeaders contentHeaders, TransportContext transportContext)
        {
            if (string.IsNullOrEmpty(callback))
            {
                return base.WriteToStreamAsync(type, value, stream, contentHeaders, transportContext);
            }
            Encoding encoding = SelectCharacterEncoding(contentHeaders);
            // For callback f and value {"a":1} the stream gets f({"a":1});
            Write(stream, encoding, callback + "(");
            // Wait rethrows a failed JSON write, so the closing text is not written after it.
            return base.WriteToStreamAsync(type, value, stream, contentHeaders, transportContext)
                .ContinueWith(written => { written.Wait(); Write(stream, encoding, ");"); });
        }

        private static void Write(Stream stream, Encoding encoding, string text)
        {
            // Uses the response's encoding so the wrapper bytes match the JSON body.
            byte[] bytes = encoding.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
