// Plain stand-in for the CA USB-key middleware (AlvorioCaDotNet), a device this machine does not have.
// The stand-in device holds one software RSA certificate that it makes itself when first used, so signing,
// verifying, encrypting and decrypting run for real (BouncyCastle). It is no real CA: the certificate is
// self-signed. The key's PIN is 111111; it holds no seal. The phone certificate (QR-code requests) is the same key.
// It signs and encrypts the bid file (CreateTBFile) into one XML document: see there.
// The machine-information calls read this machine's own network, host and id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Xml.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;

namespace AlvorioCaDotNet
{
    /// <summary>The middleware's view of one CA key: certificate queries and the key's operations.</summary>
    public class CABase
    {
        public enum LogLevel { Debug, Info, Warn, Error }
        public delegate void LogInfoHandler(LogLevel loglevel, string info);
        public event LogInfoHandler LogInfo;

        private readonly int caType;
        internal CABase(int caType) { this.caType = caType; }

        public int CAType() { return caType; }

        /// <summary>1 when the key answers.</summary>
        public int CAInit(int caType) { Log(LogLevel.Info, "CAInit " + caType); return SoftKey.Device != null ? 1 : 0; }
        public int CertInit(int index) { return SoftKey.Device.Cert != null ? 1 : 0; }

        public string GetCertSN() { return SoftKey.Device.Cert.SerialNumber.ToString(16).ToUpperInvariant(); }
        public string GetCertUnitName() { return SoftKey.Device.Cert.SubjectDN.GetValueList(X509Name.O).Cast<string>().FirstOrDefault() ?? ""; }
        public string GetCertConext() { return Convert.ToBase64String(SoftKey.Device.Cert.GetEncoded()); }
        public string GetCertEncrypt() { return GetCertConext(); }
        public string GetCertDN(string oid) { return SoftKey.Device.Cert.SubjectDN.ToString(); }
        public string GetCertValidDate() { return SoftKey.Device.Cert.NotAfter.ToString("yyyy-MM-dd HH:mm:ss"); }
        public string GetDeviceNum() { return SoftKey.Device.DeviceNum; }
        public string GetCertSKID()
        {
            return BitConverter.ToString(new SubjectKeyIdentifierStructure(SoftKey.Device.Cert.GetPublicKey()).GetKeyIdentifier()).Replace("-", "");
        }

        /// <summary>Signs the Base64 data with SHA256withRSA; returns the Base64 signature.</summary>
        public string SignData(string orgBase64) { return Sign(Convert.FromBase64String(orgBase64)); }

        private static string Sign(byte[] data)
        {
            ISigner signer = SignerUtilities.GetSigner("SHA256withRSA");
            signer.Init(true, SoftKey.Device.Key.Private);
            signer.BlockUpdate(data, 0, data.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }

        /// <summary>"1" when the signature of the Base64 data verifies with the Base64 certificate (the key's own when empty), else "0".</summary>
        public string DataVerify(string orgBase64, string certBase64, string signedBase64)
        {
            try
            {
                X509Certificate cert = string.IsNullOrEmpty(certBase64) ? SoftKey.Device.Cert : new X509CertificateParser().ReadCertificate(Convert.FromBase64String(certBase64));
                ISigner signer = SignerUtilities.GetSigner("SHA256withRSA");
                signer.Init(false, cert.GetPublicKey());
                byte[] data = Convert.FromBase64String(orgBase64);
                signer.BlockUpdate(data, 0, data.Length);
                return signer.VerifySignature(Convert.FromBase64String(signedBase64)) ? "1" : "0";
            }
            catch (Exception e)
            {
                Log(LogLevel.Error, "DataVerify: " + e.Message);
                return "0";
            }
        }

        /// <summary>Encrypts the Base64 data for the certificate in the file at certPath (the key's own when none is given).</summary>
        public string GetEncryptSK(string orgBase64, string certPath)
        {
            X509Certificate cert = string.IsNullOrEmpty(certPath) ? SoftKey.Device.Cert : new X509CertificateParser().ReadCertificate(System.IO.File.ReadAllBytes(certPath));
            return Encrypt(cert, Convert.FromBase64String(orgBase64));
        }

        private static string Encrypt(X509Certificate cert, byte[] data)
        {
            var engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(true, cert.GetPublicKey());
            return Convert.ToBase64String(engine.ProcessBlock(data, 0, data.Length));
        }

        /// <summary>Decrypts with the key's private key; returns the Base64 plain data.</summary>
        public string GetDecryptSK(string encryptedBase64)
        {
            var engine = new Pkcs1Encoding(new RsaEngine());
            engine.Init(false, SoftKey.Device.Key.Private);
            byte[] data = Convert.FromBase64String(encryptedBase64);
            return Convert.ToBase64String(engine.ProcessBlock(data, 0, data.Length));
        }

        /// <summary>True only for the key's PIN.</summary>
        public bool CheckUserPin(string pin) { return SoftKey.Device.CheckPin(pin); }

        public delegate void ImportProcessHandler(string stepName, int percent, string stepUserTime);

        /// <summary>Progress of CreateTBFile.</summary>
        public static event ImportProcessHandler importProcess;

        /// <summary>
        /// Signs and encrypts the bid file. OrgFilePath and TBFilePath hold one path each, or two joined by "*_@_#" in
        /// the same order (one TB path for two originals puts both in it). Each TB path gets one XML document: root
        /// TBFile with the caller's descriptive values as attributes, EncryptKey (a random AES-256 key wrapped with the
        /// RSA key of the certificate at CertPath), SignCert (the key's certificate) and, per original, TBData (its
        /// name, IV and SHA256withRSA signature as attributes, the AES-CBC encrypted file in Base64).
        /// C005 when a "PIN" is passed that is not the key's; C010 with the reason when a file or the certificate fails.
        /// </summary>
        public TBFile.RtnMsg CreateTBFile(Dictionary<string, string> param)
        {
            string pin;
            if (param.TryGetValue("PIN", out pin) && !CheckUserPin(pin))
                return new TBFile.RtnMsg { RtnCode = "C005", RtnContent = "CA锁密码校验失败，不能签名加密投标文件" };
            string[] separator = { "*_@_#" };
            string[] orgs = Param(param, "OrgFilePath").Split(separator, StringSplitOptions.None);
            string[] outs = Param(param, "TBFilePath").Split(separator, StringSplitOptions.None);
            string missing = orgs.FirstOrDefault(f => !System.IO.File.Exists(f));
            if (missing != null)
                return new TBFile.RtnMsg { RtnCode = "C010", RtnContent = "原始文件不存在：" + missing };
            var random = new SecureRandom();
            byte[] key = new byte[32];
            random.NextBytes(key);
            string encryptKey;
            try
            {
                encryptKey = Encrypt(new X509CertificateParser().ReadCertificate(System.IO.File.ReadAllBytes(Param(param, "CertPath"))) ?? throw new System.IO.InvalidDataException("不是证书"), key);
            }
            catch (Exception e)
            {
                return new TBFile.RtnMsg { RtnCode = "C010", RtnContent = "招标人证书无法读取：" + e.Message };
            }
            for (int i = 0; i < outs.Length; i++)
            {
                importProcess?.Invoke("签名加密" + System.IO.Path.GetFileName(outs[i]), i * 100 / outs.Length, "");
                var doc = new XElement("TBFile",
                    new[] { "TBFileGuid", "FileGLGuid", "BiaoDuanNo", "BiaoDuanName", "Version", "UnitName", "CryptType" }
                        .Where(param.ContainsKey).Select(n => new XAttribute(n, param[n] ?? "")),
                    new XElement("EncryptKey", encryptKey),
                    new XElement("SignCert", GetCertConext()));
                foreach (string org in outs.Length == orgs.Length ? new[] { orgs[i] } : orgs)
                {
                    byte[] data = System.IO.File.ReadAllBytes(org), iv = new byte[16];
                    random.NextBytes(iv);
                    IBufferedCipher aes = CipherUtilities.GetCipher("AES/CBC/PKCS7PADDING");
                    aes.Init(true, new ParametersWithIV(new KeyParameter(key), iv));
                    doc.Add(new XElement("TBData", new XAttribute("Name", System.IO.Path.GetFileName(org)),
                        new XAttribute("IV", Convert.ToBase64String(iv)), new XAttribute("Sign", Sign(data)),
                        Convert.ToBase64String(aes.DoFinal(data))));
                }
                doc.Save(outs[i]);
            }
            importProcess?.Invoke("签名加密完成", 100, "");
            return new TBFile.RtnMsg { RtnCode = "1", RtnContent = "" };
        }

        private static string Param(Dictionary<string, string> param, string name)
        {
            string value;
            return param.TryGetValue(name, out value) && value != null ? value : "";
        }

        /// <summary>A QR-code (mobile certificate) request: the phone certificate is the stand-in's key, good while it answers.</summary>
        public TBFile.TBFileResult ProcessTBFileRequest(TBFile.TBFileCAContext request)
        {
            Log(LogLevel.Info, "ProcessTBFileRequest " + request.body.qrinfo.des);
            return new TBFile.TBFileResult { IsGood = SoftKey.Device.Cert != null };
        }

        /// <summary>The key holds no seal: empty.</summary>
        public string GetSealInfo(string ext) { return ""; }

        private void Log(LogLevel level, string text) { LogInfo?.Invoke(level, text); }
    }

    /// <summary>The one software key of the stand-in device.</summary>
    internal class SoftKey
    {
        private static SoftKey device;
        internal static SoftKey Device { get { lock (typeof(SoftKey)) return device ?? (device = new SoftKey()); } }

        internal readonly AsymmetricCipherKeyPair Key;
        internal readonly X509Certificate Cert;
        internal readonly string DeviceNum;
        private const string Pin = "111111";

        private SoftKey()
        {
            var random = new SecureRandom();
            var gen = new RsaKeyPairGenerator();
            gen.Init(new KeyGenerationParameters(random, 2048));
            Key = gen.GenerateKeyPair();
            var certGen = new X509V3CertificateGenerator();
            var name = new X509Name("CN=CA stand-in key, O=Stand-in bidder unit, C=CN");
            certGen.SetSerialNumber(BigInteger.ProbablePrime(64, random));
            certGen.SetIssuerDN(name);
            certGen.SetSubjectDN(name);
            certGen.SetNotBefore(DateTime.UtcNow.Date.AddDays(-1));
            certGen.SetNotAfter(DateTime.UtcNow.Date.AddYears(1));
            certGen.SetPublicKey(Key.Public);
            Cert = certGen.Generate(new Asn1SignatureFactory("SHA256WithRSA", Key.Private, random));
            DeviceNum = BitConverter.ToString(DigestUtilities.CalculateDigest("SHA1", Cert.GetEncoded()), 0, 8).Replace("-", "");
        }

        internal bool CheckPin(string pin) { return pin == Pin; }
    }

    /// <summary>The middleware's entry points: key instances and machine information.</summary>
    public static class AlvoRioCA
    {
        public static CABase GetCAInstance(int caType) { return new CABase(caType); }

        public static int EpCertInit(int index) { return SoftKey.Device.Cert != null ? 1 : 0; }

        public static string GetCertSN() { return new CABase(0).GetCertSN(); }

        private static NetworkInterface ActiveInterface()
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up
                && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
        }

        public static string GetMac(string diskFlag)
        {
            NetworkInterface n = ActiveInterface();
            return n == null ? "" : BitConverter.ToString(n.GetPhysicalAddress().GetAddressBytes());
        }

        public static string GetiWebOAMac(string diskFlag) { return GetMac(diskFlag); }

        public static string GetActiveIp()
        {
            NetworkInterface n = ActiveInterface();
            if (n == null) return "";
            var ip = n.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
            return ip == null ? "" : ip.Address.ToString();
        }

        public static string GetiWebOAIp() { return GetActiveIp(); }

        public static string GetHostName() { return System.Net.Dns.GetHostName(); }

        /// <summary>This machine's id (/etc/machine-id here); empty when it has none.</summary>
        public static string EpGetHardDiskID()
        {
            return System.IO.File.Exists("/etc/machine-id") ? System.IO.File.ReadAllText("/etc/machine-id").Trim() : "";
        }

        /// <summary>The middleware's own version; the region code selects no other driver here.</summary>
        public static string GetDriverVersion(string dqCode) { return typeof(AlvoRioCA).Assembly.GetName().Version.ToString(); }
    }
}

namespace AlvorioCaDotNet.TBFile
{
    public class CertObject
    {
        public string sn { get; set; }
        public string cn { get; set; }
        public string dn { get; set; }
        public string signcert { get; set; }
        public string decryptcert { get; set; }
        public string devicenum { get; set; }
        public string dognum { get; set; }
        public string skid { get; set; }
        public string yxq { get; set; }
        public string GetSealInfo { get; set; }
    }

    public class SignBean
    {
        public string oid { get; set; }
        public string org { get; set; }
        public string signed { get; set; }
        public string cert { get; set; }
        public string desc { get; set; }
    }

    public class DecryBean
    {
        public string org { get; set; }
        public string encryed { get; set; }
    }

    public class QrInfo
    {
        public string qrcodetype { get; set; }
        public string platformcode { get; set; }
        public string des { get; set; }
        public CertObject certobject { get; set; }
        public List<SignBean> signatureobjects { get; set; } = new List<SignBean>();
        public List<DecryBean> decryptobjects { get; set; } = new List<DecryBean>();
        public Dictionary<string, string> ext { get; set; } = new Dictionary<string, string>();
    }

    public class QueryBody
    {
        public QrInfo qrinfo { get; set; }
        public string qrstatus { get; set; }
    }

    /// <summary>The middleware's answer: RtnCode "1" is success.</summary>
    public class RtnMsg
    {
        public string RtnCode { get; set; }
        public string RtnContent { get; set; }
    }

    public class TBFileResult
    {
        public bool IsGood { get; set; }
    }

    /// <summary>A QR-code request of the CA middleware (what the phone app is asked to do).</summary>
    public class TBFileCAContext
    {
        public Dictionary<string, string> Param { get; private set; }
        public QueryBody body { get; set; }
        public string AppName { get; set; }
        public string AppUrl { get; set; }

        public static TBFileCAContext getInstance(Dictionary<string, string> param)
        {
            string type;
            param.TryGetValue("QrCodeType", out type);
            return new TBFileCAContext { Param = param, body = new QueryBody { qrinfo = new QrInfo { qrcodetype = type } } };
        }
    }

    /// <summary>One request to the key, as the local web interface receives it in JSON.</summary>
    public class TBFileCAQuery
    {
        public QueryBody body { get; set; }
    }
}

namespace Alvorio.ZTB.WebControls
{
    /// <summary>Settings of the document viewer control; the display classes are nested by document and control type.</summary>
    public class EpDocShowCtl
    {
        public enum DocType { PDF, Word, Excel, Tiff, Xml, Jpg }

        public string ID { get; set; }
        public DocType DocumentType { get; set; }
        public string ControlType { get; set; }
        public string RegisterKey { get; set; }
        public string BZTCodeParam { get; set; }
        public bool CanOpenCloseFile { get; set; }
        public bool CanVerifySign { get; set; }
        public bool CanPrintFile { get; set; }
        public bool CanHandSignFile { get; set; }
        public bool CanSignFile { get; set; }

        public interface IDoc
        {
            string CreateObjScript(EpDocShowCtl ctl, int width, int height);
            string CreateJSObject();
            string InitScript(EpDocShowCtl ctl);
            string OpenScript();
            string CloseScript();
            string FunctionScript(EpDocShowCtl ctl);
        }

        public interface IPdf
        {
            string GetQZEndTime(string licenseKey);
            string GetImgStr(int index, string licenseKey);
            int GetSealCnt(string filePath);
        }
    }
}
