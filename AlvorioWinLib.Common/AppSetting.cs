using System.Configuration;

namespace AlvorioWinLib.Common
{
    /// <summary>The program's appSettings (its .exe.config).</summary>
    public class AppSetting
    {
        /// <summary>The value of key in appSettings; null when it is not there.</summary>
        public static string ConfigGetValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
