/*
 * Exposes bitmaps from the assembly's embedded resources through one shared ResourceManager.
 */
using System.Drawing;
using System.Resources;

namespace TorveRex.UI.Properties
{
    /// <summary>TorveRex.UI.dll 的资源（Properties/Resources.resx）：图标、按钮图片和提示文字</summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            // Created on first access and reused afterwards; the base name must match the embedded
            // resource name.
            get { return resourceMan ?? (resourceMan = new ResourceManager("TorveRex.UI.Properties.Resources", typeof(Resources).Assembly)); }
        }

        /// <summary>
        /// Each getter looks up its name again on every call; a name absent from the resources
        /// yields null.
        /// </summary>
        public static Bitmap gou { get { return (Bitmap)ResourceManager.GetObject("gou"); } }
        public static Bitmap kong { get { return (Bitmap)ResourceManager.GetObject("kong"); } }
        public static Bitmap warn { get { return (Bitmap)ResourceManager.GetObject("warn"); } }
        public static Bitmap Excel清单导入 { get { return (Bitmap)ResourceManager.GetObject("Excel清单导入"); } }
        public static Bitmap 清单文件导入 { get { return (Bitmap)ResourceManager.GetObject("清单文件导入"); } }
    }
}
