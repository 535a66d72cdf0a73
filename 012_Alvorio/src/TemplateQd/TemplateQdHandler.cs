using System;
using System.CodeDom.Compiler;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using log4net;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Microsoft.Win32;
using Org.BouncyCastle.X509.Store;
using Newtonsoft.Json;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Math;
using System.IO;
using Microsoft.SqlServer.Server;
using Org.BouncyCastle.Pkcs;
using System.Xml;
using System.Web;
using System.Xml.XPath;
using DelSole.DotZLibCompressor;

namespace TemplateQd
{
    /// <summary>
    /// Handler for this region; compares the file's version with the one the context expects.
    /// </summary>
    [AreaIdent("158", "", "", "", "", "")]
    internal class TemplateQdHandler : QingBiaoCore.ImportCheckBase
    {
		[DllImport("StringCal.Dll")]
		public static extern IntPtr StringSet(string text);
        public override string QDImportCheck(string XMLPath, string ZBQDPath = "")
        {
            string ag = "";
            string ah = this.context.ZBQDVersion;
            string ai = "";
            // The path is swapped for the bid file that belongs to the current list type before it
            // is read.
            XMLPath = Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile((Alvorio.ZTB.QingBiao.Common.TBContext.EconType)Convert.ToInt32(this.context.QDType), XMLPath, Alvorio.ZTB.QingBiao.Common.TBContext.Econ.TB);
            try
            {
                // Any parse or open failure returns a fixed message at once instead of comparing
                // versions.
                XmlReader ai2 = XmlReader.Create(XMLPath);
                while (ai2.Read())
                {
                    if (ai2.NodeType == XmlNodeType.Element && ai2.Name.Equals(StringLookup.StringTable.k9XH1AqvL6(14938)))
                    {
                        ag = ai2.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(14950));
                        break;
                    }
                }
                ai2.Close();
            }
            catch
            {
				return StringLookup.StringTable.k9XH1AqvL6(6162);
            }
            // ah must not be null or this throws; a file with no matching element leaves ag empty
            // and reports a mismatch.
            if (!ah.Equals(ag))
            {
                ai = StringLookup.StringTable.k9XH1AqvL6(14964);
            }
            return ai;
        }
        /// <summary>
        /// Prefers a template already unpacked in the temp folder, so later calls skip
        /// decompressing.
        /// </summary>
        public virtual string GetTemplatePath()
        {
            string o = this.context.TemplateSavaPath + StringLookup.StringTable.k9XH1AqvL6(10132);
            string s = this.context.TemplateTmpPath + StringLookup.StringTable.k9XH1AqvL6(15018);
            if (File.Exists(s))
            {
                return s;
            }
            if (Alvorio.ZTB.QingBiao.Common.ComFunction.IsZlibFile(o))
            {
                // If decompression fails, the saved path is returned unchanged and o still points
                // at the compressed file.
                try
                {
                    DotZLib.Decompress(o, s);
                    o = s;
                }
                catch
                {
                }
            }
            return o;
        }
    }
}
