/*
 * Checks a bill file before import and returns an empty string if it passes or a message if it
 * does not. For areas other than the two excluded ones, a file that ComFunction.IsZlibFile accepts
 * must give non-empty XML from CheckHashQD.GetXmlFromFile, and any other file gets a second
 * marker. That marker is then compared with context.QDVersion.
 */
using System.Web;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace ZlibQdImportCheck
{
    [AreaIdent("273", "", "", "3", "", "")]
    internal class ZlibQdAreaChecker : ImportCheckBase
    {
        public override string QDImportCheck(string qdPath, string QDSecretKey = "")
        {
            string result = "";
            string text = "";
            if (AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.k9XH1AqvL6(9254) && AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.k9XH1AqvL6(14200))
            {
                if (ComFunction.IsZlibFile(qdPath))
                {
                    text = StringLookup.StringTable.k9XH1AqvL6(7792);
                    CheckHashQD checkHashQD = new CheckHashQD();
                    // An empty result means the zlib contents could not be read as XML, so the
                    // file fails.
                    if (string.IsNullOrEmpty(checkHashQD.GetXmlFromFile(qdPath, 2)))
                    {
                        result = StringLookup.StringTable.k9XH1AqvL6(6162);
                    }
                }
                else
                {
                    text = StringLookup.StringTable.k9XH1AqvL6(14226);
                }
            }
            // text is set only for non-excluded areas, and this replaces any earlier result when
            // QDVersion equals the zlib marker but the file got the other marker.
            if (context.QDVersion == StringLookup.StringTable.k9XH1AqvL6(7792) && text == StringLookup.StringTable.k9XH1AqvL6(14226))
            {
                result = StringLookup.StringTable.k9XH1AqvL6(14236);
            }
            return result;
        }
    }
}
