/*
 * Splits an XML document whose root is XiangMuInfo into two working files and reads project
 * settings from it. SpearetePBZB loads the source twice. The JingJiBiao subtree is saved as
 * ZB\EcoMain.xml, and the rest is saved as ZB\ZB_Tech.xml and then read to fill inherited fields.
 * GetTBFileTender turns the TBFileMx entries into a DataView of file rows. It reads them from
 * PBZBPath, or from that ZB_Tech.xml when PBZBPath is empty. InitFormFile streams a second XML
 * file element by element and copies selected element texts and a CAType attribute into inherited
 * fields.
 */
using System;
using TorveRex.Bizlogic.Common;
using System.Xml;
using System.Data;
using System.IO;

namespace TorveRex.Bizlogic.福建省
{
    public class ZBFileInfo : global::TorveRex.Bizlogic.global.ZBFileInfo
    {
        public ZBFileInfo(string TmpPath) : base(TmpPath) { }

        /// <summary>
        /// Root attributes JianSheDW, ZhaoBiaoDL, ProjectType, UseZBTempName, UseZBTempCode,
        /// XiangMuMC and AreaName are read without null checks. A missing one therefore throws, but
        /// only after both output files have already been saved.
        /// </summary>
        public override void SpearetePBZB(string PBZB)
        {
            // The ZB subfolder is passed to DirectoryOpi.Exists with true before either output
            // file is written into it.
            DirectoryOpi.Exists(TmpPath + @"\ZB", true);
            string xmlPath = TmpPath + @"\ZB\EcoMain.xml";

            byte[] bt = File.ReadAllBytes(PBZB);

            MemoryStream ms = new MemoryStream(bt);
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(ms);

            // A GCMS element under JingJiBiao selects the renaming branch; without it JingJiBiao
            // is kept under its own name.
            XmlNode xnroot = xmldoc.SelectSingleNode(@"/XiangMuInfo/JingJiBiao/GCMS");


          
            if (xnroot != null)
            {
                xnroot = xmldoc.SelectSingleNode("/XiangMuInfo");
                // This is a plain string replacement over the whole inner markup, so every
                // occurrence of the text JingJiBiao becomes GCZJWJ, even inside attribute values
                // or text. The children are rebuilt from the edited markup, which is why the node
                // is selected again on the next line.
                xnroot.InnerXml = xnroot.InnerXml.Replace("JingJiBiao", "GCZJWJ");
                xnroot = xmldoc.SelectSingleNode("/XiangMuInfo/GCZJWJ");
                XmlNodeList xnllist = xnroot.ChildNodes;
                // ChildNodes is a live list, so after a KBInfo node is removed the index steps
                // back to visit the sibling that moved into its slot. For example, children A,
                // KBInfo, KBInfo, B are checked at i=1 twice before B is reached.
                for (int i = 0; i < xnllist.Count; i++)
                {
                    XmlNode xn = xnllist[i];
                    if (xn.Name == "KBInfo")
                    {
                        xn.ParentNode.RemoveChild(xn);
                        i--;
                    }
                }

                // RemoveAll clears the whole document, XML declaration included. The detached
                // subtree, still owned by this document, is then appended as the new root element.
                xmldoc.RemoveAll();
                xmldoc.AppendChild(xnroot);
                ms.Position = 0;
                bt = new byte[ms.Length];
                ms.Read(bt, 0, bt.Length);

            }
            else
            {
                // No rename here: the JingJiBiao element itself becomes the root written to
                // EcoMain.xml.
                xnroot = xmldoc.SelectSingleNode("/XiangMuInfo/JingJiBiao");
                xmldoc.RemoveAll();
                xmldoc.AppendChild(xnroot);
                ms.Position = 0;
                bt = new byte[ms.Length];
                ms.Read(bt, 0, bt.Length);
            }
            // Any earlier EcoMain.xml is deleted so the save below replaces it.
            if (File.Exists(xmlPath))
            {
                File.Delete(xmlPath);
            }

            xmldoc.Save(xmlPath);

            // The file is reloaded from disk because xmldoc was emptied above; this copy keeps
            // every top-level child except JingJiBiao.
            XmlDocument doc = new XmlDocument();
            doc.Load(PBZB);
            XmlNodeList xnList = doc.SelectSingleNode("XiangMuInfo").ChildNodes;
            // Same step-back-on-removal loop as above, over the direct children of XiangMuInfo.
            for (int i = 0; i < xnList.Count; i++)
            {
                XmlNode xn = xnList[i];
                if (xn.Name == "JingJiBiao")
                {
                    xn.ParentNode.RemoveChild(xn);
                    i--;
                }
            }
            string path = this.TmpPath + "/ZB/ZB_Tech.xml";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            doc.Save(path);

            XmlNode xnRoot = doc.SelectSingleNode(@"/XiangMuInfo ");
            m_JianSheDW = xnRoot.Attributes["JianSheDW"].Value;
            m_ZhaoBiaoDL = xnRoot.Attributes["ZhaoBiaoDL"].Value;

            // ProjectType 01 is stored as 1; any other value is kept unchanged.
            if (xnRoot.Attributes["ProjectType"].Value == "01")
            {
                m_ProjectType = "1";
            }
            else
            {
                m_ProjectType = xnRoot.Attributes["ProjectType"].Value;
            }
            XmlNode xnPF = doc.SelectSingleNode("/XiangMuInfo/BiaoShu/PFMethod/PBBFSet");
            if (xnPF != null)
            {
                PBBF = xnPF.Attributes["PBBFCode"].Value;

                // ZZSJCQ implies BiaoDuanType 2, but a BiaoDuanType attribute on the root, checked
                // next, overrides it.
                if (PBBF == "ZZSJCQ")
                {
                    m_BiaoDuanType = "2";
                }
            }
            if (xnRoot.Attributes["BiaoDuanType"] != null)
            {
                m_BiaoDuanType = xnRoot.Attributes["BiaoDuanType"].Value;
            }

            m_UseZBTempName = xnRoot.Attributes["UseZBTempName"].Value;
            m_UseZBTempCode = xnRoot.Attributes["UseZBTempCode"].Value;
            m_XiangMuMC = xnRoot.Attributes["XiangMuMC"].Value;
            // The project name is passed through ComFunction.ReplaceFileName before it is stored.
            m_XiangMuMC = ComFunction.ReplaceFileName(m_XiangMuMC);
            AreaName = xnRoot.Attributes["AreaName"].Value;

            // Reads the same PBBFSet node again, setting PBBF to the same value and adding TechAB,
            // IsAllowZGYS and TechPFLX. Each of these attributes must exist whenever the node
            // does.
            XmlNode xn_Tech = doc.SelectSingleNode("/XiangMuInfo/BiaoShu/PFMethod/PBBFSet");
            if (xn_Tech != null)
            {
                this.PBBF = xn_Tech.Attributes["PBBFCode"].Value;
                this.TechAB = xn_Tech.Attributes["TechAB"].Value;
                this.IsAllowZGYS = xn_Tech.Attributes["IsAllowZGYS"].Value;
                this.TechPFLX = xn_Tech.Attributes["TechPFLX"].Value;
            }
            // Each ZBFile's TenderLx picks the target: 1 sets ZBMoBanFileName, 2 sets both
            // ZBQDFileName and ZBQDPDFFileName, and 8 sets ZBDYFileName. Other values are ignored,
            // and a later entry of the same type overwrites an earlier one.
            XmlNodeList xnZB = doc.SelectNodes(@"/XiangMuInfo/BiaoShu/ZBFileTender/ZBFile");
            foreach (XmlNode xn in xnZB)
            {
                if (xn.Attributes["TenderLx"].Value == "1")
                {
                    ZBMoBanFileName = xn.Attributes["TenderName"].Value;
                }
                else if (xn.Attributes["TenderLx"].Value == "2")
                {
                    ZBQDFileName = xn.Attributes["TenderName"].Value;
                    ZBQDPDFFileName = xn.Attributes["TenderName"].Value; ;
                }
                else if (xn.Attributes["TenderLx"].Value == "8")
                {
                    ZBDYFileName = xn.Attributes["TenderName"].Value;
                }
            }
        }

        /// <summary>
        /// Builds one row per TBFileMx entry. When PBZBPath is empty the source is the ZB_Tech.xml
        /// that SpearetePBZB writes, so that method must have run first.
        /// </summary>
        public override DataView GetTBFileTender()
        {
            XmlDocument doc = new XmlDocument();
            if (String.IsNullOrEmpty(this.PBZBPath))
            {
                doc.Load(this.TmpPath + @"\ZB\ZB_Tech.xml");
            }
            else
            {
                doc.Load(this.PBZBPath);
            }
            XmlNodeList xnList = doc.SelectNodes(@"/XiangMuInfo/BiaoShu/TBFileTender/TBFileMx");

            string path = this.TmpPath + @"\Project.accdb";

            DataTable dt = new DataTable();
            dt.Columns.Add("FileName");
            dt.Columns.Add("RealName");
            dt.Columns.Add("BinFile", typeof(byte[]));
            dt.Columns.Add("FileType");
            dt.Columns.Add("FileLx");
            dt.Columns.Add("FileCatalog");
            dt.Columns.Add("DisplayType");
            dt.Columns.Add("IsNeedQianZhang");
            DataView dv = dt.DefaultView;
            foreach (XmlNode xn in xnList)
            {
                DataRow dr = dv.Table.NewRow();
                // Each row gets a fresh GUID as its stored name, while RealName keeps the
                // sanitized original name.
                dr["FileName"] = Guid.NewGuid().ToString();
                dr["RealName"] = ComFunction.ReplaceFileName(xn.Attributes["FileName"].Value);
                // Without a FileBase64 attribute the BinFile cell stays DBNull.
                if (xn.Attributes["FileBase64"] != null)
                {
                    dr["BinFile"] = Convert.FromBase64String(xn.Attributes["FileBase64"].Value);
                }
                dr["FileType"] = "0";
                // A FileLx containing a dot is mapped to type 3, e.g. ".pdf" becomes 3, while a
                // value such as "1" is copied as is.
                if (xn.Attributes["FileLx"].Value.Contains("."))
                {
                    dr["FileLx"] = "3";
                }
                else
                {
                    dr["FileLx"] = xn.Attributes["FileLx"].Value;
                }
                dr["FileCatalog"] = xn.Attributes["FileCatalog"].Value;
                dr["DisplayType"] = xn.Attributes["DisplayType"].Value;
                dr["IsNeedQianZhang"] = xn.Attributes["IsNeedQianZhang"].Value;

                dv.Table.Rows.Add(dr);
            }
            // AcceptChanges marks every added row Unchanged, so callers see the rows as existing
            // rather than as pending inserts.
            dv.Table.AcceptChanges();
            return dv;
        }

        /// <summary>
        /// Makes one forward pass with XmlReader, without building a DOM. The pending flag lets the
        /// loop handle an element the inner lookahead already landed on, instead of skipping past
        /// it with another Read.
        /// </summary>
        public override void InitFormFile(string File)
        {
            isFormFile = true;
            ZBFilePath = File;
            XmlReader xmlReader = XmlReader.Create(File);
            bool pending = false;

            while (pending || xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    string name = xmlReader.Name;
                    System.Diagnostics.Debug.WriteLine("start----" + name);

                    if (name == "ZBREncryptPublicKey" ||
                        name == "DYREncryptPublicKey" ||
                        name == "BDREncryptPublicKey" ||
                        name == "ZBRPublicKey")
                    {
                        // xr is the same reader object, so walking its attributes moves xmlReader
                        // too, and MoveToElement below returns it to the element. The last CAType
                        // seen on any of these four elements wins.
                        XmlReader xr = xmlReader;
                        while (xr.MoveToNextAttribute())
                        {
                            if (xr.Name.Equals("CAType"))
                            {
                                m_ZBRCAType = xr.Value;
                            }
                        }
                    }

                    xmlReader.MoveToElement();
                    // Steps into the element's first child. An empty element is not entered, so
                    // the reader stays on the element and its Value is an empty string.
                    bool read = !xmlReader.IsEmptyElement && xmlReader.Read();
                    if (read && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        // Inside ZBFile or DYFile, the first child element's name is used instead
                        // and the reader moves on into that child. For example,
                        // <ZBFile><ZBGuid>abc</ZBGuid></ZBFile> ends with name ZBGuid and Value
                        // abc.
                        if (name == "ZBFile" || name == "DYFile")
                        {
                            name = xmlReader.Name;
                            System.Diagnostics.Debug.WriteLine("start----" + name);
                            xmlReader.Read();

                        }
                    }
                    // If the reader now sits on an element start that has not been handled, the
                    // next loop pass processes it without reading further.
                    pending = read && xmlReader.NodeType == XmlNodeType.Element;
                    

                    // From here Value is the value of the node the reader stopped on, which is the
                    // element's text when its first child is a text node.
                    if (name == "BiaoDuanName")
                    {
                        m_BiaoDuanMC = ComFunction.ReplaceFileName(xmlReader.Value);
                        if (xmlReader.Value.Contains("★"))
                        {
                            // A trailing marker is trimmed before splitting, so "A★B★" gives
                            // {"A","B"}. The array holds the raw text, while m_BiaoDuanMC holds
                            // the sanitized full string.
                            MultBiaoDuanName = xmlReader.Value.TrimEnd('★').Split('★');
                        }
                    }
                    else if (name == "BiaoDuanNo")
                    {
                        m_BiaoDuanBM = xmlReader.Value;
                        if (xmlReader.Value.Contains("★"))
                        {
                            // Same trim-then-split rule as for the names, so names and numbers
                            // line up by position when both are marked the same way.
                            MultBiaoDuanNo = xmlReader.Value.TrimEnd('★').Split('★');
                        }
                    }
                    else if (name == "ZBREncryptPublicKey" ||
                             name == "DYREncryptPublicKey" ||
                             name == "BDREncryptPublicKey")
                    {
                        m_ZBREncryptPublicKey = xmlReader.Value;
                    }
                    else if (name == "Version")
                    {
                        m_Version = xmlReader.Value;
                    }
                    else if (name == "ZBGuid" ||
                             name == "DYGuid" ||
                             name == "BDGuid")
                    {
                        m_ZBGuid = xmlReader.Value;
                    }
                    else if (name == "CreateData")
                    {
                        // On an unparsable value TryParse leaves m_CreateData at
                        // DateTime.MinValue.
                        DateTime.TryParse(xmlReader.Value, out m_CreateData);
                    }
                    else if (name == "ZBRPublicKey")
                    {
                        m_ZBRPublicKey = xmlReader.Value;
                    }
                    else if (name == "SoftName")
                    {
                        ZBSoftName = xmlReader.Value;
                    }
                }
            }
            xmlReader.Close();

            // ZBRQianMingBase64 takes the ZBRPublicKey text only after the whole file has been
            // read.
            ZBRQianMingBase64 = m_ZBRPublicKey;

        }
    }
}
