/*
 * Sends a POST to a URL and returns the reply body as text. doHttp sends the JSON form-encoded as
 * the single field "params". doHttp_octet_stream reads a file from disk and passes its bytes to
 * upload, which builds a multipart body by hand. Both paths end in send, the one place that sets
 * timeouts, copies the caller's headers onto the request, writes the body and reads the reply. No
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Alvorio.Minonor.Api.ztb.api.client.util
{
    /// <summary>
    /// Posts to the gateway and returns the reply text. The JSON travels in the form field "params",
    /// as CommonService sends it; with a file, the body is multipart/form-data holding "params" and
    /// the file as an octet-stream part.
    /// </summary>
    public class HttpUtil
    {
        public static String doHttp(String url, Dictionary<String, String> headers, String json)
        {
            // The JSON is URL-encoded, so '&', '=' or '+' inside it cannot split or alter the
            // single "params" field; the encoded text is then sent as UTF-8 bytes.
            byte[] body = Encoding.UTF8.GetBytes("params=" + WebUtility.UrlEncode(json));
            return send(url, headers, "application/x-www-form-urlencoded;charset=utf-8", body);
        }

        public static String doHttp_octet_stream(String url, Dictionary<String, String> headers, String filepath, String json)
        {
            // The whole file is read into memory, and only its name part (no folder) goes into the
            // filename of the part.
            return upload(url, headers, File.ReadAllBytes(filepath), Path.GetFileName(filepath), json);
        }

        public static String upload(String url, Dictionary<String, String> headers, byte[] input, String fileName, String json)
        {
            // A fresh GUID in "N" form gives 32 hex digits, so the boundary is very unlikely to
            // appear inside the JSON or the file bytes.
            String boundary = "----" + Guid.NewGuid().ToString("N");
            // Unlike doHttp, the JSON goes into its part raw, without URL encoding; the file
            // part's headers end with the blank line after which the raw bytes follow.
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"params\"\r\n\r\n" + json
                + "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName
                + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            // The closing delimiter carries the trailing "--" that ends the multipart body.
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            MemoryStream body = new MemoryStream();
            body.Write(head, 0, head.Length);
            body.Write(input, 0, input.Length);
            body.Write(tail, 0, tail.Length);
            return send(url, headers, "multipart/form-data; boundary=" + boundary, body.ToArray());
        }

        private static String send(String url, Dictionary<String, String> headers, String contentType, byte[] body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = contentType;
            // Timeout covers GetRequestStream and GetResponse; ReadWriteTimeout covers writing the
            // body and reading the reply; both are 60 seconds.
            request.Timeout = 60 * 1000;
            request.ReadWriteTimeout = 60 * 1000;
            // A null headers dictionary throws here; headers that HttpWebRequest sets through
            // properties, such as Content-Type, throw ArgumentException if set through this
            // indexer.
            foreach (KeyValuePair<String, String> header in headers)
            {
                request.Headers[header.Key] = header.Value;
            }
            // ContentLength must be set before GetRequestStream is called.
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            // An HTTP error status makes GetResponse throw WebException, so only success bodies
            // are returned.
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // The reply is decoded as UTF-8 whatever charset the server declares.
                return reader.ReadToEnd();
            }
        }
    }
}
