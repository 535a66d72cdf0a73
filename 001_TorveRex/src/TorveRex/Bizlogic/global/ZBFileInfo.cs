using System;
using System.Data;
using System.IO;
using System.Xml;
using TorveRex.Bizlogic.Common;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// A tender, clarification or control-price file: a zip package holding PBZB.xml (the project header
    /// XiangMuInfo and its document list BiaoShu/ZBFileTender/ZBFile), the bill EcoMain.xml and the documents;
    /// a control-price package holds bd.xml (with BD\BiaoShu and BD\JingJibiao, or with the documents inside it).
    /// InitFormFile copies the file to TmpPath\zb.zip and reads the header; Separate* unpacks it.
    /// </summary>
    public class ZBFileInfo
    {
        private XmlDocument pbzb;

        public string TmpPath { get; set; }
        public string XiangMuBM { get; private set; }
        public string XiangMuMC { get; private set; }
        public string BiaoDuanBM { get; private set; }
        public string BiaoDuanMC { get; private set; }
        /// <summary>标段类型，"1" 为带工程量清单的施工标段</summary>
        public string BiaoDuanType { get; private set; }

        private string ZipPath { get { return Path.Combine(TmpPath, "zb.zip"); } }

        /// <summary>The area's own ZBFileInfo (TorveRex.Bizlogic.&lt;area&gt;.ZBFileInfo) when it has one, working in tmpPath.</summary>
        public static ZBFileInfo CreateInstance(string area, string tmpPath)
        {
            ZBFileInfo info = TBContext.Instance.GetExtType<ZBFileInfo>("TorveRex.Bizlogic." + area + ".ZBFileInfo", null);
            info.TmpPath = tmpPath;
            return info;
        }

        /// <summary>Reads the header of the file; a file that is no such package is refused.</summary>
        public void InitFormFile(string fileName)
        {
            Directory.CreateDirectory(TmpPath);
            File.Copy(fileName, ZipPath, true);
            try
            {
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(ZipPath))
                {
                    var entry = zip.GetEntry("PBZB.xml");
                    if (entry == null)
                        throw new InvalidDataException("PBZB.xml");
                    pbzb = new XmlDocument();
                    using (Stream s = zip.GetInputStream(entry))
                        pbzb.Load(s);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("文件已损坏或不是招标文件，无法解析！", ex);
            }
            XmlElement info = pbzb.DocumentElement;
            XiangMuBM = info.GetAttribute("XiangMuBM");
            XiangMuMC = info.GetAttribute("XiangMuMC");
            BiaoDuanBM = info.GetAttribute("BiaoDuanBM");
            BiaoDuanMC = info.GetAttribute("BiaoDuanMC");
            BiaoDuanType = info.GetAttribute("BiaoDuanType");
        }

        /// <summary>Unpacks a tender or clarification file into TmpPath\ZB.</summary>
        public void SeparateZBFile()
        {
            new ZipFile().UnZipFile(ZipPath, Path.Combine(TmpPath, "ZB"), "");
        }

        /// <summary>Unpacks a control-price file into TmpPath.</summary>
        public void SeparateBDFile()
        {
            new ZipFile().UnZipFile(ZipPath, TmpPath, "");
        }

        /// <summary>The documents of the tender file, one row per ZBFile with its attributes as columns.</summary>
        public DataView GetZBFileTender()
        {
            DataTable table = new DataTable("ZBFile");
            foreach (XmlElement file in pbzb.SelectNodes("XiangMuInfo/BiaoShu/ZBFileTender/ZBFile"))
            {
                DataRow row = table.NewRow();
                foreach (XmlAttribute attribute in file.Attributes)
                {
                    if (!table.Columns.Contains(attribute.Name))
                        table.Columns.Add(attribute.Name);
                    row[attribute.Name] = attribute.Value;
                }
                table.Rows.Add(row);
            }
            return table.DefaultView;
        }

        /// <summary>The documents of a control-price bd.xml (a DataSet with its schema; BinFile holds a zip).</summary>
        public DataView GetBDFileTender(string bdXmlPath)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(bdXmlPath);
            return ds.Tables["BDFile"].DefaultView;
        }
    }
}
