/*
 * Checks an authorized zip before import. It unpacks the archive into the template's TempFile
 * folder and takes an extracted XML file. It reads the EnvironmentCode attribute of /root/TBAG and
 * passes the second ';' segment to the native StringSet export. The bid is accepted only if the
 * returned string contains one of the codes listed for the current area in the 开放接口授权码 resource.
 * An empty return means the import may proceed; any other return is the message to show.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.IO;
using QingBiaoCore;
using Alvorio.ZTB.QingBiao;
using Common = Alvorio.ZTB.QingBiao.Common;
using Properties = Alvorio.ZTB.QingBiao.Properties;

namespace App.Import.Authorization
{
    [Common.AreaIdent("497", "", "DQZiBo", "1", "", "")]
    class AuthorizedZipImportCheck : ImportCheckBase
    {
        #region 导入交易时检查是否适用该导入模块

        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string eString);

        Common.ZipFile ZipFile = new Common.ZipFile();
        public override string QDImportCheck(string path, string option = "")
        {
            string fileDir = AlvoRioQD.context.TemplatePath + "TempFile/";
            Common.DirectoryOpi.TruncateDirPath(fileDir, false);
            ZipFile.UnZipFile(path, fileDir, "");
            //获取解压后的文件
            try
            {
                DirectoryInfo theFolder = new DirectoryInfo(fileDir);
                // Only the last file returned by GetFiles is kept; if the folder is empty, path
                // still holds the zip path and normally fails the .xml test below.
                foreach (FileInfo NextFile in theFolder.GetFiles("*.*"))
                {
                    path = NextFile.FullName;
                }
            }
            catch 
            {
                return "数据文件不存在或不是正确的数据文件类型";            
            }        
            if (!Common.FileOpi.Exists(path) || !path.ToLower().EndsWith(".xml"))
            {
                return "数据文件不存在或不是正确的数据文件类型";
            }
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities; Load
            // sits outside the try, so a malformed file throws to the caller.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(path);
            string envCode = "";
            try
            {
                // A missing TBAG node or EnvironmentCode attribute throws here and is reported
                // through the catch as 导入数据失败.
                envCode = xmlDoc.SelectSingleNode("/root/TBAG").Attributes["EnvironmentCode"].Value;
                //解析由环境签名的授权码
                if (!string.IsNullOrEmpty(envCode))
                {
                    if (envCode.Contains(";"))
                    {
                        // Only the second segment is used: "A;B;C" gives "B", while "A;" gives an
                        // empty string, which takes the else branch.
                        envCode = envCode.Split(';')[1];
                        if (!string.IsNullOrEmpty(envCode))
                        {
                            string decrypted = Marshal.PtrToStringAnsi(StringSet(envCode));//获取解密的字符串
                            bool EnvironmentList = false;
                            //进行验证
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(Properties.Resources.开放接口授权码);
                            XmlNode otherNameList = doc.SelectSingleNode("/root/" + AlvoRioQD.GetProjectInfor().AreaName + "/CodeList");
                            string BuildCode = "";
                            // A CodeList with no children leaves BuildCode empty; splitting that
                            // gives one empty item, and Contains always matches an empty string.
                            foreach (XmlNode node in otherNameList.ChildNodes)
                            {
                                BuildCode += node.Attributes["value"].Value + ",";
                            }
                            if (BuildCode.EndsWith(","))
                            {
                                BuildCode = BuildCode.TrimEnd(',');
                            }
                            foreach (string item in BuildCode.Split(','))
                            {
                                // Matching is by substring, not equality: any listed code
                                // appearing anywhere in the returned string accepts the file.
                                if (decrypted.Contains(item))
                                {
                                    EnvironmentList = true;
                                }
                            }
                            if (!EnvironmentList)
                            {
                                Common.Golobal.Log.Error("导入的环境中该标段的标书不能导入:" + decrypted);
                                return "开检环境与导入环境不一致,请检查项目编号是否正确";
                            }
                        }
                        else
                        {
                            Common.Golobal.Log.Error("无法获取有效的开检环境!");
                            return "该标书版本不支持相应应用";
                        }
                    }
                    else
                    {
                        Common.Golobal.Log.Error("无法获取有效的开检环境!" + envCode);
                        return "该标书版本不支持相应应用";
                    }
                }
                else
                {
                    Common.Golobal.Log.Error("无法获取有效的开检环境!");
                    return "该标书版本不支持相应应用";
                }
            }
            catch (Exception ec)
            {
                Common.Golobal.Log.Error("出现错误", ec);
                return "导入数据失败";
            }
            return "";
        }
        #endregion
    }
}
