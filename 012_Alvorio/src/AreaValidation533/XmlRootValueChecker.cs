/*
 * Accepts a bid-list file for area 533 only when the first element with the expected name carries
 * the expected attribute value; otherwise it returns an error string.
 */
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Properties;
using AlvorioXSDCheck;
using QingBiaoCore;

namespace AreaValidation533
{
    /// <summary>
    /// 区域认识
    /// </summary>
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("533", "", "", "", "", "")]
    class XmlRootValueChecker : ImportCheckBase
    {

        /// <summary>
        /// 导入前文件校验
        /// </summary>
        public override string QDImportCheck(string o, string s = "")
        {
            // The using block disposes the reader, including on the early returns inside the loop.
            using (XmlReader cs = XmlReader.Create(o))
            {
                while (cs.Read())
                {
                    if (cs.NodeType == XmlNodeType.Element)
                    {
                        // Only the first element with this name decides the result: the method
                        // returns at once, whether the value matches or not.
                        if (cs.Name == StringLookup.StringTable.GetString(8164))
                        {
                            if (cs.GetAttribute(StringLookup.StringTable.GetString(8188)) == StringLookup.StringTable.GetString(16346))
                            {
                                return "";
                            }
                            else
                            {
                                return StringLookup.StringTable.GetString(16726);
                            }
                        }
                    }
                }
            }
            // A file with no such element gets the same error as one with a wrong value.
            return StringLookup.StringTable.GetString(16726);
        }
    }
}
