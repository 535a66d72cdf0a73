/*
 * Starts an external updater for the running program and keeps the UI alive until it finishes.
 * SoftUpdate returns silently when no network is reported. It then looks for an updater and a
 * config file in a few places relative to the startup folder, falling back to a second updater and
 * config pair. A missing file ends the call, with an error box only when ShowDialog is true. The
 * updater receives the main window handle and the Version app setting, and NetWorkStatus is a
 * separate single-ping reachability check.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Data;
using System.Windows.Forms;
using AlvorioWinLib.Common;

namespace GalneNix.Bizlogic
{
    public class UpdateThread
    {
        //InternetGetConnectedState参数
        private const int INTERNET_CONNECTION_MODEM = 1;
        //本地系统使用局域网（LAN） 连接到因特网
        private const int INTERNET_CONNECTION_LAN = 2;
        //本地系统使用代理服务器连接到因特网
        private const int INTERNET_CONNECTION_PROXY = 4;
        //本地系统的调制解调器正被其他连接所占用
        private const int INTERNET_CONNECTION_MODEM_BUSY = 8;

        #region api
        //查询网络连接状态
        [System.Runtime.InteropServices.DllImport("winInet.dll ")]
        //接收 INTERNET_CONNECTION 状态标志
        //dwReserved 此参数保留供将来使用，并且必须为 NULL
        //如果与 Internet 的连接存在而返回 TRUE，否则返回 FALSE
        public static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
        #endregion
        /// <summary>
        /// 软件升级
        /// </summary>
        /// <param name="ShowDialog">显示提示信息</param>
        public void SoftUpdate(bool ShowDialog, string Area, Form mainfrm)
        {
            if (IsNetConnect() == false)
            {
                return;
            }
            // The folder two levels above the startup path is tried first, then the SoftUpdate
            // subfolder; the config is tried in SoftUpdate first, then in the startup folder
            // itself.
            string updateProgram = Application.StartupPath + "\\..\\..\\SoftUpdate\\TelneRa.exe";
            if (!File.Exists(updateProgram))
            {
                updateProgram = Application.StartupPath + "\\SoftUpdate\\TelneRa.exe";
            }
            string updateConfig = Application.StartupPath + "\\SoftUpdate\\UPconfig.xml";
            if (!File.Exists(updateConfig))
                updateConfig = Application.StartupPath + "\\UPconfig.xml";
            // If either file of the first pair is missing, both paths are replaced together, so a
            // found first-style config is never used with the second updater.
            if (!(File.Exists(updateProgram) && File.Exists(updateConfig)))
            {
                updateProgram = Application.StartupPath + @"\SoftUpdate\MagicUpdateWizard.exe";
                updateConfig = Application.StartupPath + @"\ClientConfig.muc";
            }
            if (!File.Exists(updateProgram))  //单纯判断存在容易被病毒破坏
            {
                if (ShowDialog)
                {
                    MsgBox.ShowError("更新程序不存在或已被删除!");
                }
                return;
            }
            if (!File.Exists(updateConfig))   //单纯判断存在容易被病毒破坏
            {
                if (ShowDialog)
                {
                    MsgBox.ShowError("配置文件不存在或已被删除!");
                }
                return;
            }

            Process p = null;
            if (ShowDialog)
            {
                // ShowDialog chooses -normal instead of -automation. The window handle is passed
                // as its decimal string, together with the Version value from the application
                // settings.
                p = Process.Start(updateProgram, "-normal -close:" + mainfrm.Handle.ToString() + ",16,0 -version:" + System.Configuration.ConfigurationManager.AppSettings["Version"] + " " + updateConfig);
            }
            else
            {
                p = Process.Start(updateProgram, " -automation -close:" + mainfrm.Handle.ToString() + ",16,0 -version:" + System.Configuration.ConfigurationManager.AppSettings["Version"] + " " + updateConfig);
            }

            if (p != null)
            {
                // Polls every 10 ms and calls DoEvents so the form keeps handling messages. The
                // loop ends when the updater exits or the form is disposed, whichever happens
                // first.
                while (!p.HasExited && !mainfrm.IsDisposed)
                {       // 等待升级程序结束后重启本程序
                    System.Threading.Thread.Sleep(10);
                    Application.DoEvents();
                }
            }
        }
        public static bool IsNetConnect()
        {
            //接收INTERNET_CONNECTION状态标志[传址参数]
            try
            {
                int dwFlag = 0;
                //如果与Internet的连接存在而返回TRUE,否则返回FALSE
                // winInet.dll is Windows only: the framework's own network check stands in for it.
                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Any exception from the availability check is reported as having no network.
                return false;
            }
        }
        /// 网络联接正常返回true，异常返回false
        public bool NetWorkStatus()
        {
            //实例化Ping
            System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
            //创建Ping选项实例
            System.Net.NetworkInformation.PingOptions pingOptions = new System.Net.NetworkInformation.PingOptions();
            //初始化参数
            pingOptions.DontFragment = true;
            //Ping发送的数据
            string data = "";
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
            // Send waits at most 1000 ms. Any status other than Success, including TimedOut, gives
            // false, while an error during sending throws instead of returning false.
            int timeout = 1000;
            //发送Ping请求
            System.Net.NetworkInformation.PingReply pingReply = ping.Send("203.0.113.10", timeout, buffer, pingOptions);

            //返回ping请求结果
            if (pingReply.Status == System.Net.NetworkInformation.IPStatus.Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
