using System;
using System.Windows.Forms;
using LorroLin;
using LorroLin.Context;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;

namespace TenderApp.ClientForm
{
    static class Program
    {
        /// <summary>Loads the settings (BasicDB), the plug-in of their area (SoftWareArea) and opens the home form.</summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.ThreadException += (s, e) => MsgBoxA.ShowError(e.Exception.Message);
            BasicDB.Instance.InitDB();
            UIContext.LoadRegion(BasicDB.Instance.SoftWareArea);
            Application.Run(new frmHomeBase { TBContext = TBContext.Instance });
        }
    }
}
