/*
 * Runs an external tool and exchanges data with it through files. The request InteraInfo is
 * written as JSON to a fresh path with an "_Input" suffix, and the tool is started with that base
 * path as its only argument. After the tool exits, the reply is read from the "_Output" file, cut
 * to start at its first Message key, and parsed back into InteraInfo. The result is either its
 * Content or an error string with a fixed prefix that callers test for.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao.Common;

namespace TorveRex.Bizlogic.Common
{
    public class ZtbCommonProxy
    {
        private string m_ZtbToolPath;
        /// <summary>
        /// Folder of the tool. It is joined directly to the file name and to "ResultLogs", so it
        /// must end with a backslash.
        /// </summary>
        public string ZtbToolPath
        {
            get { return m_ZtbToolPath; }
            set { m_ZtbToolPath = value; }
        }
        private string m_ZtbToolExeName;
        /// <summary>
        /// 招投标工具的名称，例如：AlvorioQingBiaoTool.exe
        /// </summary>
        public string ZtbToolExeName
        {
            get { return m_ZtbToolExeName; }
            set { m_ZtbToolExeName = value; }
        }

        /// <summary>
        /// timeout counts 100 ms polls, not milliseconds: the default 3000 allows about 300 seconds
        /// before the tool is killed. Returns Content, or an empty string, when Message is 1;
        /// otherwise returns the error prefix with Content appended.
        /// </summary>
        public string ExecuteZtbTool(InteraInfo interinfo, int timeout = 3000)
        {
            interinfo.LogFilePath = GetExMsgLogPath();
            File.WriteAllText(interinfo.LogFilePath + "_Input", Bizlogic.Common.JSONHelper.JsonSerializer(interinfo), Encoding.UTF8);

            string dealCmdPath = m_ZtbToolPath + m_ZtbToolExeName;

            ProcessStartInfo start = new ProcessStartInfo();
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.FileName = dealCmdPath;
            start.CreateNoWindow = true;
            //把交互文件路径传进去
            start.Arguments = "\"" + interinfo.LogFilePath + "\"";

            Process process = new Process();
            process.StartInfo = start;
            process.Start();
            // Drain standard output so the tool never blocks on a full pipe.
            process.BeginOutputReadLine();

            //判断标志
            int sleeptotalnum = 0;

            // Pumps UI messages while waiting so the window keeps repainting. Once the limit
            // passes, Kill is called and the loop keeps waiting for the exit.
            while (!process.HasExited)
            {
                Application.DoEvents();
                Thread.Sleep(100);
                sleeptotalnum++;
                if (sleeptotalnum > timeout)
                {
                    if (!process.HasExited) process.Kill();
                }
            }

            string resStr = "";
            // A missing output file leaves resStr empty, which GetExmsg turns into the generic
            // error.
            if (File.Exists(interinfo.LogFilePath + "_Output"))
            {
                resStr = File.ReadAllText(interinfo.LogFilePath + "_Output", Encoding.UTF8);
            }

            string resexmsg = GetExmsg(resStr);
            if (string.IsNullOrEmpty(resexmsg))
            {
                return "调用服务出现异常，请联系系统管理员！";
            }
            else
            {
                InteraInfo resinfo = Bizlogic.Common.JSONHelper.DeserializeObject<InteraInfo>(resexmsg);
                // Message 1 means success; any other value is treated as a failure.
                if (resinfo.Message == 1)
                    return string.IsNullOrEmpty(resinfo.Content) ? "" : resinfo.Content;
                else
                    return "调用服务出现异常，请联系系统管理员！\r\n" + resinfo.Content;

            }
        }

        private string GetExMsgLogPath()
        {
            // Builds ResultLogs\ plus the day as yyyyMMdd plus a new GUID with .json, so each call
            // gets its own file, grouped by day.
            string path = ZtbToolPath + "ResultLogs\\" + DateTime.Now.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            return path + "\\" + Guid.NewGuid().ToString() + ".json";
        }

        /// <summary>
        /// 获取到实际要结果
        /// </summary>
        /// <param name="exmsg"></param>
        /// <returns></returns>
        private string GetExmsg(string exmsg)
        {
            // Text before the first {"Message": is dropped, so output the tool writes ahead of the
            // JSON is ignored; with no match the result is empty.
            var key = "{\"Message\":";
            var startindex = exmsg.IndexOf(key);
            if (startindex < 0) return "";
            return exmsg.Substring(exmsg.IndexOf(key));
        }
    }
}
