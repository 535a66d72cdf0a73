/*
 * Validates an imported bill file by requiring root/Project, an export/@app of "QDBidDoc" and a
 * Project/@module-id equal to context.ZBQDVersion. The app check comes first, so a file failing
 * both checks gets only the app message.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Xml;

namespace Province.XinChang
{
    [AreaIdent("399", "", "DQXinChang", "1", "", "")]
    internal class XinChangQdChecker : QingBiaoCore.ImportCheckBase
    {
        public override string QDImportCheck(string o, string s = "")
        {
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            // Load runs outside the try block, so its errors propagate.
            xd.Load(o);
            string book_app_ver = "";
            string appname = "";
            // A file without root/Project throws this text instead of returning it.
            if (xd.SelectNodes("./root/Project").Count == 0)
            {
                throw new Exception("模板加载格式不对，请重新生成！");
            }
            // Missing attributes are swallowed here; their values stay "", which fails the app or
            // version check.
            try
            {
                XmlNode node = xd.SelectSingleNode("./root/Project");
                if (node != null)
                {
                    book_app_ver = node.Attributes["module-id"].Value;
                }
                node = xd.SelectSingleNode("./root/export");
                if (node != null)
                {
                    appname = node.Attributes["app"].Value;
                }
            }
            catch (Exception)
            {
            }
            if (appname != "QDBidDoc")
            {
                string whichois = "投标版";
                // Only "ZBQDBidClient" gets the 招标版 label; every other value gets 投标版.
                if (appname == "ZBQDBidClient")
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
