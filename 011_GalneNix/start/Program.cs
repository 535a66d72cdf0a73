using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using GalneNix.Bizlogic;

namespace GalneNix
{
    /// <summary>
    /// The tool's start: the history list is made on first start, then the MainForm that the configured region
    /// (DiQu, the folder of its ObraVan.dll) picks is shown as the tool kind SysType (1 tender, 2 bid) says.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string history = Application.StartupPath + "\\pList.mdb";
            if (!File.Exists(history))
                Common.GenProjectFile(history);
            Form frm = new Common().GetFrm("MainForm", null, ConfigurationManager.AppSettings["DiQu"]);
            ConvertContext.Instance.SysType = ConfigurationManager.AppSettings["SysType"];
            Application.Run(frm);
        }
    }
}
