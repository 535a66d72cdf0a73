// Stand-in for the Nancy web framework and its self host (Nancy, Nancy.Hosting.Self), which no registry here serves.
// A small working replacement on HttpListener with only the members the suite calls: modules are found by reflection,
// routes ("/a/{x}", "/a/{rest*}") are matched for real, static-content conventions serve folders under the root path
// (the bootstrapper's, when it implements IRootPathProvider, else the program's folder).
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Nancy.Conventions;

namespace Nancy
{
    /// <summary>
    /// A request first runs the static-content conventions. It then creates each module anew and
    /// takes the first route whose template fits the path and whose method equals the request's. It
    /// answers 405 when only the path fit and 404 otherwise. The order of modules and routes
    /// therefore decides between overlapping templates, unlike Nancy, which scores the matching
    /// routes and prefers literal segments over captures.
    /// </summary>
    public enum HttpStatusCode { OK = 200, BadRequest = 400, NotFound = 404, MethodNotAllowed = 405, InternalServerError = 500 }

    public class NancyContext
    {
        public Request Request { get; set; }
    }

    public class RequestHeaders
    {
        public RequestHeaders(System.Collections.Specialized.NameValueCollection h) { raw = h; }
        private readonly System.Collections.Specialized.NameValueCollection raw;
        public string ContentType { get { return raw["Content-Type"] ?? ""; } }
        public string this[string name] { get { return raw[name]; } }
    }

    public class Request
    {
        public string Method { get; set; }
        public string Path { get; set; }
        public Stream Body { get; set; }
        public RequestHeaders Headers { get; set; }
        public string UserHostAddress { get; set; }
    }

    public class Response
    {
        public Response()
        {
            Headers = new Dictionary<string, string>();
            StatusCode = HttpStatusCode.OK;
            ContentType = "text/html";
            Contents = s => { };
        }
        public IDictionary<string, string> Headers { get; set; }
        public string ContentType { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public Action<Stream> Contents { get; set; }

        public static implicit operator Response(string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text ?? "");
            // Text becomes text/plain in UTF-8 here, whereas Nancy's conversion from a string
            // gives text/html.
            return new Response { ContentType = "text/plain; charset=utf-8", Contents = s => s.Write(b, 0, b.Length) };
        }
        public static implicit operator Response(HttpStatusCode code) { return new Response { StatusCode = code }; }

        /// <summary>Turns what a route returned into a response: a Response, text or a status code.</summary>
        internal static Response From(object result)
        {
            if (result is Response r) return r;
            if (result is HttpStatusCode c) return c;
            if (result is System.Net.HttpStatusCode n) return (HttpStatusCode)(int)n;
            return result == null ? (Response)HttpStatusCode.NotFound : (Response)result.ToString();
        }
    }

    /// <summary>The module's Response helper.</summary>
    public class ResponseFormatter
    {
        public Response FromStream(Stream stream, string contentType)
        {
            if (stream == null) return HttpStatusCode.NotFound;
            return new Response { ContentType = contentType, Contents = s => { using (stream) stream.CopyTo(s); } };
        }

        public Response AsFile(string path)
        {
            // A relative path resolves against the process's current directory here, whereas
            // Nancy's file response resolves it against the application's root path.
            string full = System.IO.Path.GetFullPath(path);
            if (!File.Exists(full)) return HttpStatusCode.NotFound;
            return FromStream(File.OpenRead(full), MimeTypes.GetMimeType(full));
        }
    }

    public static class MimeTypes
    {
        private static readonly Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {".html","text/html"},{".htm","text/html"},{".js","application/javascript"},{".css","text/css"},{".json","application/json"},
            {".pdf","application/pdf"},{".png","image/png"},{".jpg","image/jpeg"},{".gif","image/gif"},{".svg","image/svg+xml"},
            {".txt","text/plain"},{".xml","text/xml"},{".ofd","application/ofd"}
        };
        public static string GetMimeType(string fileName)
        {
            string type;
            return map.TryGetValue(System.IO.Path.GetExtension(fileName ?? ""), out type) ? type : "application/octet-stream";
        }
    }

    public class NancyModule
    {
        internal readonly List<Tuple<string, string, Func<dynamic, object>>> Routes = new List<Tuple<string, string, Func<dynamic, object>>>();
        public Request Request { get; internal set; }
        public ResponseFormatter Response { get; } = new ResponseFormatter();

        public void Get<T>(string path, Func<dynamic, T> action) { Routes.Add(Tuple.Create("GET", path, (Func<dynamic, object>)(p => action(p)))); }
        public void Post<T>(string path, Func<dynamic, T> action) { Routes.Add(Tuple.Create("POST", path, (Func<dynamic, object>)(p => action(p)))); }
        public void Options<T>(string path, Func<dynamic, T> action) { Routes.Add(Tuple.Create("OPTIONS", path, (Func<dynamic, object>)(p => action(p)))); }
        public void Post(string path, Func<dynamic, object> action) { Routes.Add(Tuple.Create("POST", path, action)); }

        /// <summary>Matches a route template against a path: "{x}" takes one segment, "{x*}" the rest.</summary>
        internal static ExpandoObject Match(string template, string path)
        {
            string[] t = template.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string[] p = path.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var args = new ExpandoObject();
            var dict = (IDictionary<string, object>)args;
            for (int i = 0; i < t.Length; i++)
            {
                Match m = Regex.Match(t[i], @"^\{(\w+)(\*?)\}$");
                if (m.Success && m.Groups[2].Value == "*")
                {
                    if (i >= p.Length) return null;
                    dict[m.Groups[1].Value] = string.Join("/", p.Skip(i));
                    return args;
                }
                if (i >= p.Length) return null;
                if (m.Success) dict[m.Groups[1].Value] = Uri.UnescapeDataString(p[i]);
                else if (!string.Equals(t[i], p[i], StringComparison.OrdinalIgnoreCase)) return null;
            }
            return t.Length == p.Length ? args : null;
        }
    }

    public class HttpMultipartBoundary
    {
        /// <summary>
        /// Only Name and Value are filled here, while Nancy's boundary also carries the part's file
        /// name and content type.
        /// </summary>
        public string Name { get; set; }
        public Stream Value { get; set; }
    }

    /// <summary>Splits a multipart/form-data body into its named parts.</summary>
    public class HttpMultipart
    {
        private readonly byte[] body;
        private readonly string boundary;
        public HttpMultipart(Stream requestStream, string boundary)
        {
            var ms = new MemoryStream();
            requestStream.CopyTo(ms);
            body = ms.ToArray();
            this.boundary = boundary.Trim('"');
        }

        public IEnumerable<HttpMultipartBoundary> GetBoundaries()
        {
            // Latin-1 keeps one char per byte, so offsets in the text are offsets in the body.
            string text = Encoding.GetEncoding(28591).GetString(body);
            string sep = "--" + boundary;
            int pos = text.IndexOf(sep, StringComparison.Ordinal);
            while (pos >= 0)
            {
                int start = pos + sep.Length;
                if (text.Length >= start + 2 && text.Substring(start, 2) == "--") yield break;
                int next = text.IndexOf(sep, start, StringComparison.Ordinal);
                if (next < 0) yield break;
                int headEnd = text.IndexOf("\r\n\r\n", start, StringComparison.Ordinal);
                if (headEnd > 0 && headEnd < next)
                {
                    Match name = Regex.Match(text.Substring(start, headEnd - start), "name=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                    int dataStart = headEnd + 4, dataEnd = next - 2;
                    yield return new HttpMultipartBoundary { Name = name.Groups[1].Value, Value = new MemoryStream(body, dataStart, Math.Max(0, dataEnd - dataStart)) };
                }
                pos = next;
            }
        }
    }

    /// <summary>Where static content is served from; a bootstrapper that implements it gives the root path.</summary>
    public interface IRootPathProvider
    {
        string GetRootPath();
    }

    public class DefaultNancyBootstrapper
    {
        protected virtual void ConfigureConventions(NancyConventions nancyConventions) { }

        internal NancyConventions BuildConventions()
        {
            var conventions = new NancyConventions();
            ConfigureConventions(conventions);
            return conventions;
        }
    }
}

namespace Nancy.Conventions
{
    public class NancyConventions
    {
        public IList<Func<NancyContext, string, Response>> StaticContentsConventions { get; } = new List<Func<NancyContext, string, Response>>();
    }

    public static class StaticContentConventionBuilder
    {
        /// <summary>Serves files of rootPath\contentPath for requests under /requestedPath; paths leaving the folder are not served.</summary>
        public static Func<NancyContext, string, Response> AddDirectory(string requestedPath, string contentPath = null)
        {
            string prefix = "/" + (requestedPath ?? "").Trim('/') + "/";
            return (ctx, root) =>
            {
                string path = Uri.UnescapeDataString(ctx.Request.Path);
                if (string.IsNullOrEmpty(requestedPath) || !path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return null;
                string dir = Path.GetFullPath(Path.Combine(root, (contentPath ?? requestedPath).Trim('/'))).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string file = Path.GetFullPath(Path.Combine(dir, path.Substring(prefix.Length)));
                if (!file.StartsWith(dir, StringComparison.OrdinalIgnoreCase) || !File.Exists(file)) return null;
                return new ResponseFormatter().AsFile(file);
            };
        }
    }
}

namespace Nancy.Responses
{
    /// <summary>Named for the using directives of the suite; a response with text content.</summary>
    public class TextResponse : Response
    {
        public TextResponse(string text, string contentType = "text/plain; charset=utf-8")
        {
            Response r = text;
            Contents = r.Contents;
            ContentType = contentType;
        }
    }
}

namespace Nancy.Session
{
    /// <summary>Named for the using directives of the suite; sessions are not kept.</summary>
    public interface ISession { }
}

namespace Nancy.Hosting.Self
{
    public class HostConfiguration
    {
        public bool RewriteLocalhost { get; set; } = true;
    }

    /// <summary>Serves the modules of the loaded assemblies on HttpListener until Stop.</summary>
    public class NancyHost : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly NancyConventions conventions;
        private readonly List<Type> modules;
        private readonly string rootPath;

        public NancyHost(DefaultNancyBootstrapper bootstrapper, HostConfiguration configuration, params Uri[] baseUris)
        {
            // Only the scheme, host and port of each base URI are kept, and RewriteLocalhost is
            // never read. A localhost URI therefore listens on localhost alone, unlike Nancy,
            // which rewrites it to a wildcard host when the flag is set.
            foreach (Uri u in baseUris) listener.Prefixes.Add(u.GetLeftPart(UriPartial.Authority) + "/");
            conventions = bootstrapper.BuildConventions();
            rootPath = bootstrapper is IRootPathProvider provider ? provider.GetRootPath() : AppDomain.CurrentDomain.BaseDirectory;
            modules = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            }).Where(t => typeof(NancyModule).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(NancyModule)).ToList();
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public void Stop() { if (listener.IsListening) listener.Stop(); }

        public void Dispose() { Stop(); listener.Close(); }

        private void OnContext(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); } catch { return; }
            try { listener.BeginGetContext(OnContext, null); } catch { }
            try { Write(ctx.Response, Handle(ctx.Request)); }
            catch (Exception e) { Write(ctx.Response, new Response { StatusCode = HttpStatusCode.InternalServerError, Contents = ((Response)e.Message).Contents }); }
        }

        private Response Handle(HttpListenerRequest raw)
        {
            var request = new Request
            {
                Method = raw.HttpMethod,
                Path = raw.Url.AbsolutePath,
                Body = raw.InputStream,
                Headers = new RequestHeaders(raw.Headers),
                UserHostAddress = raw.RemoteEndPoint.Address.ToString()
            };
            var context = new NancyContext { Request = request };
            foreach (var convention in conventions.StaticContentsConventions)
            {
                Response r = convention(context, rootPath);
                if (r != null) return r;
            }
            bool pathFound = false;
            foreach (Type t in modules)
            {
                var module = (NancyModule)Activator.CreateInstance(t);
                module.Request = request;
                foreach (var route in module.Routes)
                {
                    ExpandoObject args = NancyModule.Match(route.Item2, request.Path);
                    if (args == null) continue;
                    pathFound = true;
                    if (route.Item1 == request.Method) return Response.From(route.Item3(args));
                }
            }
            return pathFound ? HttpStatusCode.MethodNotAllowed : HttpStatusCode.NotFound;
        }

        private static void Write(HttpListenerResponse raw, Response r)
        {
            raw.StatusCode = (int)r.StatusCode;
            foreach (var h in r.Headers)
            {
                if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) r.ContentType = h.Value;
                else raw.Headers[h.Key] = h.Value;
            }
            raw.ContentType = r.ContentType;
            var buffer = new MemoryStream();
            r.Contents(new KeepOpenStream(buffer));
            raw.ContentLength64 = buffer.Length;
            buffer.Position = 0;
            buffer.CopyTo(raw.OutputStream);
            raw.OutputStream.Close();
        }

        /// <summary>Route code may close the stream it writes to (a StreamWriter does); the body stays readable.</summary>
        private class KeepOpenStream : Stream
        {
            private readonly Stream inner;
            public KeepOpenStream(Stream inner) { this.inner = inner; }
            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { return inner.Length; } }
            public override long Position { get { return inner.Position; } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }
        }
    }
}
