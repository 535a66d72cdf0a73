/*
 * Validates an imported file by passing the version attribute of its Document elements through the
 * native StringSet export. The returned text must contain at least one permission code listed for
 * the current project area in the embedded authorization resource. Returns an empty string on
 * success, "签到文件有误！" when no listed code matches, and "文件有误！" for any exception.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.Properties;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using AlvorioXSDCheck;

namespace AuthorizationCheck
{
    [AreaIdent("468", "", "", "2", "", "")]
    class OpenApiAuthChecker : QingBiaoCore.ImportCheckBase//其他行业（一次书：模板）
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string xx);

        //判断加密的文件是否是正确
        public override string QDImportCheck(string qdPath, string XMType = "")
        {
            string message = "";
            string path = "";
            // qdPath is replaced with the economic tender file resolved from the context's QD
            // type, so everything below reads that file rather than the path passed in.
            qdPath = ComFunction.GetEconTBFile((Alvorio.ZTB.QingBiao.Common.TBContext.EconType)Convert.ToInt32(context.QDType), qdPath, TBContext.Econ.TB);
            try
            {
                XmlReader reader = XmlReader.Create(qdPath);
                while (reader.Read())
                {
                    // The reader scans the whole file, so if several Document elements carry a
                    // version the last one wins; with none, path stays empty and is still passed
                    // to StringSet.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Document")
                    {
                        if (reader["version"] != null)
                            path = reader["version"].ToString();
                    }
                }

                reader.Close();

                if (!string.IsNullOrEmpty(message))
                    return message;

                string stemp = Marshal.PtrToStringAnsi(StringSet(path));

                //开放授权处理

                bool bflag = false;
                XmlDocument doc = new XmlDocument();

                doc.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
                // If no Item has an SFTBName equal to the project's area name, xnode is null, the
                // loop throws, and the catch returns "文件有误！".
                XmlNode xnode = doc.SelectSingleNode("Root/Item[@SFTBName=\"" + AlvoRioQD.GetProjectInfor().AreaName + "\"]");
                string sathority = "";
                foreach (XmlNode port in xnode.ChildNodes)
                {
                    // Codes are joined with commas and the trailing comma is trimmed, so children
                    // with SFTBType A and B give "A,B", which is split back into A and B for
                    // matching.
                    sathority += port.Attributes["SFTBType"].Value + ",";
                }
                if (sathority.EndsWith(","))
                {
                    sathority = sathority.TrimEnd(',');
                }
                foreach (string item in sathority.Split(','))
                {
                    if (stemp.Contains(item))
                    {
                        bflag = true;
                    }
                }
                if (!bflag)
                {
                    message = "签到文件有误！！！";
                    Golobal.Log.Error("文件种类：" + stemp);
                }
            }
            catch
            {
                return "文件有误！";
            }
            return message;
        }
    }
}
