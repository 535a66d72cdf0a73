/*
 * Builds the undertaking table for bill files and validates bill XML against XSD schemas.
 * GenDQTable streams the TB file and turns elements with the configured name into JSON rows.
 * CheckQDXML either hands validation to a proxy or checks the TB file and every file it references
 * against two schemas, concatenating all messages. Schema errors reach the caller through the
 * shared m_errors list: ValidateXmlAgainstSchema clears it, and the validation handler appends one
 * message per event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Web;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Web.Security;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Data.SqlClient;
using Alvorio.ZTB.QingBiao.Common;

#pragma warning disable CS8618

namespace XmlTableValidation
{
    [AreaIdent("ydbx", "DQXEPT", "", "", "", "")]
    class XmlQingBiaoTableBuilder : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// ValidateXmlAgainstSchema clears and returns this same list, so a caller must use a
        /// returned list before the next validation call overwrites it.
        /// </summary>
        private List<string> m_errors;
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string eConGC = Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconGCInfo();
            // With no configuration string, the base class result is returned unchanged.
            if (string.IsNullOrEmpty(eConGC))
            {
                return base.GenDQTable(dllPath, qdPath, XMType);
            }

            // This version streams the file, so the first configuration part is compared with
            // element names rather than evaluated as an XPath.
            string gcTbFile = Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile(qdPath);
            string columnName;
            string qdName;
            DataTable dt = new DataTable("undertake");
            dt.Columns.Add(new DataColumn("bh"));
            dt.Columns.Add(new DataColumn("name"));
            dt.Columns.Add(new DataColumn("nd"));
            string[] gcarrXpath = eConGC.Split('|');

            //加载XML文件
            XmlReader reader = XmlReader.Create(gcTbFile);
            columnName = "undertakemodel";
            qdName = "qdmodel";
            int bh = 0;

            while (reader.Read())
            {
                // Matching uses only the element name, at any depth, and each match adds one row
                // numbered from 1.
                if (reader.NodeType == XmlNodeType.Element & reader.Name == gcarrXpath[0])
                {
                    bh = bh + 1;
                    DataRow row = dt.NewRow();
                    row["bh"] = bh.ToString();
                    // GetAttribute returns null when the attribute is absent.
                    row["name"] = reader.GetAttribute(gcarrXpath[1]);
                    row["nd"] = reader.GetAttribute(gcarrXpath[2]);
                    dt.Rows.Add(row);
                }
            }
            reader.Close();
            // The result format is "undertakemodel@$@qdmodel@$@" followed by the table's JSON.
            return columnName +
                "@$@" +
                qdName +
                "@$@" +
                JSONHelper.JsonSerializer(dt);
        }
        public override string CheckQDXML(string eConType, string qdPath, string qdType, string sjType, string qyBM, string projectBm)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // GetNodeByQDHashTable("XMQD") may supply a custom node path. When it is empty,
                // /bid/projects/project is used.
                context.CustomNode = GetNodeByQDHashTable("XMQD");

                ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
                QingBiaoInfo qBInfo;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    qBInfo = proxy.CheckQDXSD(context.QDHandAreaPath, qdPath, "/bid/projects/project");
                }
                else
                {
                    qBInfo = proxy.CheckQDXSD(context.QDHandAreaPath, qdPath, context.CustomNode);
                }
                // A non-empty ErrorInfo is logged and thrown, unlike the XSD branch below, which
                // returns error text.
                if (!string.IsNullOrEmpty(qBInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qBInfo.ErrorInfo);
                    throw new Exception(qBInfo.ErrorInfo);
                }
                else
                {
                    return qBInfo.Message;
                }
            }
            //初始化路径相关属性
            string gcTbFile = Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile(qdPath);
            string errorinfo = "";
            // Referenced files are resolved relative to the TB file's directory.
            string gcQDXML = Path.GetDirectoryName(gcTbFile);
            string gcXSD = Application.StartupPath + "\\" + eConType + "/" + qdType + "/undertaking.xsd";
            //判断清单描述文件是否规范  
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The load happens outside any try, so a missing or malformed TB file throws to the
            // caller instead of being added to errorinfo.
            doc.Load(gcTbFile);
            Stream st = null;
            try
            {
                // The XSD is read fully into memory. A missing XSD or a validation exception
                // becomes a message in errorinfo.
                st = new MemoryStream(File.ReadAllBytes(gcXSD));
                List<string> list = ValidateXmlAgainstSchema(gcTbFile, st);
                if (list.Count > 0)
                {
                    foreach (string key in list)
                    {
                        // Each message is followed by " \n ", so the result is one message per
                        // line.
                        errorinfo = errorinfo + key.ToString() + " \n ";
                    }
                }
            }
            catch (Exception ex)
            {
                errorinfo = errorinfo + ex.Message + " \n ";
            }
            finally
            {
                if (st != null)
                {
                    st.Close();
                }
            }

            string qdFileName = "";
            string qdFileXSD = Application.StartupPath + "\\" + eConType + "/" + qdType + "/QD_FILE_XSD";
            Stream qdFileStream = null;
            // For each selected node, the named file is validated against the second XSD, and its
            // errors or exceptions are appended. A node missing either attribute throws at the
            // next lines, before the try.
            foreach (XmlNode node in doc.SelectNodes("QD_FILE_XPATH"))
            {
                string nd = node.Attributes["nd"].Value;
                qdFileName = node.Attributes["QD_FILE_ATTRIBUTE"].Value;
                try
                {
                    qdFileStream = new MemoryStream(File.ReadAllBytes(qdFileXSD));
                    List<string> fileList = ValidateXmlAgainstSchema(gcQDXML + "\\" + qdFileName, qdFileStream);
                    if (fileList.Count > 0)
                    {
                        foreach (string key in fileList)
                        {
                            errorinfo = errorinfo + key + " \n ";
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorinfo = errorinfo + ex.Message + " \n ";
                }
                finally
                {
                    if (qdFileStream != null)
                    {
                        qdFileStream.Close();
                    }
                }
            }

            // An empty result means every validation passed.
            return errorinfo;

        }
        /// <summary>
        /// Builds one message per validation event. For schema errors it walks up from the
        /// offending node, or an attribute's owner element, to the root. For example, an attribute
        /// of item under bid gives "#document\bid\item\"; the prefix and trailing backslash are
        /// stripped, leaving "bid\item：" plus the message.
        /// </summary>
        private void WrittingFormatEventHandler(object sender, ValidationEventArgs arg)
        {
            string path = "";
            string sMsg;
            // Other exception types leave the path empty, so only the bare message is stored.
            if (arg.Exception is XmlSchemaValidationException)
            {
                object sourceObj = ((XmlSchemaValidationException)arg.Exception).SourceObject;
                XmlNode xNode = null;
                if (sourceObj is XmlAttribute)
                {
                    xNode = (sourceObj as XmlAttribute).OwnerElement;

                }
                else if (sourceObj is XmlNode)
                {
                    xNode = sourceObj as XmlNode;
                }
                while (xNode != null)
                {
                    path = xNode.Name + "\\" + path;
                    xNode = xNode.ParentNode;
                }
                if (path.StartsWith("#document\\"))
                {
                    path = path.Substring("#document\\".Length);
                }
                path = path.TrimEnd('\\');
            }


            sMsg = "";
            if (!string.IsNullOrEmpty(path))
            {
                sMsg = path + "：" + arg.Message;
            }
            else
            {
                sMsg = arg.Message;
            }
            m_errors.Add(sMsg);

        }
        /// <summary>
        /// Loads the XML into a DOM, attaches the schema read from the stream, validates, and
        /// returns the shared m_errors list. The stream is not closed here; callers close it.
        /// </summary>
        public List<string> ValidateXmlAgainstSchema(string xmlPath, Stream xsdPath)
        {
            m_errors.Clear();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);

            XmlReaderSettings settings = new XmlReaderSettings();
            // DTD processing is allowed while the schema stream is read.
            settings.ProhibitDtd = false;
            using (XmlReader reader = XmlReader.Create(xsdPath, settings))
            {

                var sh = new XmlSchemaSet();
                sh.Add(null, reader);
                doc.Schemas = sh;
                m_errors.Clear();
                // A handler is supplied, so validation errors are collected through it rather than
                // thrown.
                doc.Validate(new ValidationEventHandler(WrittingFormatEventHandler));
            }
            // The file is then read to the end once more with a plain reader, and any read error
            // here propagates to the caller.
            XmlReader r = XmlReader.Create(xmlPath);
            while (r.Read())
            {
                if (r.IsStartElement())
                {
                    r.Read();
                }
            }
            r.Close();
            return m_errors;


        }
        /// <summary>
        /// Every validation path writes to m_errors, so the list must exist before any method runs.
        /// </summary>
        public XmlQingBiaoTableBuilder()
        {
            m_errors = new List<string>();
        }

    }
}
