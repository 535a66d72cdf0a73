/*
 * Stream-reads an XML file to the first element with a fixed name and accepts the file only if
 * that element's content equals an expected string, returning an empty string or a message.
 */
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;


namespace XmlFileTypeCheck
{
	[AreaIdent("242", "DQZGChuanBO", "", "1", "", "")]
	class FileTypeImportChecker : QingBiaoCore.ImportCheckBase
	{
	    public override string QDImportCheck(string path, string UnZipPath = "")
		{
            string fileType = "";
            XmlReader reader = XmlReader.Create(path);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == StringLookup.StringTable.k9XH1AqvL6(11786)))
                {
                    fileType = reader.ReadInnerXml();
                    break;
                }
            }
            reader.Close();
            // ReadInnerXml keeps any child markup and white space, and this comparison is exact
            // and untrimmed.
            if (fileType != StringLookup.StringTable.k9XH1AqvL6(11156))
            {
                return StringLookup.StringTable.k9XH1AqvL6(14918);
            }
            return "";
		}
	}
}
