/*
 * Finds an installed detection tool through the registry and can then run its check or restart a
 * companion CLT process installed beside it. IsSupportDetection must run first on the same
 * instance, because it stores the resolved executable path in strToolPath. DoDetection and
 * ReStartCLTExe do nothing while that path names no existing file.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using TorveRex.Bizlogic.@global;

namespace TorveRex.Bizlogic.Common
{
    public class ZtbDetectionProxy
    {
        /// <summary>
        /// Set by IsSupportDetection to the tool path, or to an empty string when the lookup fails.
        /// </summary>
        string strToolPath = "";

        /// <summary>
        /// 是否支持检查
        /// </summary>
        /// <param name="AreaAliasName">区域别名"湖南"</param>
        /// <returns></returns>
        public bool IsSupportDetection(string AreaAliasName)
        {
            strToolPath = "";
            try
            {
                // An area-specific tool code takes priority. Otherwise the code is built from the
                // CA type and PDF open type: 1 and "abc" give "DetectionTool2 for 1;abc".
                string DetectionToolCode = BasicDB.GetDetectionToolCodeByAreaName(AreaAliasName);

                if (string.IsNullOrEmpty(DetectionToolCode))
                {
                    int CAType = BasicDB.Instance.Bid_CAType;
                    string PdfOpenType = BasicDB.Instance.PdfOpenType;
                    DetectionToolCode = "DetectionTool2 for " + CAType + ";" + PdfOpenType;
                }

                RegistryKey key;
                key = Registry.LocalMachine;
                // The subkey under HKLM is opened read-only, which can still throw. The
                // catch clears the path in that case.
                RegistryKey key2 = key.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\" + DetectionToolCode, false);

                // The tool counts as installed only when the App Paths key exists, has an "App
                // Path" value, and the executable exists in its DetectionTool2 folder.
                if (key2 != null)
                {
                    object objValue = key2.GetValue("App Path");
                    if (objValue != null)
                    {
                        string strAppPath = objValue.ToString();
                        strToolPath = strAppPath + "\\DetectionTool2\\DetectionTool2.exe";
                        if (!File.Exists(strToolPath))
                            strToolPath = "";
                    }
                }
            }
            catch (Exception e)
            {
                strToolPath = "";
                Golobal.Log.Error("获取检测工具路径出错：", e);
            }

            return Bizlogic.Common.FileOpi.Exists(strToolPath);
        }

        public void DoDetection()
        {
            if (!File.Exists(strToolPath)) return;

            Process process1 = new Process();
            process1.StartInfo.FileName = strToolPath;
            // Starts the tool with -CheckRun and returns at once without waiting.
            process1.StartInfo.Arguments = "-CheckRun";
            process1.StartInfo.UseShellExecute = false;
            process1.Start();
        }

        public void ReStartCLTExe()
        {

            if (!File.Exists(strToolPath)) return;
            try
            {

                // Looks for the CLT executable two levels above the tool:
                // "D:\App\DetectionTool2\DetectionTool2.exe" resolves to "D:\App\Alvorio_CLT.exe".
                string strCLTPath = Path.GetFullPath(Path.Combine(strToolPath, @"..\..\Alvorio_CLT.exe"));
                if (!File.Exists(strCLTPath)) return;
                Process[] ps = Process.GetProcessesByName("Alvorio_CLT");
                // Processes are checked in order. If one already runs from exactly that path
                // (case-sensitive compare), the method returns without starting another, but
                // processes at other paths seen before it have already been killed.
                foreach (Process p in ps)
                {
                    string fileName = p.MainModule.FileName.ToString();
                    if (fileName == strCLTPath)
                        return;
                    p.Kill();
                    Golobal.Log.Info("CLT开始杀掉了进程：" + fileName);
                }
                // Reached only when no process ran from the expected path, after every one at
                // another path was killed.
                StartCLTProcess(strCLTPath);
                Golobal.Log.Info("启动CLT成功！");

            }
            catch (Exception ex)
            {
                // Any failure, including reading a process's main module, is logged and not
                // rethrown.
                Golobal.Log.Error("启动CLT失败！错误信息：", ex);
            }

        }

        /// <summary>
        /// Starts the given executable without waiting, for whatever path it is given.
        /// </summary>
        public void StartCLTProcess(string CltPath)
        {
            Process process1 = new Process();
            process1.StartInfo.FileName = CltPath;
            process1.StartInfo.UseShellExecute = false;
            process1.Start();
        }

    }
}
