/*
 * Checks an imported bill file whose root element is exportData: its beUsing attribute must be "1"
 * and its versions attribute must equal context.ZBQDVersion. It returns "" on success and a
 * message otherwise.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Xml;

namespace Province.ZhouShanNew
{
    [AreaIdent("385", "", "DQZhouShanNew", "1", "", "")]
    internal class ZhouShanQdChecker : QingBiaoCore.ImportCheckBase
    {
        public override string QDImportCheck(string o, string s = "")
        {
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(o);
            string book_app_ver = "";
            string appname = "";
            // The path is relative to the document, so it matches only a root element named
            // exportData.
            if (xd.SelectNodes("./exportData").Count == 0)
            {
                throw new Exception("模板加载格式不对，请重新生成！");
            }
            // A missing beUsing leaves both values ""; a missing versions leaves only the version
            // "".
            try
            {
                XmlNode node = xd.SelectSingleNode("./exportData");
                XmlNode t_node = xd.SelectSingleNode("./project");
                if (node != null)
                {
                    appname = node.Attributes["beUsing"].Value;
                    book_app_ver = node.Attributes["versions"].Value;
                }
            }
            catch
            {
            }
            if (appname != "1")
            {
                string whichois = "投标版";
                // Only beUsing "2" is labelled 招标版; any other value except "1" is labelled 投标版.
                if (appname == "2")
                {
                    whichois = "招标版";
                }
                return "生成插件程序为" + whichois + "，文件和项目不符合，请检查";
            }
            if (context.ZBQDVersion != book_app_ver)
            {
                return "清单插件版本和制作版本不一致，请在插件支技网站中更新";
            }
            return "";
        }
    }
}
