/*
 * Checks a plain XML bill file before import and sends PDF conversion to a converter found by
 * reflection. QDImportCheck returns an empty string only when the file has a G001 tool-version
 * node and GetProjectType yields "4096000".
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace QingBiao.Import.Xml
{
    /// <summary>
    /// 爱清项目
    /// </summary>
    [AreaIdent("108", "", "", "1", "", "")]
    internal class XmlImportHandler : ImportCheckBase
    {
        /// <summary>
        /// 把字符串转化成指针   方法1
        /// </summary>
        [DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string str);
        /// <summary>
        /// Loads filepath directly as XML, not as an archive; a file that is not well-formed throws
        /// from Load instead of producing a message.
        /// </summary>
        public override string QDImportCheck(string filepath, string Extension = "")
        {
            string rs = "";            
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filepath);
            XmlNode node = doc.SelectSingleNode(@"//DATA/INFODATA/CWATERPART/G001");
            if (node == null)
            {
                rs = "该清单没有制作工具版本信息，不是有效的清单文件";
                return rs;
            }
            // GetProjectType loads the file a second time and returns an empty string on any
            // failure. A missing C003 node or YPJYX attribute is therefore reported as the wrong
            // project type.
            if (this.GetProjectType(filepath) != "4096000")
            {
                rs = "该清单不是市政类型的清单";
                return rs;
            }
            return rs;
        }
        /// <summary>
        /// Prefers an eight-string ConvertXML2PDF on cls and passes an empty first argument.
        /// Without that overload, the base implementation handles the call and areacode is not
        /// passed on.
        /// </summary>
        public override void ConvertXML2PDF(object clsobject, Type cls, string Extension, string sNewGUID, string ZBFBRQ, string fbbzh, string fbbbh, string ZBXMID, string bdbh, string[] areacode = null)
        {
            MethodInfo method = cls.GetMethod("ConvertXML2PDF",
                                            new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            if (method != null)
            {
                method.Invoke(clsobject, new object[] { "", Extension, sNewGUID, ZBFBRQ, fbbzh, fbbbh, ZBXMID, bdbh });
            }
            else
            {
                base.ConvertXML2PDF(clsobject, cls, Extension, sNewGUID, ZBFBRQ, fbbzh, fbbbh, ZBXMID, bdbh);
            }
        }
        private string GetProjectType(string filepath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filepath);
                XmlNode node = doc.SelectSingleNode(@"//DATA/INFODATA/CWATERPART/C003");
                return node.Attributes["YPJYX"].Value;
            }
            catch
            {

            }
            // Reached only when loading, the node lookup or the attribute read threw.
            return "";

        }
    }
}
