/*
 * Sends simple HTTP GET and POST requests and returns the whole response body as trimmed text, or
 * null when there is no response stream. A non-blank proxy address is applied to the request. The
 * string POST overload encodes its body as UTF-8 before calling the byte overload.
 */
using System.IO;
using System.Net;

namespace Foundation {
    public static class WebHelper {
        public static string HttpGet(string uri, string proxy = null) {
            var req = WebRequest.Create(uri);
            if (!string.IsNullOrWhiteSpace(proxy))
                req.Proxy = new WebProxy(proxy);
            using (var response = req.GetResponse()) {
                var resp = response.GetResponseStream();
                if (resp != null)
                    using (var reader = new StreamReader(resp))
                        return reader.ReadToEnd().Trim();
                return null;
            }
        }

        public static string HttpPost(string uri, string contentType, byte[] data, string proxy = null) {
            var req = WebRequest.Create(uri);
            if (!string.IsNullOrWhiteSpace(proxy))
                req.Proxy = new WebProxy(proxy);
            req.ContentType = contentType;
            req.Method = "POST";
            // ContentLength and headers must be set before the request stream is opened. The body
            // is written and that stream closed before GetResponse is called to read the reply.
            req.ContentLength = data.Length;
            using (var reqStream = req.GetRequestStream())
                reqStream.Write(data, 0, data.Length);
            using (var response = req.GetResponse()) {
                var resp = response.GetResponseStream();
                if (resp != null)
                    using (var reader = new StreamReader(resp))
                        return reader.ReadToEnd().Trim();
                return null;
            }
        }

        public static string HttpPost(string uri, string contentType, string parameters, string proxy = null) {
            var postData = System.Text.Encoding.UTF8.GetBytes(parameters);
            return HttpPost(uri, contentType, postData, proxy);
        }
    }
}
