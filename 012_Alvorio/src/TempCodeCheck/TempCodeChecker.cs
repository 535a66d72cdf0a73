/*
 * Runs two independent checks on an imported file and concatenates their messages, returning an
 * empty string only when neither fires. The first check depends on a project setting and on
 * whether the file parses as XML. The second compares the file's version with the version the
 * context expects.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Common = Alvorio.ZTB.QingBiao.Common;
using System;
using System.Web;
using System.Runtime.InteropServices;
using TempCodeCheck;
using QingBiaoPlugin;

namespace TempCodeCheck
{
    [AreaIdent("539", "", "", "", "", "")]
    class TempCodeChecker : QingBiaoQDHandler
    {
        [DllImport("StringCal.Dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr StringSet(string proj);

        public override string QDImportCheck(string filename, string GetInputInfoJson = "")
        {
            string result = "";
            string json = "";
            // The message is added only when UseZBTempCode equals a fixed value and the file also
            // loads as XML without error.
            if (AlvoRioQD.GetProjectInfor().UseZBTempCode == AlvoRioQD.encrypttag("rXbh9I+SASypYzxcWE1Q2Q==") && !IsInvalidXml(filename))
            {
                result += AlvoRioQD.encrypttag("SvVMdPJu0P6RQ6Z1Z14cQ53neSd1W58d");
            }
            string expectedVersion = context.ZBQDVersion;
            string fileVersion = new Bootstrap.QDVersionProvider().GetQDVersion(filename, out json, Common.TBContext.Econ.TB);
            if (fileVersion != expectedVersion)
            {
                result += AlvoRioQD.encrypttag("DGirsA0fZO4yob0thq/Z6b96OEGb9gTviloRn6D3RuB6sBKTS8SkYfXfrVraieLb") + fileVersion + AlvoRioQD.encrypttag("HW+Pl+Z7F58lBlIEm1jIHw==") + expectedVersion + AlvoRioQD.encrypttag("N618jQLJuiY5M3N9HLoNHwGnHFjr4PQH");
            }
            return result;
        }

        /// <summary>
        /// Loads the whole document, with XmlResolver set to null so no external resources are
        /// resolved. Any exception during loading makes the result true.
        /// </summary>
        private bool IsInvalidXml(string filename)
        {
            bool ret = false;
            try
            {
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.Load(filename);
                ret = false;
            }
            catch
            {
                ret = true;
            }
            return ret;
        }
    }
}
