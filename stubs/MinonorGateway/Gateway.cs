// Stand-in for the remote SaaS gateway (and its ePaaS token service) that part 008,
// Alvorio.Minonor.Api.MinonorSaas, talks to. It listens on 127.0.0.1 only, at the port of the
// service-url in resources/api-client.xml, and registers the clients named there. Each call is
// checked (ClientAuthToken, ePaaS Authorization, platformcode) and answered from the request and
// from what earlier calls stored: words found in the text, the file's hash and pages, the weekday
// of the dates asked, the records given by the set/add calls. OCR, face compare and similarity
// give plain answers (image size, byte equality, shared character pairs), not real recognition.
// Start: mono bin/MinonorGateway.exe [path/to/api-client.xml], or Gateway.Start() in-process.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Formatting = Newtonsoft.Json.Formatting;

namespace MinonorGateway
{
    /// <summary>
    /// Routes every request under one lock, counting calls per operation name: paths ending
    /// /oauth2/token go to Token, /integration/ paths to Similarity, and others to the handler
    /// registered under the last path segment, lower-cased. Answer first checks the token
    /// "id@sig@exp", where sig is the URL-safe Base64 HMAC-SHA1 of exp under the id's secret and
    /// exp decodes to Unix seconds not yet past. Send/get pairs share the results dictionary, keyed
    /// by a prefix plus the caller's guid, and the lists hold what set/add calls stored, all in
    /// memory for the life of the process. Refusals keep HTTP 200 with status code "0".
    /// </summary>
    public class Gateway
    {
        public static int Main(string[] args)
        {
            Gateway g = Start(args.Length > 0 ? args[0] : null);
            Console.WriteLine("MinonorGateway listening on " + g.BaseUrl + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static Gateway running;

        /// <summary>Starts the stand-in once per process (later calls return the running one).</summary>
        public static Gateway Start(string clientsXml = null)
        {
            lock (typeof(Gateway))
            {
                return running ?? (running = new Gateway(clientsXml ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources/api-client.xml")));
            }
        }

        public readonly string BaseUrl;
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> secrets = new Dictionary<string, string>();
        private readonly HashSet<string> issued = new HashSet<string>();
        private string platformcode, sm4Key, sm4Iv, epaasId;
        private readonly Dictionary<string, Func<Req, JToken>> ops = new Dictionary<string, Func<Req, JToken>>();
        private readonly Dictionary<string, JToken> results = new Dictionary<string, JToken>();
        private readonly List<JObject> profiles = new List<JObject>(), attaches = new List<JObject>(), applies = new List<JObject>(),
            sections = new List<JObject>(), kpbs = new List<JObject>(), indices = new List<JObject>();
        private readonly Dictionary<string, int> calls = new Dictionary<string, int>();

        private static readonly Encoding U8 = new UTF8Encoding(false), Latin1 = Encoding.GetEncoding(28591);
        private static readonly string[][] SensitiveWords = {
            new[] { "指定品牌", "倾向性表述", "高", "满足需求的品牌" }, new[] { "唯一", "排他性表述", "中", "优先" },
            new[] { "本地企业", "地域限制", "高", "" }, new[] { "原装进口", "倾向性表述", "中", "" } };
        // negativeno, prohibited content, word that shows it, legal basis
        private static readonly string[][] NegativeRules = {
            new[] { "N001", "限定或者指定特定的专利、商标、品牌或者供应商", "指定品牌", "《招标投标法实施条例》第三十二条" },
            new[] { "N002", "以特定行政区域的业绩、奖项作为加分条件或者中标条件", "本地业绩", "《招标投标法实施条例》第三十二条" },
            new[] { "N003", "限定潜在投标人的所有制形式或者组织形式", "国有企业", "《招标投标法实施条例》第三十二条" },
            new[] { "N004", "设定与项目具体特点和实际需要不相适应的资格条件", "注册资本不低于", "《招标投标法实施条例》第三十二条" } };

        private class Req { public JObject P = new JObject(); public byte[] File; public string FileName, Remote; }
        private class Refused : Exception { public Refused(string text) : base(text) { } }

        private Gateway(string clientsXml)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(clientsXml);
            int port = 0;
            foreach (XmlNode c in xml.SelectNodes("/ztb-api-client/clients/client"))
            {
                port = new Uri(c["service-url"].InnerText).Port;
                secrets[c["client-id"].InnerText] = c["client-secret"].InnerText;
                epaasId = c["epaas-client-id"].InnerText;
                secrets[epaasId] = sm4Key = c["epaas-client-secret"].InnerText;
                sm4Iv = c["epaas-client-iv"].InnerText;
                platformcode = c["platformcode"].InnerText;
            }
            BaseUrl = "http://127.0.0.1:" + port;
            Register();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(() => { while (listener.IsListening) { HttpListenerContext ctx = listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Serve(ctx)); } }) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext ctx)
        {
            string reply;
            int status = 200;
            try
            {
                byte[] body;
                using (MemoryStream ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
                string path = ctx.Request.Url.AbsolutePath, op = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
                Req r = Parse(ctx.Request.ContentType ?? "", body);
                r.Remote = ctx.Request.RemoteEndPoint.Address.ToString();
                lock (this)
                {
                    int n;
                    calls.TryGetValue(op, out n);
                    calls[op] = n + 1;
                    if (path.EndsWith("/oauth2/token")) reply = Token(U8.GetString(body));
                    else if (path.StartsWith("/integration/")) reply = Similarity(r);
                    else if (!ops.ContainsKey(op)) { status = 404; reply = "no such service: " + path; }
                    else reply = Answer(ctx.Request, op, r);
                }
            }
            catch (Exception e) { status = 500; reply = e.ToString(); }
            byte[] bytes = U8.GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json;charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static Req Parse(string contentType, byte[] body)
        {
            Req r = new Req();
            Match boundary = Regex.Match(contentType, "boundary=(.+)$");
            if (boundary.Success)
            {
                foreach (string part in Latin1.GetString(body).Split(new[] { "--" + boundary.Groups[1].Value }, StringSplitOptions.None))
                {
                    int head = part.IndexOf("\r\n\r\n");
                    if (head < 0) continue;
                    string headers = part.Substring(0, head);
                    byte[] value = Latin1.GetBytes(part.Substring(head + 4, part.Length - head - 6));
                    Match file = Regex.Match(headers, "filename=\"([^\"]*)\"");
                    if (file.Success) { r.File = value; r.FileName = file.Groups[1].Value; }
                    else r.P = Json<JObject>(U8.GetString(value));
                }
                return r;
            }
            string text = U8.GetString(body).Trim();
            if (text.StartsWith("params=")) text = text.Substring(7);
            if (text.Length > 0 && !text.StartsWith("{")) text = WebUtility.UrlDecode(text);
            if (text.StartsWith("{")) r.P = Json<JObject>(text);
            return r;
        }

        private string Token(string form)
        {
            System.Collections.Specialized.NameValueCollection f = System.Web.HttpUtility.ParseQueryString(form);
            string secret;
            if (f["client_id"] != epaasId || !secrets.TryGetValue(epaasId, out secret) || f["client_secret"] != secret)
                return Reply("0", "能力访问未授权", null);
            string token = Guid.NewGuid().ToString("N");
            issued.Add(token);
            return new JObject { ["custom"] = new JObject { ["access_token"] = token, ["token_type"] = "bearer" } }.ToString(Formatting.None);
        }

        private string Answer(HttpListenerRequest http, string op, Req r)
        {
            string token = http.Headers["ClientAuthToken"] ?? S(r.P, "token");
            string[] t = token.Split('@');
            string secret;
            long expires;
            if (t.Length < 3 || !secrets.TryGetValue(t[0], out secret)
                || t[1] != Convert.ToBase64String(new HMACSHA1(U8.GetBytes(secret)).ComputeHash(U8.GetBytes(t[2]))).Replace('+', '-').Replace('/', '_')
                || !long.TryParse(WebUtility.UrlDecode(U8.GetString(Convert.FromBase64String(t[2]))), out expires) || expires < Now())
                return Reply("0", "Token检验未通过", null);
            if (http.Headers["ClientAuthToken"] != null && !issued.Contains(http.Headers["Authorization"] ?? ""))
                return Reply("0", "能力访问未授权", null);
            if (r.P.Property("platformcode") != null && S(r.P, "platformcode") != platformcode)
                return Reply("0", "平台编号未授权", null);
            if (r.File != null && S(r.P, "filehash") != "" && S(r.P, "filehash") != Md5(r.File))
                return Reply("0", "非法的附件类型", null);
            try { return Reply("1", "成功", ops[op](r)); }
            catch (Refused e) { return Reply("0", e.Message, null); }
            catch (Exception e) { Console.Error.WriteLine(op + ": " + e); return Reply("0", "服务器错误", null); }
        }

        private static string Reply(string code, string text, JToken custom)
        {
            JObject o = new JObject { ["status"] = new JObject { ["code"] = code, ["text"] = text } };
            if (custom != null) o["custom"] = custom;
            return o.ToString(Formatting.None);
        }

        private void Register()
        {
            // 交易智检: sensitive words, garbled text, prohibited content, template, OCR, PDF
            ops["checkgarbledcode"] = r => new JObject { ["checkresult"] = Garbled(B64Text(S(r.P, "checkcontent"))) };
            ops["checksensitive"] = r => new JObject { ["data"] = Sensitive(r) };
            ops["sendapplyforsensitive"] = r => { results["sensitive:" + Need(r.P, "datarowguid")] = Sensitive(r); return new JObject(); };
            ops["getcheckinfoforsensitive"] = r => new JObject { ["data"] = Stored("sensitive:" + Need(r.P, "datarowguid")) };
            ops["getnegativeinfo"] = r => new JObject { ["data"] = new JArray(NegativeRules.Select(n => new JObject { ["negativeno"] = n[0], ["disablecontent"] = n[1] })) };
            ops["sendapplyfornegative"] = r => { results["negative:" + Need(r.P, "datarowguid")] = Negative(r, false); return new JObject(); };
            ops["getcheckinfofornegative"] = r => new JObject { ["data"] = Stored("negative:" + Need(r.P, "datarowguid")) };
            ops["sendapplyforyshjnegative"] = r => { results["yshj:" + Need(r.P, "datarowguid")] = Negative(r, true); return new JObject(); };
            ops["getcheckinfoforyshjnegative"] = r => new JObject { ["data"] = Stored("yshj:" + Need(r.P, "datarowguid")) };
            ops["sendapplyformodeltemp"] = r =>
            {
                results["modeltemp:" + Need(r.P, "datarowguid")] = new JObject { ["url"] = BaseUrl + "/modeltemp/" + S(r.P, "modeltempcode") + "/" + Md5(r.File) + "/" + WebUtility.UrlEncode(S(r.P, "filename")) };
                return new JObject();
            };
            ops["getcheckinfoformodeltemp"] = r => Stored("modeltemp:" + Need(r.P, "datarowguid"));
            ops["checkocr"] = r =>
            {
                using (Image img = Image.FromStream(new MemoryStream(File(r))))
                    return new JObject { ["scanfileinfo"] = new JObject { ["templatetype"] = S(r.P, "templatetype"), ["width"] = img.Width, ["height"] = img.Height, ["size"] = File(r).Length, ["md5"] = Md5(File(r)) }.ToString(Formatting.None) };
            };
            ops["checkpdf"] = r => new JObject { ["data"] = Pdf(File(r), r.P) };
            ops["checkpdfasync"] = r => { results["pdf:" + Need(r.P, "datakey")] = Pdf(File(r), r.P); return new JObject(); };
            ops["checkpdfbatchasync"] = r =>
            {
                JArray batch = (JArray)r.P["condition"];
                foreach (JObject c in batch) results["pdf:" + Need(c, "datakey")] = Pdf(S(c, "filestream") != "" ? Convert.FromBase64String(WebUtility.UrlDecode(S(c, "filestream"))) : new WebClient().DownloadData(Need(c, "fileurl")), c);
                return new JObject { ["count"] = batch.Count };
            };
            ops["getasyncpdfresult"] = r => Stored("pdf:" + Need(r.P, "datakey"));
            ops["sendapplyforsimilarity"] = r => new JObject { ["integrationurl"] = BaseUrl + "/integration" };
            ops["getclusternumber"] = r => new JObject { ["number"] = profiles.Count(p => S(p, "creditcode") == Need(r.P, "unitorgnum")) };
            // 评标报告: built from the opening/evaluation results given by addkpbresult
            ops["getpbbfxml"] = r =>
            {
                List<JObject> found = Need(kpbs.Where(k => S(k, "biaoduanguid") == Need(r.P, "pbbfno")));
                return new JObject { ["xmlcontent"] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><pbbf pbbfno=\"" + SecurityElement.Escape(S(r.P, "pbbfno")) + "\">"
                    + string.Concat(found.Select(k => "<kpb" + string.Concat(k.Properties().Where(p => p.Name != "pbcontent").Select(p => " " + p.Name + "=\"" + SecurityElement.Escape(p.Value.ToString()) + "\"")) + ">" + SecurityElement.Escape(S(k, "pbcontent")) + "</kpb>")) + "</pbbf>" };
            };
            ops["getpbbfbbykey"] = r => new JObject { ["list"] = new JArray(Need(kpbs.Where(k => S(k, "biaoduanguid") == Need(r.P, "pbbfno"))).Select(k => new JObject { [S(r.P, "keyname")] = k[S(r.P, "keyname")] })) };
            ops["getsealbypdf"] = r =>
            {
                byte[] pdf = new WebClient().DownloadData(Need(r.P, "fileurl"));
                Func<string, string, JToken> box = (flag, name) => (bool)r.P[flag] ? Md5(pdf) + ":" + string.Join(",", new[] { "LeftUpX", "LeftUpY", "RightDownX", "RightDownY" }.Select(s => S(r.P, name + s))) : "";
                return new JObject { ["seal"] = box("needSeal", "seal"), ["sign"] = box("needSign", "sign"), ["person_seal"] = box("needPersonSeal", "personSeal") };
            };
            ops["mutualconversionwithpdfandword"] = r =>
            {
                byte[] doc = r.File ?? new WebClient().DownloadData(Need(r.P, "fileurl"));
                results["conversion:" + Need(r.P, "conversionguid")] = new JObject { ["downloadurl"] = BaseUrl + "/download/" + S(r.P, "conversionguid") + "/" + Md5(doc) + (S(r.P, "filetype").ToLower() == "pdf" ? ".docx" : ".pdf") };
                return new JObject();
            };
            ops["getconversionpdforword"] = r => Stored("conversion:" + Need(r.P, "conversionguid"));
            // 招投标文件检测: apply, check points, results
            ops["tbfilecheck"] = r =>
            {
                string text = Text(r.File ?? new WebClient().DownloadData(Need(r.P, "url")));
                JObject ext = Json<JObject>(S(r.P, "extinfo"));
                JObject apply = new JObject { ["applyguid"] = Guid.NewGuid().ToString(), ["applydate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["filename"] = S(r.P, "filename"), ["checkstatus"] = "2", ["fileguid"] = S(r.P, "fileguid") };
                apply["points"] = new JObject
                {
                    ["sensitive"] = new JArray("敏感词检测", Words(text, "")),
                    ["negative"] = new JArray("禁限内容检测", Negative(new Req { File = U8.GetBytes(text) }, false)),
                    ["danwei"] = new JArray("单位名称一致性检测", text.Contains(S(ext, "danweiname")) ? new JArray() : new JArray(new JObject { ["danweiname"] = S(ext, "danweiname"), ["text"] = "文件中未出现投标单位名称" }))
                };
                applies.Add(apply);
                return new JObject { ["applyguid"] = apply["applyguid"] };
            };
            ops["gettbfilechecklist"] = r => new JObject { ["data"] = new JArray(applies.Where(a => S(a, "fileguid") == Need(r.P, "fileguid")).Select(a => new JObject { ["applyguid"] = a["applyguid"], ["applydate"] = a["applydate"], ["filename"] = a["filename"], ["checkstatus"] = a["checkstatus"] })) };
            ops["gettbfilecheckpointlist"] = r => new JObject
            {
                ["applyguid"] = S(r.P, "applyguid"), ["platformcode"] = platformcode,
                ["data"] = new JArray(Apply(r).Properties().Select(p => new JObject { ["checkpointguid"] = p.Name, ["checkpointname"] = p.Value[0], ["checkstatus"] = ((JArray)p.Value[1]).Count == 0 ? "1" : "2" }))
            };
            ops["gettbfilecheckresult"] = r => new JObject
            {
                ["applyguid"] = S(r.P, "applyguid"), ["platformcode"] = platformcode,
                ["data"] = new JArray(Apply(r).Properties().Where(p => S(r.P, "checkpointguid") == "" || p.Name == S(r.P, "checkpointguid"))
                    .Select(p => new JObject { ["checkpointguid"] = p.Name, ["checkpointname"] = p.Value[0], ["abnormalcontentlist"] = p.Value[1].ToString(Formatting.None) }))
            };
            ops["getzbkeyinfofile"] = r =>
            {
                List<JObject> found = Need(applies.Where(a => S(a, "fileguid") == Need(r.P, "fileguid")));
                return Xlsx(new[] { new[] { "文件名", "申请时间", "检测点", "异常内容" } }.Concat(found.SelectMany(a => ((JObject)a["points"]).Properties()
                    .Select(p => new[] { S(a, "filename"), S(a, "applydate"), p.Value[0].ToString(), string.Join("；", p.Value[1].Select(x => x["content"] ?? x["abnormalcontent"] ?? x["text"])) }))));
            };
            ops["comparefacedat"] = r =>
            {
                byte[] a, b;
                if (r.File != null) { JObject two = Json<JObject>(U8.GetString(r.File)); a = Convert.FromBase64String(S(two, "imagea")); b = Convert.FromBase64String(S(two, "imageb")); }
                else { a = new WebClient().DownloadData(Need(r.P, "imageurla")); b = new WebClient().DownloadData(Need(r.P, "imageurlb")); }
                return Quota("comparefacedat", new JObject { ["result"] = Md5(a) == Md5(b) ? "1" : "0" });
            };
            // 辅助评标: the formula value is the sum of the numbers in the atom evaluation data
            ops["getpfdinfo"] = r => Quota("getpfdinfo", new JObject
            {
                ["enable"] = S(r.P, "projectguid") == "" ? "0" : "1",
                ["pfd"] = new JArray(((JArray)r.P["assessitemcode"] ?? new JArray()).Select(c => new JObject { ["assessitemcode"] = c, ["projectguid"] = S(r.P, "projectguid"),
                    ["datakeys"] = new JArray(results.Where(x => x.Key.StartsWith("formual:") && S((JObject)x.Value, "projectguid") == S(r.P, "projectguid")).Select(x => x.Value["datakey"])) }))
            });
            ops["calformualdata"] = r =>
            {
                JObject v = new JObject { ["datakey"] = Need(r.P, "datakey"), ["projectguid"] = S(r.P, "projectguid"), ["bidsectionguid"] = S(r.P, "bidsectionguid"), ["tenderguid"] = S(r.P, "tenderguid"),
                    ["assessitemcode"] = r.P["assessitemcode"], ["value"] = Regex.Matches(S(r.P, "assessatomevaldata"), @"-?\d+(\.\d+)?").Cast<Match>().Sum(m => decimal.Parse(m.Value, CultureInfo.InvariantCulture)) };
                results["formual:" + S(r.P, "datakey")] = v;
                return v;
            };
            ops["getformualdata"] = r => Stored("formual:" + Need(r.P, "datakey"));
            // 交易智问: the SM4-sealed question is opened with the client's ePaaS key
            ops["guide"] = r =>
            {
                string question = Open(S(r.P, "tipinfo"));
                string[][] faq = { new[] { "CA", "请插入CA锁后在“证书管理”中重新登录。" }, new[] { "上传", "投标文件须在截止时间前上传，单个文件不超过200M。" }, new[] { "保证金", "保证金到账后在“我的项目”中查看缴纳状态。" } };
                string[] hit = faq.FirstOrDefault(f => question.Contains(f[0]));
                return new JObject { ["userguid"] = Open(S(r.P, "userguid")), ["tipinfo"] = question, ["answer"] = hit != null ? hit[1] : "已转人工客服" };
            };
            // 交易智信: chain records, announcements, company profile
            foreach (string[] chain in new[] { new[] { "getchaindanwei", "100" }, new[] { "getchainjsgczhongbiao", "399" }, new[] { "getchainjsgccontract", "399" }, new[] { "getchainzfcgzhongbiao", "304" } })
                ops[chain[0]] = r => new JObject { ["data"] = new JArray(Page(profiles.Where(p => S(p, "datatype") == chain[1]), r.P).Select(p => Row(p))) };
            ops["setspacebaseinfo"] = r =>
            {
                profiles.RemoveAll(p => S(p, "creditcode") == Need(r.P, "creditcode") && S(p, "datatype") == Need(r.P, "datatype") && S(p, "rowguid") == Need(r.P, "rowguid"));
                profiles.Add(new JObject { ["creditcode"] = S(r.P, "creditcode"), ["datatype"] = S(r.P, "datatype"), ["rowguid"] = S(r.P, "rowguid"), ["data"] = Json<JObject>(Need(r.P, "data")), ["inserttime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
                return new JObject();
            };
            ops["getspacebaseinfo"] = r =>
            {
                List<JObject> all = profiles.Where(p => S(p, "creditcode") == Need(r.P, "creditcode") && S(p, "datatype") == S(r.P, "datatype")).ToList();
                JArray list = new JArray(Page(all, r.P).Select(p => new JObject
                {
                    ["data"] = Row(p),
                    ["attachlist"] = new JArray(attaches.Where(a => S(a, "creditcode") == S(p, "creditcode") && S(a, "datatype") == S(p, "datatype")).Select(a => new JObject { ["data"] = a["data"], ["attachstream"] = a["stream"] }))
                }));
                int size = PageSize(r.P, all.Count);
                return new JObject { ["totalcount"] = all.Count, ["totalpage"] = size == 0 ? 0 : (all.Count + size - 1) / size, ["list"] = Seal(list.ToString(Formatting.None)) };
            };
            ops["addspaceattach"] = r =>
            {
                string guid = Guid.NewGuid().ToString();
                JObject check = new JObject { ["danWeiGuid"] = S(r.P, "creditcode"), ["attachCode"] = S(r.P, "attachcode"), ["attachGuid"] = guid, ["checkResult"] = "附件" + S(r.P, "attachname") + "：" + File(r).Length + "字节，MD5 " + Md5(File(r)),
                    ["checkUserName"] = "MinonorGateway", ["checkDate"] = DateTime.Now, ["checkStatus"] = "1", ["finalCheckStatus"] = "1" };
                attaches.Add(new JObject { ["creditcode"] = S(r.P, "creditcode"), ["datatype"] = S(r.P, "datatype"), ["attachguid"] = guid, ["stream"] = Convert.ToBase64String(File(r)),
                    ["data"] = new JObject { ["attachguid"] = guid, ["attachcode"] = S(r.P, "attachcode"), ["checkresult"] = check.ToString(Formatting.None) } });
                return new JObject { ["attachguid"] = guid };
            };
            ops["delspaceattach"] = r =>
            {
                HashSet<string> guids = new HashSet<string>(((JArray)r.P["attachlist"]).Select(g => g.ToString()));
                int removed = attaches.RemoveAll(a => S(a, "creditcode") == S(r.P, "creditcode") && S(a, "datatype") == S(r.P, "datatype") && guids.Contains(S(a, "attachguid")));
                if (removed == 0) throw new Refused("附件不存在");
                return new JObject { ["count"] = removed };
            };
            ops["gettracingsource"] = r =>
            {
                List<JObject> rows = profiles.Where(p => S(p, "datatype") == Need(r.P, "targettable")).ToList();
                IEnumerable<string> fields = S(r.P, "targetfield") != "" ? new[] { S(r.P, "targetfield") } : rows.SelectMany(p => ((JObject)p["data"]).Properties().Select(x => x.Name)).Distinct();
                return new JObject { ["list"] = new JArray(fields.Select(f => new JObject { ["targetfield"] = f,
                    ["sourcelist"] = new JArray(rows.Where(p => p["data"][f] != null).Select(p => new JObject { ["sourcetable"] = "setspacebaseinfo:" + S(p, "creditcode"), ["sourcefield"] = f })) })) };
            };
            ops["getaveragejiaoyitime"] = r =>
            {
                DateTime from = Date(Need(r.P, "starttime")), to = Date(Need(r.P, "endtime"));
                List<double> days = kpbs.Where(k => Date(S(k, "pbstartdate")).Date >= from && Date(S(k, "pbstartdate")).Date <= to).Select(k => (Date(S(k, "pbenddate")) - Date(S(k, "pbstartdate"))).TotalDays).ToList();
                return new JObject { ["averagetime"] = (days.Count == 0 ? 0 : days.Average()).ToString("0.##", CultureInfo.InvariantCulture), ["count"] = days.Count };
            };
            ops["getannouncement"] = r =>
            {
                List<JObject> found = Announcements(S(r.P, "datano")).Where(a => S(a, "gonggaotitle").Contains(S(r.P, "gonggaotitle")) && (S(r.P, "areacode") == "" || S(a, "areacode") == S(r.P, "areacode"))
                    && (Date(S(r.P, "publicstarttime")).Year < 2 || Date(S(a, "publicdate")).Date >= Date(S(r.P, "publicstarttime")))
                    && (Date(S(r.P, "publicendtime")).Year < 2 || Date(S(a, "publicdate")).Date <= Date(S(r.P, "publicendtime")))).ToList();
                int size = (int)r.P["pagesize"], index = Math.Max(1, (int)r.P["pageindex"]);
                return new JObject { ["totalcount"] = found.Count, ["gonggao"] = new JArray(found.Skip((index - 1) * size).Take(size).Select(a => new JObject(a.Properties().Where(p => p.Name != "gonggaocontent")))) };
            };
            ops["getannouncementdetail"] = r => Need(Announcements(S(r.P, "datano")).Where(a => S(a, "gonggaoguid") == Need(r.P, "gonggaoguid"))).First();
            // 统一发布: lookups
            ops["getworkingday"] = r => Days(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), 1);
            ops["getworkingdayyear"] = r => Days(new DateTime(int.Parse(Need(r.P, "Year")), 1, 1), 12);
            ops["getworkingdayyearandmonth"] = r => Days(new DateTime(int.Parse(Need(r.P, "Year")), int.Parse(Need(r.P, "Month")), 1), 1);
            ops["getexchangerate"] = r => new JObject { ["UserArea"] = new JArray(new[] { new object[] { "USD", 7.1 }, new object[] { "EUR", 7.8 }, new object[] { "HKD", 0.91 }, new object[] { "JPY", 0.048 } }
                .Select(x => new JObject { ["hbbm"] = (string)x[0], ["zsj"] = (double)x[1], ["fbdate"] = DateTime.Today.ToString("yyyy-MM-dd") })) };
            ops["getphonearea"] = r =>
            {
                string phone = Need(r.P, "phone");
                if (!Regex.IsMatch(phone, @"^1\d{10}$")) throw new Refused("缺少参数");
                string[][] carriers = { new[] { "中国移动", "134 135 136 137 138 139 147 150 151 152 157 158 159 172 178 182 183 184 187 188 195 197 198" },
                    new[] { "中国联通", "130 131 132 145 155 156 166 167 171 175 176 185 186 196" }, new[] { "中国电信", "133 149 153 173 174 177 180 181 189 190 191 193 199" } };
                string[] carrier = carriers.FirstOrDefault(c => c[1].Split(' ').Contains(phone.Substring(0, 3)));
                return new JObject { ["company"] = carrier != null ? carrier[0] : "", ["card"] = carrier != null ? carrier[0].Substring(2) + "号段" + phone.Substring(0, 3) : "", ["province"] = "", ["city"] = "", ["areacode"] = "", ["zip"] = "" };
            };
            ops["getbankhanghao"] = r =>
            {
                string[][] banks = { new[] { "工商银行", "102" }, new[] { "农业银行", "103" }, new[] { "中国银行", "104" }, new[] { "建设银行", "105" }, new[] { "交通银行", "301" }, new[] { "招商银行", "308" } };
                string[] bank = banks.FirstOrDefault(b => Need(r.P, "bankname").Contains(b[0]));
                if (bank == null) throw new Refused("未找到开户行");
                return new JObject { ["hanghao"] = bank[1], ["bankname"] = bank[0] };
            };
            ops["getstatisticsinfo"] = r => new JObject
            {
                ["abilityNum"] = calls.Count.ToString(), ["totalUsed"] = calls.Values.Sum().ToString(), ["platformNum"] = "1", ["usedPerDay"] = calls.Values.Sum().ToString(),
                ["abilityFrequency"] = calls.Where(c => c.Key.Contains(S(r.P, "abilitytype").ToLowerInvariant())).Sum(c => c.Value).ToString()
            };
            ops["getenterpriseinfo"] = r =>
            {
                JObject p = profiles.FirstOrDefault(x => S(x, "datatype") == "100" && (S(x, "creditcode") == S(r.P, "unitorgnum") || S((JObject)x["data"], "danweiname") == S(r.P, "enterprisename")));
                return p == null ? new JObject { ["enterprisename"] = S(r.P, "enterprisename"), ["unitorgnum"] = S(r.P, "unitorgnum"), ["errormsg"] = "未查询到企业信息" }
                    : new JObject { ["enterprisename"] = S((JObject)p["data"], "danweiname"), ["unitorgnum"] = S(p, "creditcode"), ["errormsg"] = "" };
            };
            ops["getipaddress"] = r => new JObject { ["ipaddress"] = r.Remote, ["data"] = new JObject { ["ip"] = r.Remote } };
            // 优企E选: bid sections, results, indicators
            ops["addbiaoduaninfo"] = r => { Need(r.P, "biaoduanguid"); sections.RemoveAll(s => S(s, "biaoduanguid") == S(r.P, "biaoduanguid")); sections.Add(Stamp(r.P)); return new JObject(); };
            ops["addkpbresult"] = r => { Need(r.P, "biaoduanguid"); kpbs.Add(Stamp(r.P)); return new JObject(); };
            ops["adddingbiaodate"] = r => { Need(sections.Where(s => S(s, "biaoduanguid") == Need(r.P, "biaoduanguid"))).First()["dbdate"] = Need(r.P, "dbdate"); return new JObject(); };
            ops["addbiaoduanindex"] = r =>
            {
                string no = S(Json<JObject>(Need(r.P, "biaoduaninfo")), "biaoduanno");
                foreach (JObject i in Json<JArray>(Need(r.P, "indicators")))
                {
                    if (S(i, "rowguid") == "") i["rowguid"] = Guid.NewGuid().ToString();
                    if (S(i, "year") == "") i["year"] = DateTime.Today.Year;
                    i["biaoduanno"] = no;
                    indices.Add(i);
                }
                return new JObject();
            };
            ops["getindex"] = r => new JObject { ["data"] = new JArray(indices.Where(i => S(i, "isproject") == S(r.P, "isproject"))) };
            ops["getyqscore"] = r => new JObject { ["data"] = new JArray(indices.Where(i => S(i, "biaoduanno") == Need(r.P, "biaoduanno") && Need(r.P, "indicators").Split(',', ';', '"', '[', ']', ' ').Contains(S(i, "item_code")))) };
        }

        private string Similarity(Req r)
        {
            JArray infos = (JArray)r.P["danweiinfos"];
            if (S(r.P, "biaoduanguid") == "" || infos == null || infos.Count < 2) return new JObject { ["code"] = "0", ["error"] = "缺少参数" }.ToString(Formatting.None);
            List<HashSet<string>> pairs = infos.Select(d => new HashSet<string>(Pairs(string.Concat(((JArray)d["fileinfos"] ?? new JArray()).Select(f => B64Text(S((JObject)f, "stream"))))))).ToList();
            JArray data = new JArray();
            for (int i = 0; i < infos.Count; i++)
                for (int j = i + 1; j < infos.Count; j++)
                    data.Add(new JObject { ["danweia"] = infos[i]["danweiname"], ["danweib"] = infos[j]["danweiname"], ["similarity"] = pairs[i].Count + pairs[j].Count == 0 ? 0 : Math.Round((double)pairs[i].Intersect(pairs[j]).Count() / pairs[i].Union(pairs[j]).Count(), 4) });
            return new JObject { ["code"] = "1", ["biaoduanguid"] = S(r.P, "biaoduanguid"), ["data"] = data }.ToString(Formatting.None);
        }

        private static IEnumerable<string> Pairs(string s)
        {
            for (int i = 0; i + 1 < s.Length; i++) yield return s.Substring(i, 2);
        }

        private JArray Sensitive(Req r)
        {
            return Words(r.File != null ? Text(r.File) : B64Text(S(r.P, "checkcontent")), S(r.P, "checktype"));
        }

        private static JArray Words(string text, string checktype)
        {
            return new JArray(SensitiveWords.SelectMany(w => Find(text, w[0]).Select(i => new JObject
            {
                ["checktype"] = checktype, ["content"] = w[0], ["type"] = w[1], ["level"] = w[2], ["correctword"] = w[3],
                ["position"] = i.ToString(), ["sentence"] = Sentence(text, i), ["pagenumber"] = (text.Substring(0, i).Count(c => c == '\f') + 1).ToString()
            })));
        }

        private static JArray Negative(Req r, bool yshj)
        {
            string text = Text(File(r));
            return new JArray(NegativeRules.SelectMany(n => Find(text, n[2]).Select(i =>
            {
                JObject o = new JObject { ["negativeno"] = n[0], ["disablecontentname"] = n[1], ["abnormalcontent"] = Sentence(text, i), ["extendinfo"] = "position=" + i };
                if (yshj)
                {
                    string[] lines = text.Substring(0, i).Split('\n');
                    o["chaptertitle"] = lines.Reverse().FirstOrDefault(l => Regex.IsMatch(l.Trim(), "^第.+章")) ?? "";
                    o["block"] = lines.Length.ToString();
                    o["originals"] = Sentence(text, i);
                    o["explanation"] = n[1];
                    o["law_basis"] = n[3];
                    o["focus"] = n[2];
                    o["judgment_basis"] = "文中出现“" + n[2] + "”";
                }
                return o;
            })));
        }

        private static JArray Garbled(string text)
        {
            Encoding gbk = Encoding.GetEncoding("GBK", new EncoderExceptionFallback(), new DecoderExceptionFallback());
            JArray found = new JArray();
            foreach (Match m in Regex.Matches(text, @"\?{2,}|□+|\uFFFD+|[\uD800-\uDBFF][\uDC00-\uDFFF]|."))
            {
                bool bad = m.Value.Length > 1 || m.Value == "\uFFFD" || m.Value == "□";
                if (!bad) try { gbk.GetBytes(m.Value); } catch (EncoderFallbackException) { bad = true; }
                if (bad) found.Add(new JObject { ["value"] = m.Value, ["position"] = m.Index.ToString(), ["sentence"] = Sentence(text, m.Index) });
            }
            return found;
        }

        private static JObject Pdf(byte[] pdf, JObject p)
        {
            string raw = Latin1.GetString(pdf);
            if (!raw.StartsWith("%PDF-")) throw new Refused("非法的附件类型");
            string text = U8.GetString(pdf);
            return new JObject
            {
                ["datakey"] = S(p, "datakey"), ["templatetype"] = S(p, "templatetype"), ["version"] = raw.Substring(5, 3), ["pages"] = Regex.Matches(raw, @"/Type\s*/Page(?!s)").Count,
                ["size"] = pdf.Length, ["md5"] = Md5(pdf), ["seal"] = S(p, "checkseal") == "1" ? (raw.Contains("/Sig") ? "1" : "0") : "",
                ["contain"] = new JArray(((JArray)p["contain"] ?? new JArray()).Select(c => new JObject { ["name"] = c["name"], ["contain"] = c["contain"], ["found"] = text.Contains(S((JObject)c, "contain")) }))
            };
        }

        private IEnumerable<JObject> Announcements(string datano)
        {
            if (datano == "Chain503")
                return sections.Select(s => new JObject { ["gonggaoguid"] = s["biaoduanguid"], ["gonggaotitle"] = S(s, "biaoduanname") + "招标公告", ["areacode"] = "", ["originaldate"] = s["received"], ["publicdate"] = s["received"],
                    ["gonggaocontent"] = string.Join("\n", s.Properties().Select(p => p.Name + "：" + p.Value)) });
            if (datano == "Chain513")
                return kpbs.Select(k => new JObject { ["gonggaoguid"] = S(k, "biaoduanguid") + "-" + S(k, "danweiname"), ["gonggaotitle"] = S(k, "danweiname") + "中标结果公告", ["areacode"] = "", ["originaldate"] = k["received"], ["publicdate"] = k["received"],
                    ["gonggaocontent"] = string.Join("\n", k.Properties().Select(p => p.Name + "：" + p.Value)) });
            return new JObject[0];
        }

        private JObject Days(DateTime from, int months)
        {
            JArray days = new JArray();
            for (DateTime d = from; d < from.AddMonths(months); d = d.AddDays(1))
            {
                bool weekend = d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday;
                days.Add(new JObject { ["wdate"] = d.ToString("yyyy-MM-dd"), ["isweekend"] = weekend ? 1 : 0, ["isworkingday"] = weekend ? 0 : 1 });
            }
            return new JObject { ["UserArea"] = days };
        }

        private static IEnumerable<JObject> Page(IEnumerable<JObject> rows, JObject p)
        {
            JObject grid = Json<JObject>(S(p, "gridMap") == "" ? "{}" : S(p, "gridMap"));
            foreach (JObject o in ((grid["orderby"] as JArray) ?? new JArray()).Reverse())
                rows = S(o, "sort") == "1" ? rows.OrderByDescending(x => S((JObject)x["data"], S(o, "sortfield")), StringComparer.Ordinal) : rows.OrderBy(x => S((JObject)x["data"], S(o, "sortfield")), StringComparer.Ordinal);
            JObject cond = Json<JObject>(S(p, "conditionMap") == "" ? "{}" : S(p, "conditionMap"));
            List<JObject> all = rows.ToList();
            return all.Skip(cond["first"] != null ? (int)cond["first"] : 0).Take(PageSize(p, all.Count));
        }

        private static int PageSize(JObject p, int count)
        {
            JObject cond = Json<JObject>(S(p, "conditionMap") == "" ? "{}" : S(p, "conditionMap"));
            return cond["pageSize"] != null && (int)cond["pageSize"] > 0 ? (int)cond["pageSize"] : count;
        }

        private static JObject Row(JObject p)
        {
            JObject row = (JObject)p["data"].DeepClone();
            row["rowguid"] = p["rowguid"];
            row["datakey"] = p["creditcode"];
            row["inserttime"] = p["inserttime"];
            return row;
        }

        private JObject Apply(Req r)
        {
            return (JObject)Need(applies.Where(a => S(a, "applyguid") == Need(r.P, "applyguid"))).First()["points"];
        }

        private JObject Quota(string op, JObject custom)
        {
            custom["termofvalidity"] = DateTime.Today.Year + "-12-31";
            custom["leave"] = (1000 - calls[op]).ToString();
            return custom;
        }

        private JToken Stored(string key)
        {
            JToken v;
            if (!results.TryGetValue(key, out v)) throw new Refused("检测未完成");
            return v;
        }

        private static JObject Stamp(JObject p)
        {
            JObject o = (JObject)p.DeepClone();
            foreach (string platformField in new[] { "platformcode", "systemtype", "appname", "projectname", "productname", "areaname", "buname" }) o.Remove(platformField);
            o["received"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return o;
        }

        private string Seal(string plain)
        {
            return BitConverter.ToString(Sm4(true, U8.GetBytes(plain))).Replace("-", "");
        }

        private string Open(string sealedJson)
        {
            try { return U8.GetString(Sm4(false, Enumerable.Range(0, S(Json<JObject>(sealedJson), "data").Length / 2).Select(i => Convert.ToByte(S(Json<JObject>(sealedJson), "data").Substring(i * 2, 2), 16)).ToArray())); }
            catch (Exception) { throw new Refused("解密失败"); }
        }

        private byte[] Sm4(bool encrypt, byte[] data)
        {
            Func<string, byte[]> key16 = s => { byte[] k = new byte[16]; byte[] b = U8.GetBytes(s); Array.Copy(b, k, Math.Min(16, b.Length)); return k; };
            IBufferedCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new SM4Engine()), new Pkcs7Padding());
            cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(key16(sm4Key)), key16(sm4Iv)));
            return cipher.DoFinal(data);
        }

        private static string Xlsx(IEnumerable<string[]> rows)
        {
            const string R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships", P = "http://schemas.openxmlformats.org/package/2006/relationships", M = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                Action<string, string> put = (name, xml) => { using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open(), U8)) w.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml); };
                put("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                put("_rels/.rels", "<Relationships xmlns=\"" + P + "\"><Relationship Id=\"rId1\" Type=\"" + R + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                put("xl/workbook.xml", "<workbook xmlns=\"" + M + "\" xmlns:r=\"" + R + "\"><sheets><sheet name=\"关键信息\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
                put("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + P + "\"><Relationship Id=\"rId1\" Type=\"" + R + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                put("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + M + "\"><sheetData>" + string.Concat(rows.Select(row => "<row>" + string.Concat(row.Select(c => "<c t=\"inlineStr\"><is><t>" + SecurityElement.Escape(c) + "</t></is></c>")) + "</row>")) + "</sheetData></worksheet>");
            }
            return Convert.ToBase64String(ms.ToArray());
        }

        private static string Text(byte[] b)
        {
            if (b.Length > 4 && b[0] == 'P' && b[1] == 'K')
                using (ZipArchive z = new ZipArchive(new MemoryStream(b)))
                    if (z.GetEntry("word/document.xml") != null)
                        using (StreamReader r = new StreamReader(z.GetEntry("word/document.xml").Open()))
                            return WebUtility.HtmlDecode(Regex.Replace(r.ReadToEnd().Replace("</w:p>", "\n"), "<[^>]+>", ""));
            return U8.GetString(b);
        }

        private static string B64Text(string s)
        {
            try { return U8.GetString(Convert.FromBase64String(s)); } catch (FormatException) { return s; }
        }

        private static IEnumerable<int> Find(string text, string word)
        {
            for (int i = text.IndexOf(word, StringComparison.Ordinal); i >= 0; i = text.IndexOf(word, i + word.Length, StringComparison.Ordinal)) yield return i;
        }

        private static string Sentence(string text, int at)
        {
            char[] stops = { '。', '；', '！', '？', '\n' };
            int start = at == 0 ? 0 : text.LastIndexOfAny(stops, at - 1) + 1, end = text.IndexOfAny(stops, at);
            return text.Substring(start, (end < 0 ? text.Length : end) - start).Trim();
        }

        private static byte[] File(Req r)
        {
            if (r.File == null) throw new Refused("缺少参数");
            return r.File;
        }

        private static string Md5(byte[] b)
        {
            return BitConverter.ToString(MD5.Create().ComputeHash(b)).Replace("-", "").ToLowerInvariant();
        }

        private static DateTime Date(string s)
        {
            DateTime d;
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
        }

        private static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        private static T Json<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        private static string S(JObject o, string key)
        {
            JToken t = o == null ? null : o[key];
            return t == null || t.Type == JTokenType.Null ? "" : t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
        }

        private static string Need(JObject o, string key)
        {
            if (S(o, key) == "") throw new Refused("缺少参数");
            return S(o, key);
        }

        private static List<JObject> Need(IEnumerable<JObject> rows)
        {
            List<JObject> list = rows.ToList();
            if (list.Count == 0) throw new Refused("检测未完成");
            return list;
        }
    }
}
