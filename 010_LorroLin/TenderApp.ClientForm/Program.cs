using System;
using System.IO;
using System.Windows.Forms;
using LorroLin;
using LorroLin.Context;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;

namespace TenderApp.ClientForm
{
    static class Program
    {
        /// <summary>
        /// Loads the settings (BasicDB), the plug-in of their area (SoftWareArea) and opens the home form. Started with a
        /// tender file (as the trading platform opens it), the client works in Project mode: the new-project screen
        /// makes a project of that file.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.ThreadException += (s, e) => MsgBoxA.ShowError(e.Exception.Message);
            BasicDB.Instance.InitDB();
            UIContext.LoadRegion(BasicDB.Instance.SoftWareArea);
            frmHomeBase home = new frmHomeBase { TBContext = TBContext.Instance };
            // The updater (002) restarts the client with the argument "OK", which names no tender file.
            if (args.Length > 0 && File.Exists(args[0]))
            {
                TBContext.Instance.OpenModel = TBContext.OCType.Project;
                TBContext.Instance.ZbFilePathName = Path.GetFullPath(args[0]);
                home.Shown += (s, e) => home.OpenFormByModuleCode("M_NewFile", null);
            }
            Application.Run(home);
        }
    }
}
