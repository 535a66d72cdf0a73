/*
 * Accepts a bid-list file for area 547 only when the first element with the expected name has the
 * expected attribute value; otherwise it returns an error string.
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
namespace AreaValidation547
{
    /// <summary>
    /// 区域认识
    /// </summary>
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("547", "", "", "", "", "")]
    class XmlRootAttributeChecker : ImportCheckBase
    {

        /// <summary>
        /// 导入前检查文件
        /// </summary>
        public override string QDImportCheck(string o, string s = "")
        {
            // The using block disposes the reader on every return path.
            using (XmlReader cs = XmlReader.Create(o))
            {
                while (cs.Read())
                {
                    if (cs.NodeType == XmlNodeType.Element)
                    {
                        // The first element with this name settles the result immediately, whether
                        // its value matches or not.
                        if (cs.Name == StringLookup.StringTable.GetString(8164))
                        {
                            if (cs.GetAttribute(StringLookup.StringTable.GetString(8188)) == StringLookup.StringTable.GetString(20380))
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
            // A file without such an element gets the same error as one with a wrong value.
            return StringLookup.StringTable.GetString(16726);
        }
    }
}
