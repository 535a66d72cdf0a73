using System.Configuration;

namespace Viman.Library.Common.Utility
{
    /// <summary>
    /// Reads the program's settings file.
    /// </summary>
    public static class ConfigurationUtility
    {
        /// <summary>
        /// The appSettings value for the key, or null when the key is missing.
        /// </summary>
        public static string GetAppSetting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
