/*
 * Reads string settings from an INI file, which by default is resources/ebpusaas.ini under the
 * application base directory.
 */
using System;
using System.IO;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class ConfigUtil
    {
        public static string getConfigValue(string section, string key, string def = "")
        {
            // The path is built from ApplicationBase, not from the working directory.
            string path = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "resources/ebpusaas.ini");
            return getConfigValue(path, section, key, def);
        }        

        public static string getConfigValue(string filePath, string section, string key, string def = "")
        {
            // IniUtil.Read takes its arguments in this order: section, key, default, then path.
            return IniUtil.Read(section, key, def, filePath);
        }
    }
}
