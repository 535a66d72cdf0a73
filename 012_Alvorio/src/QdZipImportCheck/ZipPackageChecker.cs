/*
 * Unpacks an archive into a fixed folder under the template path of AlvoRioQD.context, takes the
 * extracted file that matches a name pattern, and checks that it is a project file of the expected
 * kind. An existing folder is emptied first, so files from earlier runs cannot be picked. The
 * result is an empty string or one of several messages.
 */
using System;
using System.IO;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;


namespace QdZipImportCheck
{
	[AreaIdent("225", "", "DQWeiFangNew", "1", "", "")]
	class ZipPackageChecker : QingBiaoCore.ImportCheckBase
	{
	    /// <summary>
	    /// Created once in the constructor and reused by every call to QDImportCheck.
	    /// </summary>
	    ZipFile _zipFile;
	    public override string QDImportCheck(string path, string UnZipPath = "")
		{
            //解压数据交换文件
		    string QDCompleteAreaTemplatePath = AlvoRioQD.context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(7484);
            if (DirectoryOpi.Exists(QDCompleteAreaTemplatePath, false))
            {
                DirectoryOpi.TruncateDirPath(QDCompleteAreaTemplatePath, false);
            }
            _zipFile.UnZipFile(path, QDCompleteAreaTemplatePath, "");
            //尝试通过检查解压后的文件是否为工程量清单文件
		    try
		    {
		        DirectoryInfo TheFold = new DirectoryInfo(QDCompleteAreaTemplatePath);
                // When several files match, the last one listed wins; when none match, path still
                // holds the archive path and the checks below decide.
                foreach (FileInfo NextFile in TheFold.GetFiles(StringLookup.StringTable.k9XH1AqvL6(15100)))
		        {
		            path = NextFile.FullName;
		        }
		    }
		    catch
		    {
                return StringLookup.StringTable.k9XH1AqvL6(15114);
		    }
            if (!FileOpi.Exists(path) || !path.ToLower().EndsWith(StringLookup.StringTable.k9XH1AqvL6(15136)))
		    {
                return StringLookup.StringTable.k9XH1AqvL6(15148);
		    }
		    XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            // A missing node or attribute ends in the catch below; errors from loading the
            // document above are not caught here.
            try
            {
                string qkqdname;
                qkqdname = doc.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(15182)).Attributes[StringLookup.StringTable.k9XH1AqvL6(5880)].Value;
		        if(!qkqdname.Equals(StringLookup.StringTable.k9XH1AqvL6(7188)))
		        {
                    return StringLookup.StringTable.k9XH1AqvL6(14918);
		        }
		    }
		    catch (Exception)
		    {
                return StringLookup.StringTable.k9XH1AqvL6(12488);
		    }
            return "";
		}
        public ZipPackageChecker()
        {
            this._zipFile = new ZipFile();
        }
	}
}
