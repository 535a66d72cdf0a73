/*
 * Checks a zipped bill before import. The archive is unpacked into the template's qd folder and an
 * XML file inside it is picked. That file's root QDXML element must carry the expected name
 * attribute. An empty string means the check passed; any other return value is a message for the
 * user.
 */
using System;
using System.IO;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace WeifangImport
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("497", "", "DQWeiFangNew", "1", "", "")]
    class WeifangImportChecker : ImportCheckBase
    {
        private ZipFile ZipHelp = new ZipFile();

        public override string QDImportCheck(string xmlPath, string flag = "")
        {
            string item = Alvorio.ZTB.QingBiao.AlvoRioQD.context.TemplatePath + "\\qd\\";
            if (DirectoryOpi.Exists(item))
            {
                // Clearing the folder first keeps files from an earlier import out of the search
                // below.
                DirectoryOpi.TruncateDirPath(item);
            }
            ZipHelp.UnZipFile(xmlPath, item);
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(item);
                FileInfo[] files = directoryInfo.GetFiles("*.xml");
                foreach (FileInfo fileInfo in files)
                {
                    // When several XML files exist, the last one returned by GetFiles wins; with
                    // none, xmlPath stays the archive path and normally fails the extension check.
                    xmlPath = fileInfo.FullName;
                }
            }
            catch
            {
                return "该文件格式错误，无法导入";
            }
            if (FileOpi.Exists(xmlPath) && xmlPath.ToLower().EndsWith(".xml"))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(xmlPath);
                try
                {
                    // A missing QDXML element or name attribute throws inside this try and returns
                    // the second message.
                    if (!xmlDocument.SelectSingleNode("QDXML").Attributes["name"].Value.Equals("维坊清单"))
                    {
                        return "该文件格式错误，无法导入";
                    }
                }
                catch (Exception)
                {
                    return "导入文件格式错误，请确认该文件是否为“维坊清单”";
                }
                return "";
            }
            return "不是有效的XML文件";
        }
    }
}
