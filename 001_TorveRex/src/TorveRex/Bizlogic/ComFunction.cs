using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using CefSharp;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic
{
    /// <summary>Common helpers of the client.</summary>
    public class ComFunction
    {
        /// <summary>Word 文档可转为 PDF；宿主在不能转换时关掉</summary>
        public static bool CanWord2PDF = true;

        /// <summary>Replaces the characters a file name may not hold with "_".</summary>
        public static string ReplaceFileName(string fileName)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '_');
            return fileName.Replace('\\', '_').Replace('/', '_');
        }

        /// <summary>Deletes a folder with its contents; a missing folder is fine.</summary>
        public static void DeleteFolder(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        /// <summary>初始化浏览器控件（只做一次）</summary>
        public static void InitializeCef()
        {
            if (!Cef.IsInitialized)
                Cef.Initialize(new CefSettings());
        }

        /// <summary>Shows a driver problem; with runTool the area's detection tool is started when installed.</summary>
        public static void DoDetection(string message, bool runTool)
        {
            MsgBoxA.ShowError(message);
            if (!runTool)
                return;
            ZtbDetectionProxy proxy = new ZtbDetectionProxy();
            if (proxy.IsSupportDetection(BasicDB.Instance.AreaAliasName))
                proxy.DoDetection();
        }

        /// <summary>"key=value;key=value" to a map; empty text gives an empty map.</summary>
        public static Dictionary<string, string> GetMapVal(string text)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (string pair in (text ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    map[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
            }
            return map;
        }

        /// <summary>Opens the address in the system's browser.</summary>
        public static void CallWebBrowserRun(string url)
        {
            System.Diagnostics.Process.Start(url);
        }

        /// <summary>MD5 of the text's UTF-8 bytes, lower-case hex.</summary>
        public static string GetMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }
    }
}
