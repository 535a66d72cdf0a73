using System;
using System.Data;
using System.IO;
using TorveRex.Bizlogic.Common;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// A bid file: a zip package holding TBInfo.xml, a DataSet with its schema whose table XiangMuInfo is the
    /// header and whose table TBFileTender lists the documents (BinFile holds each document zipped; documents
    /// without bytes lie in BiaoShu\ by TenderName). InitTBInfo copies the file to the package path and unpacks
    /// it into its folder, TmpPath.
    /// </summary>
    public class TBFileInfo
    {
        private DataSet info;

        public string ZipPath { get; private set; }
        public string TmpPath { get { return Path.GetDirectoryName(ZipPath); } }
        public string BiaoDuanBM { get; private set; }

        /// <summary>The area's own TBFileInfo (TorveRex.Bizlogic.&lt;area&gt;.TBFileInfo) when it has one, unpacking at zipPath.</summary>
        public static TBFileInfo CreateInstance(string area, string zipPath)
        {
            TBFileInfo file = TBContext.Instance.GetExtType<TBFileInfo>("TorveRex.Bizlogic." + area + ".TBFileInfo", null);
            file.ZipPath = zipPath;
            return file;
        }

        /// <summary>Unpacks the bid file and reads its header; a file that is no such package is refused.</summary>
        public void InitTBInfo(string fileName)
        {
            Directory.CreateDirectory(TmpPath);
            File.Copy(fileName, ZipPath, true);
            try
            {
                new ICSharpCode.SharpZipLib.Zip.ZipFile(ZipPath).Close();
                new ZipFile().UnZipFile(ZipPath, TmpPath, "");
                info = new DataSet();
                info.ReadXml(Path.Combine(TmpPath, "TBInfo.xml"));
                BiaoDuanBM = info.Tables["XiangMuInfo"].Rows[0]["BiaoDuanBM"].ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("文件已损坏或不是投标文件，无法解析！", ex);
            }
        }

        public DataView GetTBFileTender()
        {
            return info.Tables["TBFileTender"].DefaultView;
        }
    }
}
