using System.IO;

namespace Alvorio.PingBiao.QingBiao.Properties
{
    /// <summary>
    /// The assembly's own resources: QingBiaoConfig is the rule XML every QingBiaoConfig*.Init falls back to,
    /// embedded from Properties/QingBiaoConfig.xml.
    /// </summary>
    internal static class Resources
    {
        internal static string QingBiaoConfig
        {
            get
            {
                using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("Alvorio.PingBiao.QingBiao.Properties.QingBiaoConfig.xml"))
                using (StreamReader r = new StreamReader(s))
                    return r.ReadToEnd();
            }
        }
    }
}
