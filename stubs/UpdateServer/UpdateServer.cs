// Stand-in for the suite's remote update servers, listening on 127.0.0.1 only. It serves from a data folder:
//   client/          the files of the newest client version (002 downloads them as one zip built on request)
//   client.version   that version's text
//   packages/        004's update packages, named "<version>_<name>"
// 002 (SYRIVO.ClientTender.Update): GET /client/version, /client/filename, /client/files/<name>.
// 004 (TelneRa): the SOAP service (POST, namespace http://tempuri.org/) with CheckNetWork, GetPackageList,
// GetPackageDetail and DownLoadPackage, all but CheckNetWork checking the EncrySoapHeader (SoftName, and
// ValidateCode = upper-case MD5 hex of the password); the plain HTTP route under /update (CheckNetWork,
// GetPackageList, files/<id> with Range);
// and, on a second port, the TLS-ACA socket gateway answering CheckNetWork and GetPackageList.
// Start: mono UpdateServer.exe [port] [dataFolder] [softName] [password]  (socket gateway on port+1)
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace UpdateServer
{
    public class UpdateServer : IDisposable
    {
        private const string Ns = "http://tempuri.org/";
        private readonly HttpListener listener = new HttpListener();
        private readonly TcpListener gateway;
        private readonly string dataDir, softName, password;

        public UpdateServer(int port, string dataDir, string softName, string password)
        {
            this.dataDir = dataDir;
            this.softName = softName;
            this.password = password;
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            gateway = new TcpListener(IPAddress.Loopback, port + 1);
            gateway.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            new Thread(ServeGateway) { IsBackground = true }.Start();
        }

        public string BaseUrl { get; private set; }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18402;
            string dir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateServerData");
            using (UpdateServer server = new UpdateServer(port, Path.GetFullPath(dir), args.Length > 2 ? args[2] : "TelneRa", args.Length > 3 ? args[3] : "update"))
            {
                Console.WriteLine("Update server on " + server.BaseUrl + " (TLS-ACA gateway on port " + (port + 1) + "), data " + dir + "; Enter stops it.");
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
            gateway.Stop();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(delegate { Handle(ctx); });
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerResponse resp = ctx.Response;
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                if (ctx.Request.HttpMethod == "POST" && ctx.Request.Headers["SOAPAction"] != null)
                {
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    Send(resp, Soap(body, out int status), "text/xml; charset=utf-8", status);
                }
                else if (path == "/client/version")
                {
                    Send(resp, "\"" + ClientVersion() + "\"", "text/plain", 200);
                }
                else if (path == "/client/filename")
                {
                    Send(resp, "\"" + ZipName() + "\"", "text/plain", 200);
                }
                else if (path.StartsWith("/client/files/") && path.Substring(14) == ZipName())
                {
                    string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
                    ZipFile.CreateFromDirectory(Path.Combine(dataDir, "client"), zip);
                    SendFile(ctx, zip, 0);
                    File.Delete(zip);
                }
                else if (path == "/update/CheckNetWork")
                {
                    Send(resp, "OK", "text/plain", 200);
                }
                else if (path == "/update/GetPackageList")
                {
                    Send(resp, PackageList(ctx.Request.QueryString["version"]), "text/xml; charset=utf-8", 200);
                }
                else if (path.StartsWith("/update/files/") && PackagePath(path.Substring(14)) != null)
                {
                    string range = ctx.Request.Headers["Range"];
                    SendFile(ctx, PackagePath(path.Substring(14)), range == null ? 0 : long.Parse(Regex.Match(range, @"bytes=(\d+)-").Groups[1].Value));
                }
                else
                {
                    Send(resp, "not found", "text/plain", 404);
                }
            }
            catch (Exception ex)
            {
                try { Send(resp, ex.Message, "text/plain", 500); } catch (Exception) { }
            }
        }

        private static void Send(HttpListenerResponse resp, string text, string type, int status)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            resp.StatusCode = status;
            resp.ContentType = type;
            resp.ContentLength64 = data.Length;
            resp.OutputStream.Write(data, 0, data.Length);
            resp.Close();
        }

        private static void SendFile(HttpListenerContext ctx, string file, long from)
        {
            byte[] data = File.ReadAllBytes(file);
            ctx.Response.StatusCode = from > 0 ? 206 : 200;
            ctx.Response.ContentType = "application/octet-stream";
            ctx.Response.ContentLength64 = data.Length - from;
            ctx.Response.OutputStream.Write(data, (int)from, (int)(data.Length - from));
            ctx.Response.Close();
        }

        private string ClientVersion()
        {
            return File.ReadAllText(Path.Combine(dataDir, "client.version")).Trim();
        }

        private string ZipName()
        {
            return "client_" + ClientVersion() + ".zip";
        }

        // Answers one SOAP 1.1 call; a wrong EncrySoapHeader gets a fault.
        private string Soap(string body, out int status)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(body);
            XmlNamespaceManager nm = new XmlNamespaceManager(doc.NameTable);
            nm.AddNamespace("s", "http://schemas.xmlsoap.org/soap/envelope/");
            nm.AddNamespace("t", Ns);
            XmlElement call = (XmlElement)doc.SelectSingleNode("/s:Envelope/s:Body/*", nm);
            string name = doc.SelectSingleNode("/s:Envelope/s:Header/t:EncrySoapHeader/t:SoftName", nm)?.InnerText;
            string code = doc.SelectSingleNode("/s:Envelope/s:Header/t:EncrySoapHeader/t:ValidateCode", nm)?.InnerText;
            status = 500;
            if (call.LocalName != "CheckNetWork" && (name != softName || code != Md5Hex(password)))
            {
                return Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>EncrySoapHeader refused</faultstring></soap:Fault>");
            }
            Func<string, string> arg = n => call.SelectSingleNode("t:" + n, nm)?.InnerText;
            string result;
            switch (call.LocalName)
            {
                case "CheckNetWork":
                    result = "OK";
                    break;
                case "GetPackageList":
                    result = PackageList(arg("version"));
                    break;
                case "GetPackageDetail":
                    result = PackageTable(new[] { PackagePath(arg("id")) });
                    break;
                case "DownLoadPackage":
                    byte[] data = File.ReadAllBytes(PackagePath(arg("id")));
                    int size = int.Parse(arg("size")), start = int.Parse(arg("index")) * size;
                    byte[] chunk = new byte[Math.Max(0, Math.Min(size, data.Length - start))];
                    Array.Copy(data, start, chunk, 0, chunk.Length);
                    result = Convert.ToBase64String(chunk);
                    break;
                default:
                    return Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>unknown method " + call.LocalName + "</faultstring></soap:Fault>");
            }
            status = 200;
            return Envelope("<" + call.LocalName + "Response xmlns=\"" + Ns + "\"><" + call.LocalName + "Result>" + Escape(result) + "</" + call.LocalName + "Result></" + call.LocalName + "Response>");
        }

        private static string Envelope(string inner)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + inner + "</soap:Body></soap:Envelope>";
        }

        private static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }

        private static string Md5Hex(string text)
        {
            return BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }

        // The package file for an id (its file name), or null when there is none.
        private string PackagePath(string id)
        {
            string file = Path.Combine(dataDir, "packages", Path.GetFileName(id ?? ""));
            return id == Path.GetFileName(id) && File.Exists(file) ? file : null;
        }

        // The packages newer than the caller's version, oldest first, as DataSet XML with its schema.
        private string PackageList(string version)
        {
            List<string> files = new List<string>();
            string dir = Path.Combine(dataDir, "packages");
            foreach (string file in Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0])
            {
                if (Compare(Path.GetFileName(file).Split('_')[0], version) > 0)
                {
                    files.Add(file);
                }
            }
            files.Sort((a, b) => Compare(Path.GetFileName(a).Split('_')[0], Path.GetFileName(b).Split('_')[0]));
            return PackageTable(files);
        }

        private static int Compare(string a, string b)
        {
            Version va, vb;
            return Version.TryParse(a, out va) && Version.TryParse(b, out vb) ? va.CompareTo(vb) : string.CompareOrdinal(a, b ?? "");
        }

        private static string PackageTable(IEnumerable<string> files)
        {
            DataTable table = new DataTable("Package");
            foreach (string col in new[] { "ID", "Version", "Size", "MD5" })
            {
                table.Columns.Add(col);
            }
            foreach (string file in files)
            {
                byte[] data = File.ReadAllBytes(file);
                string name = Path.GetFileName(file);
                table.Rows.Add(name, name.Split('_')[0], data.Length.ToString(), Convert.ToBase64String(MD5.Create().ComputeHash(data)));
            }
            DataSet ds = new DataSet("Packages");
            ds.Tables.Add(table);
            StringWriter sw = new StringWriter();
            ds.WriteXml(sw, XmlWriteMode.WriteSchema);
            return sw.ToString();
        }

        // TLS-ACA gateway: "ACA ... LENGTH=n" line, "100 Continue", n characters of request, then
        // "length=m 200.1 OK Finished" and m bytes of <r><d>answer</d></r>.
        private void ServeGateway()
        {
            while (true)
            {
                Socket socket;
                try { socket = gateway.AcceptSocket(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(delegate { HandleGateway(socket); });
            }
        }

        private void HandleGateway(Socket socket)
        {
            using (NetworkStream stream = new NetworkStream(socket, true))
            {
                try
                {
                    string line = ReadLine(stream);
                    int length = int.Parse(Regex.Match(line, @"LENGTH=(\d+)").Groups[1].Value);
                    Write(stream, "100 Continue\r\n");
                    StringBuilder request = new StringBuilder();
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    char[] buf = new char[1];
                    while (request.Length < length && reader.Read(buf, 0, 1) == 1)
                    {
                        request.Append(buf[0]);
                    }
                    string text = request.ToString();
                    Match version = Regex.Match(text, "<version>(.*?)</version>");
                    string answer = text.Contains("<GetPackageList") ? PackageList(version.Groups[1].Value) : "OK";
                    byte[] payload = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><r><d>" + Escape(answer) + "</d></r>");
                    Write(stream, "length=" + payload.Length + " 200.1 OK Finished\r\n");
                    stream.Write(payload, 0, payload.Length);
                }
                catch (Exception)
                {
                }
            }
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                sb.Append((char)b);
            }
            return sb.ToString();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }
    }
}
