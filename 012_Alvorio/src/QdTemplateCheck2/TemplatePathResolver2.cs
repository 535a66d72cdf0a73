/*
 * Checks that a project file's declared version matches context.ZBQDVersion, and picks which
 * template file to use. QDImportCheck maps the path through ComFunction.GetEconTBFile and
 * stream-reads to the first matching element. It compares one attribute of that element and
 * returns an empty string on a match or a message otherwise. GetTemplateFilePath prefers an
 * existing temporary copy and otherwise decompresses a zlib template into it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using DelSole.DotZLibCompressor;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;


namespace QdTemplateCheck2
{

	[AreaIdent("234", "", "", "", "", "")]
	class TemplatePathResolver2 : QingBiaoCore.ImportCheckBase
	{
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string str);
	    public override string QDImportCheck(string path, string UnZipPath = "")
		{
            string vername = "";
            string vers = context.ZBQDVersion;
            string cuowu = "";
            path = ComFunction.GetEconTBFile((Alvorio.ZTB.QingBiao.Common.TBContext.EconType)Convert.ToInt32(context.QDType), path, TBContext.Econ.TB);
            try
            {
                XmlReader reader = XmlReader.Create(path);
                while (reader.Read())
                {
                    if ((reader.NodeType == XmlNodeType.Element) && reader.Name.Equals(StringLookup.StringTable.k9XH1AqvL6(14938)))
                    {
                        vername = reader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(14950));
                        break;
                    }
                }
                reader.Close();
            }
            catch
            {
                // Any read or parse failure returns a fixed message instead of a version result.
                return StringLookup.StringTable.k9XH1AqvL6(6162);
            }
            // If the element never appears, vername stays empty and goes into this comparison as
            // is.
            if (!vers.Equals(vername))
            {
                cuowu = StringLookup.StringTable.k9XH1AqvL6(14964);
            }
            return cuowu;
		}
	    public virtual string GetTemplateFilePath()
	    {
		    string templatepath = this.context.TemplateSavaPath + StringLookup.StringTable.k9XH1AqvL6(10132);
		    string tmppath = this.context.TemplateTmpPath + StringLookup.StringTable.k9XH1AqvL6(15018);
            // An existing temporary file is returned directly, so a copy decompressed on an
            // earlier call is reused without looking at the source again.
            if (File.Exists(tmppath))
            {
                return tmppath;
            }
            if (ComFunction.IsZlibFile(templatepath))
            {
                // If decompression throws, the error is swallowed and the original compressed path
                // is returned.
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
