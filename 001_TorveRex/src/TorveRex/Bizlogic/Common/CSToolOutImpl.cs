/*
 * Implements the signature API's output callbacks against the local disk. A PDF whose src starts
 * with the base URL plus the PDF or temp space is read from, or located at, the local path that
 * PDFShowHelper.SwitchPath maps it to. Signed bytes or streams are written back to that mapped
 * path. Any other URL gives null from the read and path methods. The seal-info callback keeps its
 * string on the shared TBContext singleton instead of on disk.
 */
using System;
using System.IO;

using EpSignature.epsignature.api;
using EpSignature.epsignature.bean;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic.Common {
    public class CSToolOutImpl: DefaultOutImpl {

        public CSToolOutImpl(string AppKey, string AppSecret):base(AppKey,AppSecret) {

        }

        public override byte[] getPDF(EpSignature.epsignature.bean.Pdf pdf) {
            string url = pdf.src;
            // Only these two spaces are mapped. For example, with PDFBaseUrl B and PDF_SPACE P,
            // src "B/P/a.pdf" matches, while "B/X/a.pdf" falls through to the null return.
            if (url.StartsWith(TBContext.Instance.PDFBaseUrl + "/" + TBContext.Instance.PDF_SPACE) ||
                url.StartsWith(TBContext.Instance.PDFBaseUrl + "/" + TBContext.Instance.TEMP_SPACE)) {
                FileStream fs = new FileStream(new PDFShowHelper().SwitchPath(url, false), FileMode.Open, FileAccess.Read);
                try {
                    // The whole file is loaded into one buffer sized from the stream length. A
                    // read exception gives null, and the finally block closes the stream in both
                    // cases.
                    byte[] bytes = new byte[fs.Length];
                    fs.Read(bytes, 0, (int)fs.Length);
                    return bytes;
                } catch (Exception) {

                    return null;
                } finally {
                    if (fs != null) {
                        fs.Close();
                    }
                }
                
            }
            return null;
        }

        public override string getPDFPath(EpSignature.epsignature.bean.Pdf pdf) {
            string url = pdf.src;
            if (url.StartsWith(TBContext.Instance.PDFBaseUrl + "/" + TBContext.Instance.PDF_SPACE) ||
                url.StartsWith(TBContext.Instance.PDFBaseUrl + "/" + TBContext.Instance.TEMP_SPACE)) {
                return new PDFShowHelper().SwitchPath(url, false);
            }
            return null;
        }

        /// <summary>
        /// 保存文档
        /// </summary>
        /// <param name="pdf"></param>
        /// <param name="file"></param>
        public override void dealPDF(EpSignature.epsignature.bean.Pdf pdf, byte[] file) {
            // Unlike the read methods, this does no prefix check, so any src is mapped and the
            // target file is created or overwritten.
            string url = new PDFShowHelper().SwitchPath(pdf.src, false);
            FileStream stream = new FileStream(url, FileMode.Create);
            stream.Write(file, 0, file.Length);
            stream.Close();
        }
        /// <summary>
        /// 保存流
        /// </summary>
        /// <param name="pdf"></param>
        /// <param name="stream"></param>
        public override void dealPDFOs(EpSignature.epsignature.bean.Pdf pdf, FileStream stream) {
            // Rewinds first so the copy covers the whole stream even if the caller left it at its
            // end. The source stream is closed afterwards, so callers must not reuse it.
            stream.Seek(0, SeekOrigin.Begin);
            string url = new PDFShowHelper().SwitchPath(pdf.src, false);
            using (var fs = new FileStream(url, FileMode.Create)) {
                byte[] buffer = new byte[1024];
                int bytesRead;
                while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0) {
                    fs.Write(buffer, 0, bytesRead);
                }
                fs.Close();
            }
            stream.Close();
        }

        public override void dealSealInfo(EpSignature.epsignature.bean.Pdf pdf, string sealInfo) {
            TBContext.Instance.SignatureInfo = sealInfo;
        }
    }
}
