// Stand-in for the member web service (会员信息服务 at the setting WebServiceIP) that the tender client's company
// record sync (005 GetHuiYuanInfo, LorroLin.GetHuiYuanInfo) calls, listening on 127.0.0.1 only. It serves the members
// of a data file (members.xml): each <Member LoginID= Password= CertSN= DogNum= UserTypes="13;14"> holds the
// company's records as a <ZhengType> document (<Main Type= mc=> sections of records).
// GET /WebService.asmx?wsdl: the WSDL of its operations (namespace http://tempuri.org/). POST: SOAP 1.1 requests:
//   GetUserTypeList(token, appId, ext, certSN, loginID, dogNum)       the member's identity types, ";"-separated
//   GetUserTypeListByPwd(token, appId, ext, password, loginID, dogNum)
//   GetAllQyInfo(token, appId, ext, certSN, loginID, danWeiType)      the member's ZhengType, empty for another type
//   GetAllQyInfoByPwd(token, appId, ext, password, loginID, danWeiType)
//   GetAllQyInfoByBiaoShuDogNum(token, appId, ext, dogNum, danWeiType)
//   GetSysDate()                                                      the server's time
// A member is found by certificate serial number when one is given, else by login name (and password: the client
// sends it DES-encrypted, hex), or by dongle number. The token must be the lower-case MD5 hex of
// "**" + appId + the credentials + "##", as the client makes it; a wrong token or password is a SOAP fault.
// Start: mono MemberService.exe [port] [members.xml]   (default 18090 and MemberServiceData/members.xml)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace MemberService
{
    public class MemberService : IDisposable
    {
        private const string Ns = "http://tempuri.org/";
        private const string DesKey = "YOUR_DES_KEY";
        private static readonly string[][] Operations =
        {
            new[] { "GetUserTypeList", "token", "appId", "ext", "certSN", "loginID", "dogNum" },
            new[] { "GetUserTypeListByPwd", "token", "appId", "ext", "password", "loginID", "dogNum" },
            new[] { "GetAllQyInfo", "token", "appId", "ext", "certSN", "loginID", "danWeiType" },
            new[] { "GetAllQyInfoByPwd", "token", "appId", "ext", "password", "loginID", "danWeiType" },
            new[] { "GetAllQyInfoByBiaoShuDogNum", "token", "appId", "ext", "dogNum", "danWeiType" },
            new[] { "GetSysDate" },
        };
        private readonly HttpListener listener = new HttpListener();
        private readonly string membersFile;

        public MemberService(int port, string membersFile)
        {
            this.membersFile = membersFile;
            Url = "http://127.0.0.1:" + port + "/WebService.asmx";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18090;
            string file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MemberServiceData", "members.xml");
            using (MemberService service = new MemberService(port, Path.GetFullPath(file)))
            {
                Console.WriteLine("Member service on " + service.Url + ", members " + file + "; Enter stops it.");
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            listener.Close();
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
            string reply;
            int status = 200;
            try
            {
                if (ctx.Request.HttpMethod == "GET" && ctx.Request.Url.Query.ToLowerInvariant() == "?wsdl")
                    reply = Wsdl();
                else
                {
                    XmlDocument request = new XmlDocument();
                    request.Load(ctx.Request.InputStream);
                    XmlElement call = (XmlElement)request.SelectSingleNode("//*[local-name()='Body']/*");
                    string[] operation = Operations.FirstOrDefault(o => o[0] == call.LocalName);
                    if (operation == null)
                        throw new Exception("未知的操作 " + call.LocalName);
                    string[] args = operation.Skip(1).Select(p => call.SelectSingleNode("*[local-name()='" + p + "']")?.InnerText ?? "").ToArray();
                    reply = Envelope("<" + call.LocalName + "Response xmlns=\"" + Ns + "\"><" + call.LocalName + "Result>"
                        + SecurityElement.Escape(Call(call.LocalName, args)) + "</" + call.LocalName + "Result></" + call.LocalName + "Response>");
                }
            }
            catch (Exception ex)
            {
                status = 500;
                reply = Envelope("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + body + "</soap:Body></soap:Envelope>";
        }

        private string Wsdl()
        {
            StringBuilder types = new StringBuilder();
            foreach (string[] operation in Operations)
                types.Append("<s:element name=\"" + operation[0] + "\"><s:complexType><s:sequence>"
                    + string.Concat(operation.Skip(1).Select(p => "<s:element minOccurs=\"0\" maxOccurs=\"1\" name=\"" + p + "\" type=\"s:string\" />"))
                    + "</s:sequence></s:complexType></s:element><s:element name=\"" + operation[0] + "Response\"><s:complexType><s:sequence>"
                    + "<s:element minOccurs=\"0\" maxOccurs=\"1\" name=\"" + operation[0] + "Result\" type=\"s:string\" /></s:sequence></s:complexType></s:element>");
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><wsdl:definitions xmlns:s=\"http://www.w3.org/2001/XMLSchema\" xmlns:wsdl=\"http://schemas.xmlsoap.org/wsdl/\""
                + " xmlns:soap=\"http://schemas.xmlsoap.org/wsdl/soap/\" targetNamespace=\"" + Ns + "\"><wsdl:types><s:schema elementFormDefault=\"qualified\" targetNamespace=\""
                + Ns + "\">" + types + "</s:schema></wsdl:types><wsdl:service name=\"WebService\"><wsdl:port name=\"WebServiceSoap\"><soap:address location=\""
                + Url + "\" /></wsdl:port></wsdl:service></wsdl:definitions>";
        }

        private string Call(string operation, string[] a)
        {
            if (operation == "GetSysDate")
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            bool byDog = operation == "GetAllQyInfoByBiaoShuDogNum";
            // The token covers the credentials: certSN/password, loginID and (GetUserTypeList*) dogNum; or dogNum alone.
            string credentials = byDog ? a[3] : a[3] + a[4] + (operation.StartsWith("GetUserTypeList") ? a[5] : "");
            if (a[0] != MD5Hex("**" + a[1] + credentials + "##"))
                throw new Exception("校验码错误");
            XmlElement member = FindMember(operation.EndsWith("ByPwd") ? "" : byDog ? "" : a[3], byDog ? "" : a[4], byDog ? a[3] : "");
            if (member != null && operation.EndsWith("ByPwd") && member.GetAttribute("Password") != DecryptPassword(a[3]))
                throw new Exception("用户名或密码错误");
            string[] types = member == null ? new string[0] : member.GetAttribute("UserTypes").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (operation.StartsWith("GetUserTypeList"))
                return string.Join(";", types);
            XmlNode records = member == null ? null : member.SelectSingleNode("ZhengType");
            return records == null || !types.Contains(byDog ? a[4] : a[5]) ? "<ZhengType />" : records.OuterXml;
        }

        /// <summary>The member with the certificate serial number, else the login name, else the dongle number.</summary>
        private XmlElement FindMember(string certSN, string loginID, string dogNum)
        {
            XmlDocument members = new XmlDocument();
            members.Load(membersFile);
            foreach (XmlElement member in members.DocumentElement.SelectNodes("Member"))
                if (certSN != "" ? member.GetAttribute("CertSN") == certSN : loginID != "" ? member.GetAttribute("LoginID") == loginID
                    : dogNum != "" && member.GetAttribute("DogNum") == dogNum)
                    return member;
            return null;
        }

        private static string MD5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>The client's DES: key and IV are the first 8 characters of the upper-case MD5 hex of the key text.</summary>
        private static string DecryptPassword(string hex)
        {
            byte[] key;
            using (MD5 md5 = MD5.Create())
                key = Encoding.ASCII.GetBytes(BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(DesKey))).Replace("-", "").Substring(0, 8));
            byte[] data = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            try
            {
                using (DES des = DES.Create())
                    return Encoding.Default.GetString(des.CreateDecryptor(key, key).TransformFinalBlock(data, 0, data.Length));
            }
            catch (CryptographicException)
            {
                return null;
            }
        }
    }
}
