/*
 * Accepts a decrypted section file only if its first element named file has a template attribute
 * equal to 00310005. A different or missing attribute, or no such element at all, returns
 * 非最新模板生成的标段文件.
 */
using System.Xml;
using QingBiaoCore;
using Common = Alvorio.ZTB.QingBiao.Common;
namespace App.Import.XmlAttribute
{
    [Common.AreaIdent("459", "", "", "", "", "")]
    class XmlAttributeImportCheck : ImportCheckBase
    {
        /// <summary>
        /// 解密后的标段文件检查
        /// </summary>
        public override string QDImportCheck(string path, string option = "")
        {
            using (XmlReader reader = XmlReader.Create(path))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // The name test is case-sensitive and the scan stops at the first match,
                        // so later file elements are never examined.
                        if (reader.Name == "file")
                        {
                            string template = reader.GetAttribute("template");
                            if (template == "00310005")
                            {
                                return "";
                            }
                            else
                            {
                                return "非最新模板生成的标段文件";
                            }
                        }
                    }
                }
            }
            return "非最新模板生成的标段文件";
        }
    }
}
