// Plain stand-in for the EpSignature e-signature SDK (electronic seal device, H5 PDF viewer and its platform).
// No seal device, viewer resources or signing platform exist here. Batch signing still runs its course through the
// host's out-implementation: each PDF is fetched with getPDF, stamped with a trailing stand-in seal comment that
// holds the document's SHA-256, written back with dealPDF, and reported with dealSealInfo. pdfHasSeal looks for
// that comment. Platform actions (doAction) answer that no signing platform is present.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EpSignature.epsignature.bean;

namespace EpSignature.epsignature.bean
{
    public class Pdf
    {
        public string src { get; set; }
    }
}

namespace EpSignature.epsignature.api
{
    /// <summary>The host's access to documents; the SDK reads and writes PDFs only through it.</summary>
    public class DefaultOutImpl
    {
        public DefaultOutImpl(string appKey, string appSecret) { AppKey = appKey; }
        public string AppKey { get; private set; }
        public virtual byte[] getPDF(Pdf pdf) { return null; }
        public virtual string getPDFPath(Pdf pdf) { return null; }
        public virtual void dealPDF(Pdf pdf, byte[] file) { }
        public virtual void dealPDFOs(Pdf pdf, FileStream stream) { }
        public virtual void dealSealInfo(Pdf pdf, string sealInfo) { }
    }

    public class EpSignatureApi
    {
        private const string SealMark = "%EpSignature-stand-in-seal ";
        private readonly DefaultOutImpl outImpl;

        public EpSignatureApi(string serverUrl, string appKey, DefaultOutImpl outImpl) { this.outImpl = outImpl; }

        public static void setPlatFormConfig(string appKey, string appSecret) { }

        /// <summary>The viewer's embedded web resources; the stand-in ships none.</summary>
        public static Stream getResource(string path) { return typeof(EpSignatureApi).Assembly.GetManifestResourceStream(path); }

        public string doAction(string request) { return "{\"code\":\"-1\",\"msg\":\"no signing platform\"}"; }

        /// <summary>Seals each PDF, given by its src address, through the out-implementation.</summary>
        public void BatchSign(List<string> baseReqs)
        {
            foreach (string src in baseReqs)
            {
                var pdf = new Pdf { src = src };
                byte[] bytes = outImpl.getPDF(pdf);
                if (bytes == null) throw new Exception("无法读取文档：" + src);
                string hash;
                using (var sha = SHA256.Create()) hash = BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", "");
                byte[] mark = Encoding.ASCII.GetBytes("\n" + SealMark + hash + "\n");
                byte[] sealedPdf = new byte[bytes.Length + mark.Length];
                Buffer.BlockCopy(bytes, 0, sealedPdf, 0, bytes.Length);
                Buffer.BlockCopy(mark, 0, sealedPdf, bytes.Length, mark.Length);
                outImpl.dealPDF(pdf, sealedPdf);
                outImpl.dealSealInfo(pdf, "{\"src\":\"" + src.Replace("\"", "\\\"") + "\",\"sha256\":\"" + hash + "\"}");
            }
        }

        public static bool pdfHasSeal(string path)
        {
            return File.Exists(path) && Encoding.ASCII.GetString(File.ReadAllBytes(path)).Contains(SealMark);
        }
    }
}
