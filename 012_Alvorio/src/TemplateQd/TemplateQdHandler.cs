/*
 * Handles version checking and template lookup for one area. QDImportCheck resolves the actual
 * file for the configured economic type and reads the version attribute of the first matching
 * element. It compares that version with the context's expected version and returns an error text
 * on mismatch. GetTemplatePath prefers an already decompressed temporary template. Otherwise it
 * decompresses a zlib-compressed saved template into that temporary location.
 */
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
    [AreaIdent("158", "", "", "", "", "")]
    internal class TemplateQdHandler : QingBiaoCore.ImportCheckBase
    {
		[DllImport("StringCal.Dll")]
		public static extern IntPtr StringSet(string text);
        public override string QDImportCheck(string XMLPath, string ZBQDPath = "")
        {
            string vername = "";
            string vers = this.context.ZBQDVersion;
            string cuowu = "";
            // The path is resolved before the try block, so failures here propagate to the caller.
            // Only the XML reading below is turned into the fixed error text.
            XMLPath = Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile((Alvorio.ZTB.QingBiao.Common.TBContext.EconType)Convert.ToInt32(this.context.QDType), XMLPath, Alvorio.ZTB.QingBiao.Common.TBContext.Econ.TB);
            try
            {
                XmlReader reader = XmlReader.Create(XMLPath);
                while (reader.Read())
                {
                    // GetAttribute yields null when the element lacks the attribute.
                    // vers.Equals(null) is false, so that case is also reported as a mismatch.
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals(StringLookup.StringTable.k9XH1AqvL6(14938)))
                    {
                        vername = reader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(14950));
                        break;
                    }
                }
                reader.Close();
            }
            catch
            {
				return StringLookup.StringTable.k9XH1AqvL6(6162);
            }
            // vers must not be null or this throws; a file with no matching element leaves vername
            // empty and reports a mismatch.
            if (!vers.Equals(vername))
            {
                cuowu = StringLookup.StringTable.k9XH1AqvL6(14964);
            }
            return cuowu;
        }
        public virtual string GetTemplatePath()
        {
            string templatepath = this.context.TemplateSavaPath + StringLookup.StringTable.k9XH1AqvL6(10132);
            string tmppath = this.context.TemplateTmpPath + StringLookup.StringTable.k9XH1AqvL6(15018);
            // An existing temporary copy is returned even if the saved template has changed since.
            // A saved template that is not zlib-compressed is returned as is.
            if (File.Exists(tmppath))
            {
                return tmppath;
            }
            if (Alvorio.ZTB.QingBiao.Common.ComFunction.IsZlibFile(templatepath))
            {
                // If decompression fails, the saved path is returned unchanged and templatepath still
                // points at the compressed file.
                try
                {
                    DotZLib.Decompress(templatepath, tmppath);
                    templatepath = tmppath;
                }
                catch
                {
                }
            }
            return templatepath;
        }
    }
}
