/*
 * Adds two things to ConvertToPDF: a fallback that turns a document into PDF through WPS COM
 * automation, and two helpers that put images and Hashtable bookmark trees into the forms
 * iTextSharp takes. The WPS path is fully late-bound. It creates the application, opens the
 * document, can record hyperlinks in WordHasLinks, then exports. Success means the output file
 * exists. Exceptions are logged with WriteLog and become false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.util;

namespace Alvorio.Common
{
    /// <summary>
    /// WPS 转换，以及 iTextSharp 需要的图片和书签形式
    /// </summary>
    public partial class ConvertToPDF
    {
        /// <summary>
        /// Word 另存失败后用 WPS 转换
        /// </summary>
        private bool ConvertWordByWps(string docPath, string pdfPath, bool checkLinks = false)
        {
            return this.ConvertWPS2PDFUseSaveAs(docPath, pdfPath, checkLinks);
        }

        /// <summary>
        /// WPS 打开文档并导出 PDF；没有安装 WPS 或转换失败时返回 false
        /// </summary>
        public bool ConvertWPS2PDFUseSaveAs(string docPath, string OutPDFPath, bool checkLinks)
        {
            // Looking the type up by ProgID needs no compile-time reference. A null type means the
            // ProgID is not registered, so the method returns false before any COM object is
            // created.
            Type wpsType = Type.GetTypeFromProgID("KWps.Application");
            if (wpsType == null)
            {
                return false;
            }
            object wpsApp = null;
            object wpsDoc = null;
            try
            {
                wpsApp = Activator.CreateInstance(wpsType);
                // Each member is reached through InvokeMember because the COM objects are held as
                // plain object.
                object documents = wpsApp.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, wpsApp, null);
                wpsDoc = documents.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, documents, new object[] { docPath });
                if (checkLinks)
                {
                    object hyperlinks = wpsDoc.GetType().InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, wpsDoc, null);
                    if (Convert.ToInt32(hyperlinks.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, hyperlinks, null)) > 0)
                    {
                        this.WordHasLinks = true;
                    }
                }
                // Success is judged by whether the file exists rather than by the export call's
                // return value.
                wpsDoc.GetType().InvokeMember("ExportAsFixedFormat", BindingFlags.InvokeMethod, null, wpsDoc, new object[] { OutPDFPath, 17 });
                return File.Exists(OutPDFPath);
            }
            catch (Exception ex)
            {
                this.WriteLog(ex.Message, 0);
                return false;
            }
            finally
            {
                // Each object is closed or quit and then released only if it was created, so a
                // failure partway through still cleans up what exists. Close is given false as its
                // only argument.
                if (wpsDoc != null)
                {
                    wpsDoc.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, wpsDoc, new object[] { false });
                    Marshal.ReleaseComObject(wpsDoc);
                }
                if (wpsApp != null)
                {
                    wpsApp.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, wpsApp, null);
                    Marshal.ReleaseComObject(wpsApp);
                }
            }
        }

        /// <summary>
        /// 图片按指定格式编码后交给 iTextSharp
        /// </summary>
        private static iTextSharp.text.Image ImageOf(System.Drawing.Image image, ImageFormat format)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The image is re-encoded in the requested format in memory, and iTextSharp builds
                // its image from those encoded bytes.
                image.Save(stream, format);
                return iTextSharp.text.Image.GetInstance(stream.ToArray());
            }
        }

        /// <summary>
        /// BuildOutlines 的 Hashtable 书签树转成 iTextSharp 的书签形式（子书签列表一并转换）
        /// </summary>
        private static IList<INullValueDictionary<string, object>> ToOutlines(ArrayList outlines)
        {
            List<INullValueDictionary<string, object>> list = new List<INullValueDictionary<string, object>>();
            foreach (Hashtable outline in outlines)
            {
                NullValueDictionary<string, object> item = new NullValueDictionary<string, object>();
                foreach (DictionaryEntry entry in outline)
                {
                    // ArrayList values are converted recursively, so child bookmark lists become
                    // lists of the same dictionary type. Other values pass through unchanged under
                    // the key's string form.
                    item[entry.Key.ToString()] = entry.Value is ArrayList ? ToOutlines((ArrayList)entry.Value) : entry.Value;
                }
                list.Add(item);
            }
            return list;
        }
    }
}
