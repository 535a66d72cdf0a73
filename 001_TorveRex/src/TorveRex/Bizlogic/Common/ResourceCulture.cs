/*
 * Switches the WinForms UI between Chinese and English. The calling thread's CurrentCulture
 * carries the choice: SetCurrentCulture sets it from a LanguageType. SetUIChanges, SetButtonUI and
 * GetString read it back to translate control texts through this assembly's resource strings and
 * to swap button images from TorveRex.UI.dll. The choice is stored in Setting.ini beside the
 * executable under UserSetting/Language. GetDefaultLanguageType reads it and
 * setDefaultLanguageType writes it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using BSE.Windows.Forms;

using Alvorio.Controls;
using Alvorio.CtlSkin;

using TorveRex.Bizlogic.Profile;


namespace TorveRex.Bizlogic.Common {

    [CLSCompliant(false)]
    public class ResourceCulture {
        public enum LanguageType : int {
            英文,
            中文
        }

        /// <summary>
        /// 语言转化为类型
        /// </summary>
        /// <param name="languageName"></param>
        /// <returns></returns>
        public static LanguageType Swicth2LanguageType(string languageName) {
            // Only "en-US" gives English. Any other name, including null or "en-GB", falls back to
            // Chinese.
            LanguageType type = LanguageType.中文;
            switch (languageName) {
                case "zh-CN":
                    type = LanguageType.中文;
                    break;
                case "en-US":
                    type = LanguageType.英文;
                    break;
            }

            return type;
        }
        /// <summary>
        /// 类型转化为语言
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string Switch2LanguageName(LanguageType type) {
            string name = "zh-CN";
            switch (type) {
                case LanguageType.中文:
                    name = "zh-CN";
                    break;
                case LanguageType.英文:
                    name = "en-US";
                    break;
            }
            return name;
        }

        /// <summary>
        /// 设置当前应用的语言
        /// </summary>
        /// <param name="type"></param>
        public static void SetCurrentCulture(LanguageType type) {
            string current = Switch2LanguageName(type);
            // Sets CurrentCulture, not CurrentUICulture, and only on the calling thread. The
            // translators below read this same property, so they see the change only on that
            // thread.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(current);
        }

        /// <summary>
        /// 设置某一控件的语言
        /// </summary>
        /// <param name="crt"></param>
        public static void SetUIChanges(Control crt) {
            // WebBrowser controls and everything inside them are skipped.
            if (crt is WebBrowser)//会引起不被卸载
                return;
            LanguageType type = Swicth2LanguageType(Thread.CurrentThread.CurrentCulture.ToString());

            if (crt is EpButton) {
                //设置字体为英文
                if (type == LanguageType.英文)
                    ((EpButton)crt).Font = new System.Drawing.Font("Times New Roman", 10F, System.Drawing.FontStyle.Bold);
                // The current text is the lookup key, and GetString leaves it unchanged when no
                // entry matches.
                crt.Text = GetString(crt.Text);
            }
            else if (crt is ToolStrip) {
                // Items are read from Items rather than Controls, and only the first level of
                // drop-down items is translated.
                foreach (ToolStripItem tstb in ((ToolStrip)crt).Items) {
                    string test = tstb.Text;
                    // The accelerator suffix stays out of the lookup. For example, "Open(&O)"
                    // translates "Open" and then reappends "(&O)".
                    if (test.Contains("(&"))
                        test = GetString(test.Substring(0, test.IndexOf("(&"))) + test.Substring(test.IndexOf("(&")); //小心Replace中()变为"\(+ "这种不识别字符，防止。
                    else
                        test = GetString(test);
                    tstb.Text = test;

                    if (tstb is ToolStripMenuItem) {
                        foreach (ToolStripItem tts in((ToolStripMenuItem)tstb).DropDownItems) {
                            test = tts.Text;
                            if (test.Contains("(&"))
                                test = GetString(test.Substring(0, test.IndexOf("(&"))) + test.Substring(test.IndexOf("(&")); //小心Replace中()变为"\(+ "这种不识别字符，防止。
                            else
                                test = GetString(test);
                            tts.Text = test;
                            // Drop-down items also get the translated text as their tooltip.
                            tts.ToolTipText = test;
                        }
                    }
                }
            }
            else if (crt is EpDataGridView) {
                foreach (DataGridViewColumn col in ((EpDataGridView)crt).Columns) {
                    col.HeaderText = GetString(col.HeaderText);

                    // Button-cell values are visible text, so each existing row's value in such a
                    // column is translated as well.
                    if (col.CellType.Name == "EpDataGridViewButtonCell") {
                        foreach (DataGridViewRow row in ((EpDataGridView)crt).Rows) {
                            EpDataGridViewButtonCell cell = (EpDataGridViewButtonCell)row.Cells[col.Index];
                            cell.Value = GetString(cell.Value);
                        }
                    }
                }
            }
            else {
                // Panel captions are trimmed, translated and left-padded to 7 characters. For
                // example, "ab" gets five leading spaces, while longer captions stay as they are.
                if (crt is BSE.Windows.Forms.Panel) {
                    //设置下分割区的宽度为7个汉字
                    crt.Text = GetString(crt.Text.Trim()).PadLeft(7, ' ');
                }
                else if (crt is EpMenuButton) {
                    string str =GetString(crt.Text);
                    // Keeps only the text before the first space. For example, a translation
                    // "Batch Sign" shows as "Batch".
                    if (str.Contains(" ")) {
                        crt.Text = str.Split(new char[] { ' ' })[0];
                    }else {
                        crt.Text = str;
                    }
                }
                else {
                    crt.Text = GetString(crt.Text);
                }


                // Children are visited only on this branch, so controls inside an EpButton,
                // ToolStrip or EpDataGridView are not reached.
                if (!crt.HasChildren)
                    return;
                foreach (Control item in crt.Controls) {
                    SetUIChanges(item);
                }
            }

        }
        /// <summary>
        /// 设置按钮图片
        /// </summary>
        /// <param name="crt"></param>
        public static void SetButtonUI(Control crt) {
            if (crt is WebBrowser)
                return;
            LanguageType type = Swicth2LanguageType(Thread.CurrentThread.CurrentCulture.ToString());
            if (crt is Button) {
                // The UI assembly and a ResourceManager are created for each Button visited, and
                // the image is looked up by the control's Name. A missing entry, a non-bitmap
                // object or a lookup error leaves the background unchanged.
                Assembly asm = Assembly.LoadFile(Application.StartupPath + "\\TorveRex.UI.dll");
                ResourceManager res = new ResourceManager("TorveRex.UI.Properties.Resources", asm);
                System.Drawing.Image img = null;
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                try {
                    Object obj = res.GetObject(crt.Name, culture);
                    img = (System.Drawing.Bitmap)obj;
                }
                catch {
                }

                if (img != null)
                    crt.BackgroundImage = img;
            }

            if (!crt.HasChildren)
                return;
            foreach (Control item in crt.Controls) {
                SetButtonUI(item);
            }
        }

        /// <summary>
        /// 获得某个字符
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string GetString(string info) {
            string ret = "";

            // Null or empty input returns "" without a lookup.
            if (string.IsNullOrEmpty(info))
                return "";
            ret = info;

            ResourceManager res = new ResourceManager("TorveRex.Bizlogic.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try {
                // Resource keys hold line breaks as the literal characters
                // backslash-r-backslash-n. CRLF is therefore escaped before the lookup and
                // unescaped in the result. A missing key, a null result or an exception falls back
                // to the original text.
                ret = res.GetString(info.Replace("\r\n", "\\r\\n"), culture);
            }
            catch {
            }

            if (string.IsNullOrEmpty(ret)) {
                ret = info;
            }
            return ret.Replace("\\r\\n", "\r\n");
        }
        /// <summary>
        /// 得到某个图片
        /// </summary>
        /// <param name="sourcename"></param>
        /// <returns></returns>
        public static System.Drawing.Image GetSourceImg(String basename, String sourcename) {

            // basename names a resource set in this assembly. A missing, non-bitmap or failing
            // entry gives null.
            ResourceManager res = new ResourceManager(basename, System.Reflection.Assembly.GetExecutingAssembly());
            System.Drawing.Image img = null;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try {
                Object obj = res.GetObject(sourcename, culture);
                img = (System.Drawing.Bitmap)obj;
            }
            catch {
            }

            return img;
        }

        /// <summary>
        /// 获得配置文件中存储的语言版本，配置文件中语言区分大小写
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultLanguage() {
            // Creates an empty Setting.ini when none exists so the Ini reader has a file to open.
            string fileName = Application.StartupPath + "\\Setting.ini";
            if (!File.Exists(fileName))
                File.WriteAllText(fileName, "");
            Ini appini = new Ini(fileName);
            //第一次启动没有默认值时，默认用简体中文
            Object defaultLanguage = appini.GetValue("UserSetting", "Language", "");
            // A null value means Chinese.
            if (defaultLanguage == null)
                return "zh-CN";
            return string.IsNullOrEmpty(defaultLanguage.ToString()) ? "Language" : defaultLanguage.ToString();
        }

        /// <summary>
        /// 获得配置文件中存储的语言版本
        /// </summary>
        /// <returns></returns>
        public static LanguageType GetDefaultLanguageType() {
            return Swicth2LanguageType(GetDefaultLanguage());
        }

        /// <summary>
        /// 设置配置文件中存储的语言版本
        /// </summary>
        /// <returns></returns>
        static void setDefaultLanguage(string name) {
            string fileName = Application.StartupPath + "\\Setting.ini";
            if (!File.Exists(fileName))
                File.WriteAllText(fileName, "");
            Ini appini = new Ini(fileName);
            // The whole UserSetting section is removed before writing, so any other keys kept
            // there are lost.
            appini.RemoveSection("UserSetting");
            appini.SetValue("UserSetting", "Language", name);
        }

        /// <summary>
        /// 设置配置文件中存储的语言版本
        /// </summary>
        /// <returns></returns>
        public static void setDefaultLanguageType(LanguageType type) {
            setDefaultLanguage(Switch2LanguageName(type));
        }



    }

}
