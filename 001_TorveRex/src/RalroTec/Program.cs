using System;
using System.Windows.Forms;
using log4net.Core;
using Nancy.Hosting.Self;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;

namespace RalroTec
{
    static class Program
    {
        /// <summary>
        /// Loads the settings, logging and CA type (arguments "Name=Value", e.g. CAType=1, go to
        /// iWebContext.Dic_Param), serves the local web interface on 127.0.0.1 and opens the main window.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.ThreadException += (s, e) => MsgBoxA.ShowError(e.Exception.Message);
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq > 0)
                    iWebContext.Instance.Dic_Param[arg.Substring(0, eq)] = arg.Substring(eq + 1);
            }
            BasicDB.Instance.InitDB();
            ResourceCulture.SetCurrentCulture(ResourceCulture.GetDefaultLanguageType());
            WebNetBiz.InitLog4netCfg(Level.Info);
            WebNetBiz.InitCaType();
            using (NancyHost host = new NancyHost(new CustomBootstrapper(), new HostConfiguration(), new Uri(TBContext.Instance.PDFBaseUrl)))
            {
                host.Start();
                Application.Run(new MainForm());
            }
        }
    }
}
