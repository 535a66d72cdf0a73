// Stand-in for the trading platform's bid-file upload server (TBFileUploadIP), which this machine cannot reach.
// It listens on 127.0.0.1 only. POST /upload?gcbh=<project no>&name=<file name> with the file as the body stores the
// file under <dataFolder>\<gcbh>\ and answers the MD5 (hex) of what it received, so the client can check the copy;
// GET /history?gcbh=<project no> lists that project's uploads, one "time name bytes md5" line each.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace UploadServer
{
    public class UploadServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dataFolder;

        public string BaseUrl { get; private set; }

        public UploadServer(int port, string dataFolder)
        {
            this.dataFolder = dataFolder;
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        private void Handle(HttpListenerContext ctx)
        {
            string reply;
            int status = 200;
            try
            {
                string gcbh = Safe(ctx.Request.QueryString["gcbh"]);
                string folder = Path.Combine(dataFolder, gcbh);
                string log = Path.Combine(folder, "history.txt");
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                if (path == "/upload" && ctx.Request.HttpMethod == "POST")
                {
                    string name = Safe(ctx.Request.QueryString["name"]);
                    Directory.CreateDirectory(folder);
                    byte[] body;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        ctx.Request.InputStream.CopyTo(ms);
                        body = ms.ToArray();
                    }
                    File.WriteAllBytes(Path.Combine(folder, name), body);
                    using (MD5 md5 = MD5.Create())
                        reply = BitConverter.ToString(md5.ComputeHash(body)).Replace("-", "");
                    lock (this)
                        File.AppendAllText(log, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + name + " " + body.Length + " " + reply + "\r\n", Encoding.UTF8);
                }
                else if (path == "/history")
                    reply = File.Exists(log) ? File.ReadAllText(log, Encoding.UTF8) : "";
                else
                {
                    status = 404;
                    reply = "not found";
                }
            }
            catch (Exception ex)
            {
                status = 400;
                reply = ex.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>A name usable as one path part; an empty or path-like name is refused.</summary>
        private static string Safe(string name)
        {
            if (string.IsNullOrEmpty(name) || name != Path.GetFileName(name) || name == "." || name == "..")
                throw new ArgumentException("bad name: " + name);
            return name;
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18095;
            string folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadServerData");
            using (UploadServer server = new UploadServer(port, folder))
            {
                server.Start();
                Console.WriteLine("Upload server on " + server.BaseUrl + ", files in " + folder);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
