/*
 * Runs an external tool as a separate process and exchanges data with it through files.
 * ExecuteZtbTool writes the serialized InteraInfo to Interainfo.txt in a fresh task folder made by
 * CreateInterfoDir and passes that folder as the only argument. It then waits, reads
 * OutInterfo.txt, and extracts the JSON with MatchJsonStr. ZtbToolPath must end with a separator,
 * because the executable path is ZtbToolPath and ZtbToolExeName joined directly. Failures come
 * back as strings starting with 文件转换失败, which callers test by prefix.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 系统公共的清标DLL代理服务
    /// 描述：采用外部程序调用 DLL，支持32位和64位操作系统
    /// </summary>
    public class ZtbCommonProxy
    {
        /// <summary>
        /// 清标工具的路径
        /// </summary>
        private string ztbToolPath;
        public string ZtbToolPath
        {
            get { return ztbToolPath; }
            set { ztbToolPath = value; }
        }
        /// <summary>
        /// 清标工具的名称
        /// </summary>
        private string ztbToolExeName;
        public string ZtbToolExeName
        {
            get { return ztbToolExeName; }
            set { ztbToolExeName = value; }
        }



        /// <summary>
        /// 启动外部执行清标工具
        /// </summary>
        public string ExecuteZtbTool(InteraInfo interinfo, int timeout = 3000)
        {
            // The task folder is stored on interinfo before serializing, so the tool receives its
            // own working folder inside the request.
            interinfo.LogFilePath = CreateInterfoDir();
            File.WriteAllText(interinfo.LogFilePath + "\\Interainfo.txt", JSONHelper.JsonSerializer(interinfo), Encoding.UTF8);
            //启动外部工具
            string CmdPath = ztbToolPath + ztbToolExeName;

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.FileName = CmdPath;
            startInfo.CreateNoWindow = true;
            startInfo.Arguments = "\"" + interinfo.LogFilePath + "\\\""; // 将文件夹路径作为参数传递给外部程序（路径以 \ 结尾，再补一个 \，引号才不被转义）

            Process process = new Process();
            process.StartInfo = startInfo;
            process.Start();
            // Drain standard output so the tool never blocks on a full pipe.
            process.BeginOutputReadLine();

            // Each count is one 100 ms sleep, so the default timeout of 3000 allows about 300
            // seconds plus time spent in DoEvents. After that the tool is killed, and the loop
            // ends once the process has exited.
            int second = 0;
            while (!process.HasExited)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
                second ++;
                if (second > timeout && !process.HasExited)
                {
                    process.Kill();
                }
            }
             //读取输出
            string filepath = interinfo.LogFilePath + "\\OutInterfo.txt";
            string outContent = "";
            // A missing output file leaves outContent empty, which MatchJsonStr turns into the
            // failure message.
            if (File.Exists(filepath))
            {
                outContent = File.ReadAllText(interinfo.LogFilePath + "\\OutInterfo.txt", Encoding.UTF8);
            }
            string jsonContent = MatchJsonStr(outContent);
            if (string.IsNullOrEmpty(jsonContent))
            {
                return "文件转换失败";
            }
            InteraInfo tInfo = JSONHelper.DeserializeObject<InteraInfo>(jsonContent);
            // Message 1 means success and returns Content, or an empty string. Any other value
            // returns the failure prefix, a new line and Content.
            if (tInfo.Message == 1)
            {
                if (!string.IsNullOrEmpty(tInfo.Content))
                {
                    return tInfo.Content;
                }
                return "";
            }
            else
            {
                return "文件转换失败" + System.Environment.NewLine + tInfo.Content;
            }

        }

        /// <summary>
        /// 创建调用DLL的中间件
        /// </summary>
        private string CreateInterfoDir()
        {
            // Folders are grouped by second, and the GUID subfolder keeps tasks started in the
            // same second apart. The returned path ends with a backslash.
            string DirPath = ztbToolPath + "\\TaskWorkDir\\" + DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            if (!Directory.Exists(DirPath))
            {
                Directory.CreateDirectory(DirPath);
            }

            string taskDirPath = DirPath + "\\" + System.Guid.NewGuid().ToString() + "\\";
            Directory.CreateDirectory(taskDirPath);
            return taskDirPath;
        }

        private string MatchJsonStr(string dataText)
        {
            // Drops any text before the first {"TaskId, such as log output written ahead of the
            // JSON; text after the JSON is kept.
            string indexStr = "{"+"\""+"TaskId";
            int index = dataText.IndexOf(indexStr);
            if (index < 0)
            {
                return "";
            }
            return dataText.Substring(index);
        }
    }

}
