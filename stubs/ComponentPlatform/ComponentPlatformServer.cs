// Stand-in for the component platform that QuaroNex.Functions.SilentDownLoadAssembly asks for newer DLLs.
// Listens on 127.0.0.1 only. It holds a folder of DLLs laid out as the client's: <folder>\<dll> for the component
// itself and <folder>\<areaCode>\<dll> per area. A POST carries the client's ComponentInfo, RSA-encrypted with this
// server's public key (written to a file at start: the client's encryption library reads it from there); the reply is
// a ComponentReturnInfo listing, for each DLL sent whose copy here has a higher file version, the package URL
// /package/[<areaCode>/]<dll>.zip, which this server serves as a zip holding that DLL.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace ComponentPlatform
{
    public class ComponentPlatformServer : IDisposable
    {
        private readonly string dllFolder;
        private readonly HttpListener listener = new HttpListener();
        private readonly AsymmetricCipherKeyPair keyPair;
        public string BaseUrl { get; private set; }

        /// <param name="publicKeyFile">where the public key (Base64 X.509) is written for the client</param>
        public ComponentPlatformServer(string dllFolder, int port, string publicKeyFile)
        {
            this.dllFolder = Path.GetFullPath(dllFolder);
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port + "/";
            RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            keyPair = generator.GenerateKeyPair();
            File.WriteAllText(publicKeyFile, Convert.ToBase64String(
                SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keyPair.Public).GetDerEncoded()));
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        private void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try { context = listener.EndGetContext(ar); listener.BeginGetContext(OnRequest, null); }
            catch (Exception) { return; }
            HttpListenerResponse response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                byte[] body;
                if (context.Request.HttpMethod == "GET" && path.StartsWith("/package/") && path.EndsWith(".zip"))
                {
                    body = Package(path.Substring("/package/".Length, path.Length - "/package/".Length - 4));
                    response.ContentType = "application/zip";
                }
                else if (context.Request.HttpMethod == "POST")
                {
                    string request = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    body = Encoding.UTF8.GetBytes(Query(Decrypt(request)));
                    response.ContentType = "application/json;charset=UTF-8";
                }
                else
                {
                    body = null;
                }
                if (body == null) { response.StatusCode = 404; }
                else { response.OutputStream.Write(body, 0, body.Length); }
            }
            catch (Exception ex)
            {
                response.StatusCode = 500;
                Console.Error.WriteLine(ex);
            }
            response.Close();
        }

        private string Decrypt(string base64)
        {
            IAsymmetricBlockCipher rsa = new Pkcs1Encoding(new RsaEngine());
            rsa.Init(false, keyPair.Private);
            byte[] data = Convert.FromBase64String(base64);
            MemoryStream plain = new MemoryStream();
            for (int i = 0; i < data.Length; i += rsa.GetInputBlockSize())
            {
                byte[] block = rsa.ProcessBlock(data, i, rsa.GetInputBlockSize());
                plain.Write(block, 0, block.Length);
            }
            return Encoding.UTF8.GetString(plain.ToArray());
        }

        /// <summary>The reply to a ComponentInfo: code "N" and the newer DLLs, or code "Y" when it can't be read.</summary>
        private string Query(string componentInfo)
        {
            JObject info;
            try { info = JObject.Parse(JObject.Parse(componentInfo).Value<string>("curQDDLLInfo")); }
            catch (JsonException) { return JsonConvert.SerializeObject(new { code = "Y" }); }
            JArray areas = new JArray();
            foreach (JToken area in (info["areasInfo"] as JArray) ?? new JArray())
            {
                string areaCode = area.Value<string>("areaCode");
                areas.Add(new JObject(new JProperty("areaCode", areaCode), new JProperty("DllInfo", Newer(area["DllInfo"], areaCode + "/"))));
            }
            JObject data = new JObject(new JProperty("DllInfo", Newer(info["DllInfo"], "")), new JProperty("areasInfo", areas));
            return new JObject(new JProperty("code", "N"), new JProperty("data", data)).ToString(Formatting.None);
        }

        private JArray Newer(JToken dlls, string areaPath)
        {
            JArray result = new JArray();
            foreach (JToken dll in (dlls as JArray) ?? new JArray())
            {
                string name = dll.Value<string>("DllName");
                string file = Path.Combine(dllFolder, areaPath + name);
                if (!File.Exists(file)) { continue; }
                string version = FileVersionInfo.GetVersionInfo(file).FileVersion;
                if (ParseVersion(version) > ParseVersion(dll.Value<string>("DllVersion")))
                {
                    result.Add(new JObject(new JProperty("packageurl", BaseUrl + "package/" + areaPath + name + ".zip"),
                        new JProperty("DllSilenceid", version)));
                }
            }
            return result;
        }

        private static Version ParseVersion(string version)
        {
            Version parsed;
            return Version.TryParse(version, out parsed) ? parsed : new Version(0, 0);
        }

        private byte[] Package(string relativePath)
        {
            string file = Path.GetFullPath(Path.Combine(dllFolder, relativePath));
            if (!file.StartsWith(dllFolder + Path.DirectorySeparatorChar) || !File.Exists(file)) { return null; }
            MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (Stream entry = archive.CreateEntry(Path.GetFileName(file)).Open())
            using (FileStream source = File.OpenRead(file))
            {
                source.CopyTo(entry);
            }
            return zip.ToArray();
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>ComponentPlatform.exe &lt;dllFolder&gt; [port] [publicKeyFile]; the key file defaults to
        /// YOUR_PUBLIC_KEY beside this program, where QuaroNex's encryption library looks for it.</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ComponentPlatform.exe <dllFolder> [port] [publicKeyFile]");
                return 2;
            }
            string keyFile = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "YOUR_PUBLIC_KEY");
            using (ComponentPlatformServer server = new ComponentPlatformServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 8765, keyFile))
            {
                Console.WriteLine("Component platform stand-in on " + server.BaseUrl + " serving " + args[0] + "; public key in " + keyFile);
                Console.WriteLine("Press Enter to stop.");
                if (Console.ReadLine() == null) { System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite); }
            }
            return 0;
        }
    }
}
