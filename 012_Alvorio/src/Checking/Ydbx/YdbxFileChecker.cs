/*
 * Validates the XML files of an unpacked bid package against XSD schemas and reports what fails.
 * When the context has an area path, a proxy validates the top file and then each file listed
 * under data/item in it, throwing at the first error. Otherwise the template's BidDocument.xsd and
 * the bid XML go together to ValidateAgainstSchema, then each data/item entry of that XSD is
 * checked the same way, and all errors are gathered into one returned text. ValidateAgainstSchema
 * and OnValidationEvent share the instance list validationErrors, which the handler fills during
 * each validation.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.IO;
using System.Xml;
using log4net;
using Alvorio.ZTB.QingBiao.Common;
using System.Windows.Forms;

namespace Checking.Ydbx
{
    #region 电子标书解压接口实现

    /// <summary>
    /// Only CheckQDXML is overridden from ImportCheckBase; the error list is per instance, so
    /// validations on one instance must not overlap.
    /// </summary>
    [AreaIdent("ydbx", "DQXDEJY", "", "1", "", "")]
    class YdbxFileChecker : QingBiaoCore.ImportCheckBase
    {
        // 路径分隔符，以及标书总 XSD（模板目录下）和标书 XML（投标目录下）的文件名
        private const string Delimiter = "\\";
        private const string subPathDelimiter = "\\";
        private const string BidDocXsd = "\\BidDocument.xsd";
        private const string BidXsdName = "\\BidDocument.xml";

        #region 清标文件校验
        public override string CheckQDXML(string qdFilesName, string qdFilesPath, string tbId, string qdHandDataXmlName, string code, string enCodePrivateKey)
        {
            // The branch depends on whether an area path is set: the first branch throws on any
            // error, the second collects errors into the returned text.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {

                context.CustomNode = GetNodeByQDHashTable("Hash");
                ZtbQingBiaoProxy ztbQac = new ZtbQingBiaoProxy();
                // A non-empty ErrorInfo marks a failure; it is logged and thrown, so nothing
                // further is checked.
                QingBiaoInfo info = ztbQac.CheckQDXSD(context.QDHandAreaPath, qdFilesPath, "饿哈解压XML标书xsd校验失败：");
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading fetches no external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(qdFilesPath);
                string fileName = "";
                string filePath = System.IO.Path.GetDirectoryName(qdFilesPath);
                // For example, qdFilesPath "C:\in\pkg.xml" gives "C:\in\"; a bare file name with
                // no directory resolves against the current directory.
                string baseDir = System.IO.Path.GetFullPath(string.IsNullOrEmpty(filePath) ? "." : filePath);
                // The trailing separator keeps "C:\in" from matching a sibling such as
                // "C:\input\x.xml" in the prefix test below.
                if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    baseDir += System.IO.Path.DirectorySeparatorChar;
                }
                XmlNodeList nodes = doc.SelectNodes("//data/item");
                foreach (XmlNode file in nodes)
                {
                    // An item without this attribute throws a NullReferenceException here.
                    fileName = file.Attributes["qdHandDataXmlName"].Value;
                    // A name such as "..\x.xml" resolves to "C:\x.xml", which fails the prefix
                    // test and throws; an absolute name replaces baseDir in Combine and is
                    // rejected unless it lies inside baseDir.
                    string fileFullName = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, fileName));
                    if (!fileFullName.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    {
                        string pathError = "饿哈解压包内子节点XML标书路径无效：" + fileName;
                        Golobal.Log.Error(pathError);
                        throw new Exception(pathError);
                    }
                    info = ztbQac.CheckQDXSD(context.QDHandAreaPath, fileFullName, "饿哈解压包内子节点XML标书xsd校验失败：");
                    if (!string.IsNullOrEmpty(info.ErrorInfo))
                    {
                        Golobal.Log.Error(info.ErrorInfo);
                        throw new Exception(info.ErrorInfo);
                    }
                }
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
                // This is the Message of the last proxy check, which is the top file's own result
                // when there are no items.
                return info.Message;
            }
            else
            {
                string xsdPath = context.TemplatePath + BidDocXsd;

                string message = "";
                string dir = System.IO.Path.GetDirectoryName(xsdPath);
                // For example, StartupPath "D:\app", qdFilesName "pkg" and tbId "7" give
                // "D:\app\pkg\7\BidDocument.xml".
                string fullName = Application.StartupPath + Delimiter + qdFilesName + Delimiter + tbId + BidXsdName;

                #region 1.验证总的XSD格式

                XmlDocument doc = new XmlDocument();
                // The data/item entries of this loaded XSD drive step 2.
                doc.Load(xsdPath);

                Stream fs = null;
                try
                {
                    // Reading all bytes up front releases the file at once; a missing file throws
                    // into the catch below.
                    fs = new MemoryStream(File.ReadAllBytes(fullName));
                    List<string> result = ValidateAgainstSchema(xsdPath, fs);
                    if (result.Count > 0)
                    {
                        foreach (string item in result)
                        {
                            message += item + "\r\n";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions, such as a missing file or an unreadable schema, become lines of
                    // the returned text instead of stopping the check.
                    message += ex.Message + "\r\n";
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }


                #endregion

                #region 2.单独验证每个xml

                string fileFullName = "";
                // Ends with a separator, so each item's relative path lands inside the tbId
                // folder.
                string subPath = Application.StartupPath + Delimiter + qdFilesName + Delimiter + tbId + subPathDelimiter;
                Stream tf = null;

                XmlNodeList nodes = doc.SelectNodes("//data/item");
                foreach (XmlNode item in nodes)
                {
                    // These attribute reads sit outside the try, so an item lacking either
                    // attribute aborts the whole check instead of adding a line.
                    string path = item.Attributes["path"].Value;
                    fileFullName = item.Attributes["qdHandDataXmlName"].Value;
                    try
                    {
                        tf = new MemoryStream(File.ReadAllBytes(System.IO.Path.Combine(subPath, path)));
                        // Each item names a schema file that sits in the same template folder as
                        // BidDocument.xsd.
                        List<string> result = ValidateAgainstSchema(dir + Delimiter + fileFullName, tf);
                        if (result.Count > 0)
                        {
                            foreach (string i in result)
                            {
                                message += i + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        message += ex.Message + "\r\n";
                    }
                    finally
                    {
                        if (tf != null)
                        {
                            tf.Close();
                        }
                    }
                }
                #endregion

                // An empty string means no step reported a problem.
                return message;
            }
        }
        /// <summary>
        /// Turns one validation event into a line prefixed with the failing node's path when the
        /// exception carries a source node; an attribute is reported through its owner element.
        /// </summary>
        private void OnValidationEvent(object o, System.Xml.Schema.ValidationEventArgs s)
        {
            string path = "";
            if (s.Exception is System.Xml.Schema.XmlSchemaValidationException)
            {
                var source = (s.Exception as System.Xml.Schema.XmlSchemaValidationException).SourceObject;
                System.Xml.XmlNode itemNode = null;
                if (source is System.Xml.XmlAttribute)
                {
                    itemNode = (source as System.Xml.XmlAttribute).OwnerElement;
                }
                else if (source is System.Xml.XmlNode)
                {
                    itemNode = source as System.Xml.XmlNode;
                }
                // Prepends each ancestor's name up to the document node; an attribute on Item
                // under Root yields "#document\Root\Item\" before trimming.
                while (itemNode != null)
                {
                    path = itemNode.Name + Delimiter + path;
                    itemNode = itemNode.ParentNode;
                }
                if (path.StartsWith("BidDocument:"))
                {
                    path = path.Substring("BidDocument:".Length);
                }
                path = path.TrimEnd('\\');
            }
            string message = "";
            if (!string.IsNullOrEmpty(path))
            {
                message = path + "-" + s.Message;
            }
            else
            {
                message = s.Message;
            }
            // Appends to the shared list that ValidateAgainstSchema returns.
            validationErrors.Add(message);
        }
        /// <summary>
        /// Cleared at the start of each validation and returned by reference, so a caller must copy
        /// its contents before the next call.
        /// </summary>
        private List<string> validationErrors;
        /// <summary>
        /// Loads the file at path as the document and reads the stream as the schema set, then
        /// reports every validation event as a line.
        /// </summary>
        public List<string> ValidateAgainstSchema(string path, System.IO.Stream stream)
        {
            validationErrors.Clear();
            XmlDocument myDoc = new XmlDocument();
            myDoc.XmlResolver = null;
            myDoc.Load(path);
            XmlReaderSettings XmlReaderSetting = new XmlReaderSettings();
            // A DTD is allowed in the stream, but with no resolver nothing external is fetched.
            XmlReaderSetting.ProhibitDtd = false;
            XmlReaderSetting.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(stream, XmlReaderSetting))
            {
                System.Xml.Schema.XmlSchemaSet xmlSchemaSet = new System.Xml.Schema.XmlSchemaSet();
                // A null target namespace lets the set take the namespace declared in the stream
                // itself.
                xmlSchemaSet.Add(null, reader);
                myDoc.Schemas = xmlSchemaSet;
                validationErrors.Clear();
                myDoc.Validate(new System.Xml.Schema.ValidationEventHandler(OnValidationEvent));
            }

            XmlReader rd = XmlReader.Create(path);
            while (rd.Read())
            {

                if (rd.IsStartElement())
                {
                    rd.Read();
                }
            }
            rd.Close();

            // Empty when validation raised no events.
            return validationErrors;
        }
        #endregion

        /// <summary>
        /// The list must exist before the first ValidateAgainstSchema call, which clears it.
        /// </summary>
        public YdbxFileChecker()
        {
            validationErrors = new List<string>();
        }
    }
    #endregion
}


namespace Checking.Ydjc
{
    /// <summary>
    /// 电子标书解压接口实现
    /// </summary>
    [AreaIdent("ydjc", "DQXDEJY", "", "1", "", "")]
    class YdjcFileChecker : Checking.Ydbx.YdbxFileChecker
    {
    }
}
