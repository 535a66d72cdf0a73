using System;
using System.Collections;
using System.Data;
using System.IO;
using TorveRex.Bizlogic.Common;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// Builds the unencrypted bid file (TB.xml): a DataSet with its schema, as TBFileInfo and KaiBiaoManage read it.
    /// Table XiangMuInfo is the header (FileGuid, GenType, GCBH, GCMC, XiangMuBM, XiangMuMC, TBDW, BanBenHao),
    /// TBFileTender the documents (RealName, FileCatalog, FileLX, DisplayType, TenderName; BinFile the document's PDF,
    /// zipped), KBYLB the opening list and ExternFile the region's extra files. Regions add their files
    /// (TorveRex.Bizlogic.&lt;area&gt;.BiaoShuManage.GenExternFile).
    /// </summary>
    public class BiaoShuManage
    {
        /// <summary>生成的文件：经济标（JJ）、技术标（JS）或电子标书（DZLB，二者合一）</summary>
        public enum GenType { DZLB, JJ, JS }

        public GenType genType = GenType.DZLB;

        public BiaoShuManage(TBContext TBContext)
        {
            this.TBContext = TBContext;
        }

        protected TBContext TBContext { get; private set; }

        /// <summary>Writes the bid file of genType to xmlPath; returns its FileGuid.</summary>
        public string CreatXMLFiles(string xmlPath, DataTable KBYLB)
        {
            ProjectFileInfo project = TBContext.ProjectFileInfo;
            string fileGuid = Guid.NewGuid().ToString();
            DataSet ds = new DataSet("TBFile");
            DataTable info = ds.Tables.Add("XiangMuInfo");
            foreach (string column in new[] { "FileGuid", "GenType", "GCBH", "GCMC", "XiangMuBM", "XiangMuMC", "TBDW", "BanBenHao" })
                info.Columns.Add(column);
            info.Rows.Add(fileGuid, genType.ToString(), project.CurrentProject.GCBH, project.CurrentProject.GCMC, project.CurrentProject.XiangMuBM,
                project.CurrentProject.XiangMuMC, TBContext.TBDW, BasicDB.Instance.BanBenHao);

            DataTable files = ds.Tables.Add("TBFileTender");
            foreach (string column in new[] { "RealName", "FileCatalog", "FileLX", "DisplayType", "TenderName" })
                files.Columns.Add(column);
            files.Columns.Add("BinFile", typeof(byte[]));
            foreach (DataRowView form in project.ExecuteDataView("select * from TBFileForm order by FileCatalog"))
            {
                string fileLX = form["FileLX"].ToString();
                bool econ = fileLX == "9" || fileLX == "7";
                if (genType == GenType.JJ && !econ || genType == GenType.JS && econ)
                    continue;
                string pdf = project.GetPDFFile(form["FileName"].ToString(), form["FileCatalog"].ToString());
                files.Rows.Add(form["FileName"], form["FileCatalog"], fileLX, form["DisplayType"], form["FileName"] + ".pdf",
                    pdf == "" ? null : Deflate(File.ReadAllBytes(pdf)));
            }

            DataTable kb = (KBYLB ?? new DataTable()).Copy();
            kb.TableName = "KBYLB";
            ds.Tables.Add(kb);

            ArrayList extern_ = new ArrayList();
            string tempPath = TBContext.TemplatePath + "\\temp_TB";
            DirectoryOpi.Exists(tempPath, true);
            GenExternFile(tempPath, extern_);
            DataTable ext = ds.Tables.Add("ExternFile");
            ext.Columns.Add("FileName");
            ext.Columns.Add("BinFile", typeof(byte[]));
            foreach (string file in extern_)
                ext.Rows.Add(Path.GetFileName(file), Deflate(File.ReadAllBytes(file)));

            ds.WriteXml(xmlPath, XmlWriteMode.WriteSchema);
            return fileGuid;
        }

        /// <summary>zlib-compresses bytes (the documents in the bid file).</summary>
        public static byte[] Deflate(byte[] bytes)
        {
            MemoryStream ms = new MemoryStream();
            using (var zs = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream(ms))
                zs.Write(bytes, 0, bytes.Length);
            return ms.ToArray();
        }

        public static byte[] Inflate(byte[] bytes)
        {
            MemoryStream ms = new MemoryStream();
            using (var zs = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream(new MemoryStream(bytes)))
                zs.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>The region's extra files of the bid (added to lst).</summary>
        protected virtual void GenExternFile(string TempPath, ArrayList lst)
        {
        }
    }
}
