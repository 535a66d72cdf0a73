namespace TorveRex.UI.RenbeZa.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("TorveRex.UI.RenbeZa.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string MenuBar
        {
            get
            {
                return ResourceManager.GetString("MenuBar", resourceCulture);
            }
        }

        internal static string MenuBarTC
        {
            get
            {
                return ResourceManager.GetString("MenuBarTC", resourceCulture);
            }
        }

        internal static byte[] PublicKey
        {
            get
            {
                return (byte[])ResourceManager.GetObject("PublicKey", resourceCulture);
            }
        }

        internal static byte[] 投标分项报价表模板
        {
            get
            {
                return (byte[])ResourceManager.GetObject("投标分项报价表模板", resourceCulture);
            }
        }
    }
}
