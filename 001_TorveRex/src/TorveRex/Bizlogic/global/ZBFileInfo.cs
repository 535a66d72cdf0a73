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
    /// PBZB.xml: the root XiangMuInfo carries XiangMuBM, XiangMuMC, BiaoDuanBM, BiaoDuanMC, BiaoDuanType, JianSheDW,
    /// ZhaoBiaoDL, ProjectType, UseZBTempCode, UseZBTempName, AreaName, ZBGuid, Version, PlatFormCode, ZBFileCAType
    /// (a tender of several sections: BiaoDuanBM and BiaoDuanMC list them, each followed by ★, e.g. "BD01★BD02★");
    /// its children ZBRPublicKey / ZBREncryptPublicKey (attribute CAType) hold the tenderer's keys (base64);
    /// BiaoShu/PFMethod/PBBFSet (PBBFCode, TechAB, IsAllowZGYS, TechPFLX) the scoring method; BiaoShu/TBFileTender
    /// and BiaoShu/TBFileTenderOther the TBFileMx documents the bid needs (FileName, FileLx, FileCatalog, DisplayType,
    /// IsNeedQianZhang, FileBase64); CADFile the drawings (MuLu MuLuName/Xh, then CADTenderName/CADFileName/NO/CADFileLx);
    /// NetFile the member materials (ZLMC/ZLLX/NetType, then ZLMC/ZLLX/Remark); KBInfo the opening list
    /// (MC/DW/Type/AttributeBeiZhu); TechPS/PS the technical scoring items (XH, PSYS, MapUrl, PFDMapDesp);
    /// ZBExInfo/Item the extra settings (KeyName, Value).
    /// A region may read the file as an XML form instead (isFormFile): its root ZBFile (DYFile for a clarification)
    /// holds header elements (BiaoDuanName, BiaoDuanNo, ZBGuid, Version, ZBRPublicKey ...) and FileData, the package
    /// above in base64.
    /// </summary>
    public class ZBFileInfo
    {
        private XmlDocument pbzb;

        protected bool isFormFile;
        protected string m_XiangMuBM = "", m_XiangMuMC = "", m_BiaoDuanBM = "", m_BiaoDuanMC = "", m_BiaoDuanType = "";
        protected string m_JianSheDW = "", m_ZhaoBiaoDL = "", m_ProjectType = "", m_UseZBTempCode = "", m_UseZBTempName = "";
        protected string m_Version = "", m_ZBGuid = "", m_ZBRCAType = "", m_ZBREncryptPublicKey = "", m_ZBRPublicKey = "";
        protected DateTime m_CreateData;
        private int m_MultIndex;

        public ZBFileInfo(string TmpPath)
        {
            this.TmpPath = TmpPath;
        }

        public string TmpPath { get; set; }
        /// <summary>文件本身的路径</summary>
        public string ZBFilePath { get; set; }
        /// <summary>读取单独的 PBZB.xml 时它的路径（CreateFormPBZB）</summary>
        public string PBZBPath { get; set; }
        public string XiangMuBM { get { return m_XiangMuBM; } }
        public string XiangMuMC { get { return m_XiangMuMC; } }
        public string BiaoDuanBM { get { return m_BiaoDuanBM; } }
        public string BiaoDuanMC { get { return m_BiaoDuanMC; } }
        /// <summary>标段类型，"1" 为带工程量清单的施工标段</summary>
        public string BiaoDuanType { get { return m_BiaoDuanType; } }
        public string JianSheDW { get { return m_JianSheDW; } }
        public string ZhaoBiaoDL { get { return m_ZhaoBiaoDL; } }
        public string ProjectType { get { return m_ProjectType; } }
        public string UseZBTempCode { get { return m_UseZBTempCode; } }
        public string UseZBTempName { get { return m_UseZBTempName; } }
        public string Version { get { return m_Version; } }
        public string ZBGuid { get { return m_ZBGuid; } }
        public DateTime CreateData { get { return m_CreateData; } }
        public string ZBRCAType { get { return m_ZBRCAType; } }
        public string ZBREncryptPublicKey { get { return m_ZBREncryptPublicKey; } }
        public string ZBRPublicKey { get { return m_ZBRPublicKey; } }
        public string ZBRQianMingBase64 { get; set; } = "";
        public string AreaName { get; set; } = "";
        public string PlatFormCode { get; set; } = "";
        public string ZBFileCAType { get; set; } = "";
        public string ZBSoftName { get; set; } = "";
        public string PBBF { get; set; } = "";
        public string TechAB { get; set; } = "";
        public string IsAllowZGYS { get; set; } = "";
        public string TechPFLX { get; set; } = "";
        public string ZBMoBanFileName { get; set; } = "";
        public string ZBQDFileName { get; set; } = "";
        public string ZBQDPDFFileName { get; set; } = "";
        public string ZBDYFileName { get; set; } = "";
        /// <summary>一个文件含多个标段时（以 ★ 分隔）各标段的名称与编号</summary>
        public string[] MultBiaoDuanName { get; set; }
        public string[] MultBiaoDuanNo { get; set; }

        /// <summary>多标段时选中的标段，选中后标段编号与名称为该标段的</summary>
        public int MultIndex
        {
            get { return m_MultIndex; }
            set
            {
                m_MultIndex = value;
                if (MultBiaoDuanNo != null && value < MultBiaoDuanNo.Length)
                    m_BiaoDuanBM = MultBiaoDuanNo[value];
                if (MultBiaoDuanName != null && value < MultBiaoDuanName.Length)
                    m_BiaoDuanMC = ComFunction.ReplaceFileName(MultBiaoDuanName[value]);
            }
        }

        private string ZipPath { get { return Path.Combine(TmpPath, "zb.zip"); } }

        /// <summary>Where the package's files lie once separated (or the PBZB.xml read by CreateFormPBZB).</summary>
        private string PBZBFile { get { return string.IsNullOrEmpty(PBZBPath) ? TmpPath + "\\ZB\\PBZB.xml" : PBZBPath; } }

        /// <summary>
        /// The area's own ZBFileInfo (TorveRex.Bizlogic.&lt;area&gt;.ZBFileInfo) when it has one, working in tmpPath
        /// (an empty tmpPath: the client's ZBFile work folder, emptied first).
        /// </summary>
        public static ZBFileInfo CreateInstance(string area, string tmpPath)
        {
            if (string.IsNullOrEmpty(tmpPath))
            {
                tmpPath = System.Windows.Forms.Application.StartupPath + "\\Template\\ZBFile";
                DirectoryOpi.TruncateDirPath(tmpPath, true);
            }
            return TBContext.Instance.GetExtType<ZBFileInfo>("TorveRex.Bizlogic." + area + ".ZBFileInfo", new object[] { tmpPath });
        }

        /// <summary>Reads a PBZB.xml kept in a project (its header and lists).</summary>
        public static ZBFileInfo CreateFormPBZB(TBContext context, string pbzbPath)
        {
            ZBFileInfo info = CreateInstance(context.Area, Path.GetDirectoryName(pbzbPath));
            info.PBZBPath = pbzbPath;
            info.ReadHeader(info.Load());
            return info;
        }

        /// <summary>Reads the header of the file; a file that is no such package is refused.</summary>
        public virtual void InitFormFile(string fileName)
        {
            ZBFilePath = fileName;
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
            ReadHeader(pbzb);
        }

        /// <summary>
        /// Unpacks a tender or clarification file into TmpPath\ZB and reads its PBZB.xml (SpearetePBZB).
        /// An XML form file first gives up the package it holds in its ZBFile or DYFile element.
        /// </summary>
        public void SeparateZBFile()
        {
            if (isFormFile)
            {
                XmlDocument form = new XmlDocument();
                form.Load(ZBFilePath);
                XmlNode package = form.DocumentElement["FileData"];
                if (package == null)
                    throw new Exception("文件已损坏或不是招标文件，无法解析！");
                Directory.CreateDirectory(TmpPath);
                File.WriteAllBytes(ZipPath, Convert.FromBase64String(package.InnerText.Trim()));
            }
            DirectoryOpi.TruncateDirPath(TmpPath + "\\ZB", true);
            new ZipFile().UnZipFile(ZipPath, Path.Combine(TmpPath, "ZB"), "");
            SpearetePBZB(TmpPath + "\\ZB\\PBZB.xml");
        }

        /// <summary>Reads the project fields of a separated PBZB.xml.</summary>
        public virtual void SpearetePBZB(string PBZB)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(PBZB);
            ReadHeader(doc);
        }

        /// <summary>Unpacks a control-price file into TmpPath.</summary>
        public void SeparateBDFile()
        {
            new ZipFile().UnZipFile(ZipPath, TmpPath, "");
        }

        private void ReadHeader(XmlDocument doc)
        {
            XmlElement info = doc.DocumentElement;
            Func<string, string> attr = name => info.GetAttribute(name);
            m_XiangMuBM = attr("XiangMuBM");
            m_XiangMuMC = ComFunction.ReplaceFileName(attr("XiangMuMC"));
            if (MultBiaoDuanNo == null)
            {
                m_BiaoDuanBM = attr("BiaoDuanBM");
                m_BiaoDuanMC = ComFunction.ReplaceFileName(attr("BiaoDuanMC"));
                // Several sections: "A★B★" gives ["A","B"]; the joined values stay until one is chosen (MultIndex).
                if (m_BiaoDuanMC.Contains("★"))
                    MultBiaoDuanName = attr("BiaoDuanMC").TrimEnd('★').Split('★');
                if (m_BiaoDuanBM.Contains("★"))
                    MultBiaoDuanNo = m_BiaoDuanBM.TrimEnd('★').Split('★');
            }
            m_BiaoDuanType = attr("BiaoDuanType");
            m_JianSheDW = attr("JianSheDW");
            m_ZhaoBiaoDL = attr("ZhaoBiaoDL");
            m_ProjectType = attr("ProjectType");
            m_UseZBTempCode = attr("UseZBTempCode");
            m_UseZBTempName = attr("UseZBTempName");
            if (attr("ZBGuid") != "") m_ZBGuid = attr("ZBGuid");
            if (attr("Version") != "") m_Version = attr("Version");
            AreaName = attr("AreaName");
            PlatFormCode = attr("PlatFormCode");
            ZBFileCAType = attr("ZBFileCAType");
            XmlElement key = info["ZBRPublicKey"];
            if (key != null)
            {
                m_ZBRPublicKey = key.InnerText.Trim();
                m_ZBRCAType = key.GetAttribute("CAType");
                ZBRQianMingBase64 = m_ZBRPublicKey;
            }
            key = info["ZBREncryptPublicKey"];
            if (key != null)
                m_ZBREncryptPublicKey = key.InnerText.Trim();
            XmlElement pf = doc.SelectSingleNode("XiangMuInfo/BiaoShu/PFMethod/PBBFSet") as XmlElement;
            if (pf != null)
            {
                PBBF = pf.GetAttribute("PBBFCode");
                TechAB = pf.GetAttribute("TechAB");
                IsAllowZGYS = pf.GetAttribute("IsAllowZGYS");
                TechPFLX = pf.GetAttribute("TechPFLX");
            }
            foreach (XmlElement file in doc.SelectNodes("XiangMuInfo/BiaoShu/ZBFileTender/ZBFile"))
            {
                string name = file.GetAttribute("TenderName");
                switch (file.GetAttribute("TenderLx"))
                {
                    case "1": ZBMoBanFileName = name; break;
                    case "2": ZBQDFileName = ZBQDPDFFileName = name; break;
                    case "8": ZBDYFileName = name; break;
                }
            }
        }

        private XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(PBZBFile);
            return doc;
        }

        /// <summary>The documents of the tender file, one row per ZBFile with its attributes as columns.</summary>
        public DataView GetZBFileTender()
        {
            DataView dv = Rows(pbzb ?? Load(), "XiangMuInfo/BiaoShu/ZBFileTender/ZBFile");
            foreach (string column in new[] { "FileName", "RealName", "FileType", "FileLX", "TenderLx", "SignatureType" })
                if (!dv.Table.Columns.Contains(column))
                    dv.Table.Columns.Add(column);
            return dv;
        }

        /// <summary>The documents listed in a PBZB.xml kept in a project.</summary>
        public DataView GetZBFileTenderFromPBZB(byte[] pbzbBytes)
        {
            XmlDocument doc = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(pbzbBytes))
                doc.Load(ms);
            return Rows(doc, "XiangMuInfo/BiaoShu/ZBFileTender/ZBFile");
        }

        /// <summary>The documents the bid must hold (templates in BinFile), one row per TBFileMx.</summary>
        public virtual DataView GetTBFileTender()
        {
            return TBFiles("XiangMuInfo/BiaoShu/TBFileTender/TBFileMx");
        }

        /// <summary>Further template documents (DisplayType 10 lists them).</summary>
        public DataView GetTBFileTenderOther()
        {
            return TBFiles("XiangMuInfo/BiaoShu/TBFileTenderOther/TBFileMx");
        }

        private DataView TBFiles(string path)
        {
            DataTable table = new DataTable("TBFile");
            foreach (string column in new[] { "FileName", "RealName", "FileType", "FileLx", "FileCatalog", "DisplayType", "IsNeedQianZhang" })
                table.Columns.Add(column);
            table.Columns.Add("BinFile", typeof(byte[]));
            foreach (XmlElement file in Load().SelectNodes(path))
            {
                string lx = file.GetAttribute("FileLx");
                table.Rows.Add(Guid.NewGuid().ToString(), ComFunction.ReplaceFileName(file.GetAttribute("FileName")), "0",
                    lx.Contains(".") ? "3" : lx, file.GetAttribute("FileCatalog"), file.GetAttribute("DisplayType"),
                    file.GetAttribute("IsNeedQianZhang"), file.HasAttribute("FileBase64") ? Convert.FromBase64String(file.GetAttribute("FileBase64")) : null);
            }
            table.AcceptChanges();
            return table.DefaultView;
        }

        /// <summary>The drawings: one child per folder, holding its files.</summary>
        public XmlNode GetZBFileCAD()
        {
            return Load().SelectSingleNode("XiangMuInfo/CADFile") ?? new XmlDocument().CreateElement("CADFile");
        }

        /// <summary>The member materials the bid needs: one child per kind, holding its items.</summary>
        public XmlNode GetNetFile()
        {
            return Load().SelectSingleNode("XiangMuInfo/NetFile") ?? new XmlDocument().CreateElement("NetFile");
        }

        /// <summary>The opening list (null when the tender has none).</summary>
        public XmlNode GetKBInfo()
        {
            return Load().SelectSingleNode("//KBInfo");
        }

        /// <summary>The technical scoring items.</summary>
        public DataView GetTechPS()
        {
            DataView dv = Rows(Load(), "//TechPS/PS");
            foreach (string column in new[] { "XH", "PSYS", "MapUrl", "PFDMapDesp" })
                if (!dv.Table.Columns.Contains(column))
                    dv.Table.Columns.Add(column);
            return dv;
        }

        /// <summary>The tender's extra settings (KeyName, Value).</summary>
        public DataView GetZBExInfo()
        {
            DataView dv = Rows(Load(), "//ZBExInfo/Item");
            foreach (string column in new[] { "KeyName", "Value" })
                if (!dv.Table.Columns.Contains(column))
                    dv.Table.Columns.Add(column);
            return dv;
        }

        /// <summary>Removes the unpacked files.</summary>
        public void Close()
        {
            ComFunction.DeleteFolder(TmpPath + "\\ZB");
        }

        private static DataView Rows(XmlDocument doc, string path)
        {
            DataTable table = new DataTable("ZBFile");
            foreach (XmlElement file in doc.SelectNodes(path))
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
