/*
 * Checks imported tender XML for area code "269" ("DQDF") and converts it to PDF. ConvertXML2PDF
 * calls a conversion method found by reflection on a caller-supplied type, always passing "CA3" as
 * the first argument. QDImportCheck first resolves the real file path. It then reads the version
 * attributes of the WordDocument element, rejects documents built with a too-old editor, and
 * requires the template version to equal context.QDVersion. An empty return string means the file
 * passed, and any other string is the message to show.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using AlvorioXSDCheck;
using QingBiaoCore;

namespace DqdfExport { 
	[AreaIdent("269", "", "DQDF", "", "", "")]
	class DqdfAreaHandler : ImportCheckBase
    {
        /// <summary>
        /// Prefers the eight-string overload so the company id, PDF path and section type reach the
        /// converter.
        /// </summary>
        public override void ConvertXML2PDF(object o, System.Type s, string xmlpath, string rulepath, string mubanpath, string xsdpath, string compid, string pdfpath, string bdType, string[] args = null)
        {
            MethodInfo method_convert = s.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            if (method_convert != null)
            {
                method_convert.Invoke(o, new object[] { "CA3", xmlpath, rulepath, mubanpath, xsdpath, compid, pdfpath, bdType });
            }
            else
            {
                // Fallback when that overload is absent: the method is looked up by name alone and
                // only the first five values are passed, so compid, pdfpath and bdType are
                // dropped.
                method_convert = s.GetMethod("ConvertXML2PDF");
                method_convert.Invoke(o, new object[] { "CA3", xmlpath, rulepath, mubanpath, xsdpath });
            }
        }
        public override string QDImportCheck(string fileName, string pPW = "")
        {
            // When ComFunction.IsXml returns true the file is rejected at once. Otherwise fileName
            // is replaced by the path GetEconTBFile returns, and all later reading uses that path.
            if (ComFunction.IsXml(fileName))
            {
                return "非标准XML文件请检查！";
            }
            else
            {
                fileName = ComFunction.GetEconTBFile(fileName);
            }

            string message = string.Empty;
            string version = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                var reader1 = System.Xml.XmlReader.Create(fileName);
                // Streams the whole document. If several WordDocument elements exist, the
                // attributes of the last one win, and a missing attribute leaves null.
                while (reader1.Read())
                {
                    if (reader1.NodeType == System.Xml.XmlNodeType.Element && reader1.Name == "WordDocument")
                    {
                        version = reader1.GetAttribute("wx:ver");
                    }
                    if (reader1.NodeType == System.Xml.XmlNodeType.Element && reader1.Name == "WordDocument")
                    {
                        message = reader1.GetAttribute("TemplateVersion");
                    }
                }
                reader1.Close();

                // Example: "7.12;" splits into "7.12" and "", so it is rejected. "7.12;x" passes.
                // A value without ';' is rejected whenever it contains "7.12" after every "11.0"
                // is removed.
                if (version != null)
                {
                    if (version.Contains(";"))
                    {
                        if (version.Replace("11.0", "").Split(';')[0].Contains("7.12"))
                        {
                            try
                            {
                                if (string.IsNullOrEmpty(version.Split(';')[1]))
                                {
                                    return "文档编制版本过低,请重新编制！";
                                }
                            }
                            catch
                            {
                                return "文档编制版本过低,请重新编制！";
                            }
                        }
                    }
                    else if (version.Replace("11.0", "").Contains("7.12"))
                    {
                        return "文档编制版本过低,请重新编制！";
                    }

                }
                // A null or mismatched TemplateVersion counts as a non-standard file, even when
                // the editor version passed.
                if (message != context.QDVersion)
                {
                    return "非标准XML文件请检查！";
                }
                return "";
            }
            catch
            {
                return "非标准XML文件请检查！";
            }
        }

    }
}
