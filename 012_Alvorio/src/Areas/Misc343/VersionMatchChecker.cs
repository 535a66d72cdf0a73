/*
 * Rejects an imported bill when the 企业版本号 attribute differs from context.QDVersion. The attribute
 * is read from the first 基本信息 element of the file mapped by ComFunction.GetEconTBFile. Read or
 * parse failures return the same version error, and an empty string means the versions matched.
 */
using QingBiaoCore;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace Areas.Misc343
{
    [AreaIdent("343", "", "", "", "", "")]//343 dqdm
    class VersionMatchChecker : ImportCheckBase
    {

        public override string QDImportCheck(string path, string type = "")
        {
            #region 对导入的清单的版本进行控制 20181113
            path = ComFunction.GetEconTBFile(path);
            string info = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlReader r = XmlReader.Create(path);
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element && r.Name == "基本信息")
                    {
                        info = r.GetAttribute("企业版本号");
                        break;
                    }
                }
                r.Close();
                // The comparison is ordinal string equality; when no 基本信息 element exists, info
                // stays empty and matches only an empty QDVersion.
                if (info == context.QDVersion) { }
                else
                {
                    return "清单版本不正确，请核查是的否使用最新清单模板";
                }
            }
            catch
            {
                return "清单版本不正确，请核查是的否使用最新清单模板";
            }
            #endregion
            return "";
        }
    }
}
