/*
 * Validates bill-of-quantities files for one area and extracts data from them, reading XML
 * forward-only with XmlReader. GenDQTable turns a path descriptor from ComFunction.GetEconGCInfo
 * into an element-path match and collects two attributes of each matching element into a
 * three-column table, returned as JSON behind two header strings. QDImportCheck and
 * GetOrgEconTBFile share one scan: a value element is checked against excludedValues, a type
 * element supplies an expected digest, and a base64 element is decoded to a temp file whose
 * attributes, hashed by ComputeMd5Hash with the value, must match that digest. The constructor
 * must fill excludedValues before either scan runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Alvorio.ZTB.QingBiao.Common;

namespace QdProcessing
{
    [AreaIdent("180", "", "", "", "", "")]
    class QingBiaoTableProcessor : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Native entry point in StringCal.Dll; the string argument is marshalled by the default
        /// P/Invoke rules and the result comes back as a raw IntPtr that the runtime does not
        /// convert.
        /// </summary>
        [DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string emsg);
        /// <summary>
        /// Filled by the constructor with three string-table entries; the value element read by
        /// QDImportCheck and GetOrgEconTBFile must equal one of them, or the scan stops with an
        /// error.
        /// </summary>
        protected List<String> excludedValues;
        /// <summary>
        /// 生成地区表名
        /// </summary>
        /// <param name="dllPath">组件路径</param>
        /// <param name="qdPath">清单路径</param>
        /// <param name="XMType">项目类型</param>
        /// <returns>datatable的JSON结果</returns>
        public override String GenDQTable(string dllPath, String qdPath,String XMType="")
        {
            // A null or empty descriptor hands the whole job to InvokeQDPlugin, and nothing below
            // runs.
            string curGCInfo = ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(curGCInfo))
            {
                return InvokeQDPlugin(dllPath, qdPath, XMType);
            }
            // The three column names are looked up again when rows are filled, so each column is
            // read and written under the same entry.
            DataTable dtCode = new DataTable(StringLookup.StringTable.GetString(6180));
            dtCode.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6192)));
            dtCode.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6200)));
            dtCode.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6208)));

            //表名
            string tableName = StringLookup.StringTable.GetString(6220);
            //首行
            string firstLine = StringLookup.StringTable.GetString(6232);
            // Counts matched elements, so the first row gets number 1.
            int i = 0;
            try
            {
                // The descriptor is split on '|': part 0 is a slash-separated element path from
                // the document root, and parts 1 and 2 are attribute names; with fewer than three
                // parts the first match throws, and the catch below handles it.
                string[] gzPathArray = curGCInfo.Split('|');
                string[] path = gzPathArray[0].Split('/');
                // Pushing the segments makes cpath enumerate leaf first, the same order in which
                // stack1 enumerates the open elements; for a descriptor
                // "Root/Items/Item|Code|Name", cpath yields Item, Items, Root, which equals stack1
                // only while an Item directly under Items under the root Root is open.
                Stack<string> cpath = new Stack<string>();
                foreach (var item in path)
                {
                    cpath.Push(item);
                }
                using (XmlReader reader = XmlReader.Create(qdPath))
                {
                    Stack<string> stack1 = new Stack<string>();
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            stack1.Push(reader.Name);
                            // SequenceEqual also needs equal length, so an element with the leaf
                            // name at any other depth is not collected.
                            if (stack1.SequenceEqual(cpath))
                            {
                                ++i;
                                DataRow dr = dtCode.NewRow();
                                dr[StringLookup.StringTable.GetString(6192)] = i.ToString();
                                dr[StringLookup.StringTable.GetString(6200)] = reader.GetAttribute(gzPathArray[1]);
                                dr[StringLookup.StringTable.GetString(6208)] = reader.GetAttribute(gzPathArray[2]);
                                dtCode.Rows.Add(dr);
                            }
                            // A self-closing element produces no EndElement node, so it is popped
                            // here to keep stack1 aligned with the open elements.
                            if (reader.IsEmptyElement)
                            {
                                stack1.Pop();
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            stack1.Pop();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so rows added before the failure are still
                // serialized and returned.
                Golobal.Log.Error(StringLookup.StringTable.GetString(16682) + ex.ToString());
            }

            // The result is the table name, separator, first line, separator and the JSON of
            // dtCode, even when the table is empty.
            return tableName + StringLookup.StringTable.GetString(6244) + firstLine + StringLookup.StringTable.GetString(6244) + JSONHelper.JsonSerializer(dtCode);
        }
        /// <summary>
        /// 检查清单
        /// </summary>
        /// <param name="xmlPath">XML清单路径</param>
        /// <param name="strJd">阶段标识</param>
        /// <returns></returns>
        public override string QDImportCheck(string xmlPath, String strJd="")
        {
            // The extension chooses the branch; an empty string is returned for a passing file,
            // and any other string is the message to show.
            string strExt = Path.GetExtension(xmlPath);
            try
            {
                // For this extension, the first element with the entry-8164 name decides the
                // outcome: a matching attribute passes, anything else returns message 16726.
                if(string.Equals(StringLookup.StringTable.GetString(16712), strExt, StringComparison.OrdinalIgnoreCase))
                {
                    using (XmlReader reader = XmlReader.Create(xmlPath))
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == StringLookup.StringTable.GetString(8164))
                            {
                                if (reader.GetAttribute(StringLookup.StringTable.GetString(8188)) == StringLookup.StringTable.GetString(13120))
                                {
                                    return "";
                                }
                                return StringLookup.StringTable.GetString(16726);
                            }
                        }
                    }
                    // Reached when no element with that name exists.
                    return StringLookup.StringTable.GetString(17004);
                }
                // Value and Type persist across loop iterations because the digest check runs only
                // when the base64 element is reached, so both elements must come earlier in the
                // document; otherwise they are still empty there and the comparison fails.
                string Value = "";
                string Type, ConnectState, StageState, TemplatesState, Errfunc;
                Type = ConnectState = StageState = TemplatesState = Errfunc = "";
                using (XmlReader reader = XmlReader.Create(xmlPath))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string name = reader.Name;
                            if (name == StringLookup.StringTable.GetString(5828))
                            {
                                Value = reader.ReadString();
                                // A value outside the list ends the check at once, before any
                                // decoding.
                                if (!excludedValues.Contains(Value))
                                {
                                    return StringLookup.StringTable.GetString(16792);
                                }
                            }
                            else if (name == StringLookup.StringTable.GetString(16752))
                            {
                                // Type holds the expected hexadecimal digest compared further
                                // down.
                                Type = reader.ReadString();
                            }
                            else if (name == StringLookup.StringTable.GetString(16762))
                            {
                                // The decoded content always goes to the same file name under
                                // context.TemplateTmpPath, so each call overwrites the previous
                                // one.
                                string TBFilePath = Path.Combine(context.TemplateTmpPath, StringLookup.StringTable.GetString(16844));
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    using (BinaryWriter writer = new BinaryWriter(stream))
                                    {
                                        byte[] paragraph = new byte[4096];
                                        int bytesRead;
                                        // ReadElementContentAsBase64 returns decoded bytes in
                                        // chunks of up to 4096 and 0 once the element's content is
                                        // used up.
                                        while ((bytesRead = reader.ReadElementContentAsBase64(paragraph, 0, paragraph.Length)) > 0)
                                        {
                                            writer.Write(paragraph, 0, bytesRead);
                                        }
                                        // The writer is flushed before the stream is copied, so no
                                        // buffered bytes are lost from the file.
                                        writer.Flush();
                                        File.WriteAllBytes(TBFilePath, stream.ToArray());
                                    }
                                }
                                // A second reader parses the decoded file, which must itself be
                                // well-formed XML.
                                using (XmlReader cs_reader = XmlReader.Create(TBFilePath))
                                {
                                    while (cs_reader.Read())
                                    {
                                        if (cs_reader.NodeType == XmlNodeType.Element)
                                        {
                                            string csName = cs_reader.Name;
                                            if (csName == StringLookup.StringTable.GetString(8164))
                                            {
                                                // If one of these elements repeats, the last one's
                                                // attributes are kept; a missing attribute is null
                                                // and concatenates as an empty string in the hash
                                                // input.
                                                TemplatesState = cs_reader.GetAttribute(StringLookup.StringTable.GetString(16878));
                                                Errfunc = cs_reader.GetAttribute(StringLookup.StringTable.GetString(11264));
                                            }
                                            else if (csName == StringLookup.StringTable.GetString(16856))
                                            {
                                                ConnectState = cs_reader.GetAttribute(StringLookup.StringTable.GetString(16902));
                                                StageState = cs_reader.GetAttribute(StringLookup.StringTable.GetString(16912));
                                            }
                                        }
                                    }
                                }
                                // The concatenation order is value, TemplatesState, Errfunc,
                                // ConnectState, StageState; changing it changes the digest.
                                if (ComputeMd5Hash(Value + TemplatesState + Errfunc + ConnectState + StageState) != Type)
                                {
                                    return StringLookup.StringTable.GetString(16922);
                                }
                                // Only the first base64 element is checked; the method returns
                                // right after it.
                                return "";
                            }
                        }
                    }
                }
                // No base64 element was found in the document.
                return StringLookup.StringTable.GetString(17004);
            }
            catch (Exception ex)
            {
                Golobal.Log.Error(StringLookup.StringTable.GetString(16966) + strExt + StringLookup.StringTable.GetString(16986) + ex.ToString());
                // The check itself never throws; reader or decoding failures are logged with the
                // extension and returned as text.
                return StringLookup.StringTable.GetString(17004) + ex.Message;
            }
        }
        /// <summary>
        /// 获取.EconTB的投标文件
        /// </summary>
        /// <param name="econTBPath">EconTB文件</param>
        /// <returns></returns>
        public override string GetOrgEconTBFile(string econTBPath)
        {
            string strExt = Path.GetExtension(econTBPath);
            // Only files with the entry-17036 extension are decoded here; other extensions are
            // passed to the base implementation.
            if (!string.Equals(StringLookup.StringTable.GetString(17036), strExt, StringComparison.OrdinalIgnoreCase))
            {
                return base.GetOrgEconTBFile(econTBPath);
            }
            string EconOldXmlFilePath = "";
            string Value = "";
            string Type, ConnectState, StageState, TemplatesState, Errfunc;
            Type = ConnectState = StageState = TemplatesState = Errfunc = "";
            // Same scan as in QDImportCheck, but failures throw instead of returning a message,
            // and the decoded file's path is the result.
            try
            {
                using (XmlReader reader = XmlReader.Create(econTBPath))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string name = reader.Name;
                            if (name == StringLookup.StringTable.GetString(5828))
                            {
                                Value = reader.ReadString();
                                if (!excludedValues.Contains(Value))
                                {
                                    throw new Exception(StringLookup.StringTable.GetString(16792));
                                }
                            }
                            else if (name == StringLookup.StringTable.GetString(16752))
                            {
                                Type = reader.ReadString();
                            }
                            else if (name == StringLookup.StringTable.GetString(16762))
                            {
                                string TBFilePath = Path.Combine(context.TemplateTmpPath, StringLookup.StringTable.GetString(16844));
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    using (BinaryWriter writer = new BinaryWriter(stream))
                                    {
                                        byte[] paragraph = new byte[4096];
                                        int bytesRead;
                                        while ((bytesRead = reader.ReadElementContentAsBase64(paragraph, 0, paragraph.Length)) > 0)
                                        {
                                            writer.Write(paragraph, 0, bytesRead);
                                        }
                                        writer.Flush();
                                        File.WriteAllBytes(TBFilePath, stream.ToArray());
                                    }
                                }
                                using (XmlReader cs_reader = XmlReader.Create(TBFilePath))
                                {
                                    while (cs_reader.Read())
                                    {
                                        if (cs_reader.NodeType == XmlNodeType.Element)
                                        {
                                            string csName = cs_reader.Name;
                                            if (csName == StringLookup.StringTable.GetString(8164))
                                            {
                                                TemplatesState = cs_reader.GetAttribute(StringLookup.StringTable.GetString(16878));
                                                Errfunc = cs_reader.GetAttribute(StringLookup.StringTable.GetString(11264));
                                            }
                                            else if (csName == StringLookup.StringTable.GetString(16856))
                                            {
                                                ConnectState = cs_reader.GetAttribute(StringLookup.StringTable.GetString(16902));
                                                StageState = cs_reader.GetAttribute(StringLookup.StringTable.GetString(16912));
                                            }
                                        }
                                    }
                                }
                                if (ComputeMd5Hash(Value + TemplatesState + Errfunc + ConnectState + StageState) != Type)
                                {
                                    throw new Exception(StringLookup.StringTable.GetString(16922));
                                }
                                // Reading continues to the end of the document after this, so a
                                // later base64 element overwrites the same temp file.
                                EconOldXmlFilePath = TBFilePath;
                            }
                        }
                    }
                }
                // Stays empty when the document has no base64 element.
                return EconOldXmlFilePath;
            }
            catch (Exception ex)
            {
                Golobal.Log.Error(StringLookup.StringTable.GetString(17050) + ex.ToString());
                // Logs the failure and passes the exception on to the caller.
                throw ex;
            }
        }
        /// <summary>
        /// Returns the same decoded temp-file path as GetOrgEconTBFile, with the same exceptions.
        /// </summary>
        public override string GetOrgEconXml(string econTBPath)
        {
            return GetOrgEconTBFile(econTBPath);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of content with MD5 and appends each of the 16 bytes, formatted
        /// with the entry-17078 format, in order; the equality test against Type is ordinal, so
        /// Type must use exactly the same digit format.
        /// </summary>
        public string ComputeMd5Hash(string content)
        {
            byte[] inputData = Encoding.UTF8.GetBytes(content);
            using (MD5 md5Hash = MD5.Create())
            {
                byte[] hashBytes = md5Hash.ComputeHash(inputData);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString(StringLookup.StringTable.GetString(17078)));
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// With context.QDHandAreaPath set, conversion goes through ZtbQingBiaoProxy; otherwise a
        /// method on svrObj is found by name with reflection and invoked.
        /// </summary>
        public override void ConvertXML2PDF(object svrObj, Type svrType, string inputFile, string outputFile, string templatePath, string strQDFileFullPath, string strExportQDPDFPath, string CAPassword, string signatureAuthor, string[] CAPassword2 = null)
        {
            if (!String.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // A non-empty ExtInfo takes precedence over XSDCheckArea as the schema-check
                // content.
                string xsdCheckContent = String.IsNullOrEmpty(context.ExtInfo) ? context.XSDCheckArea : context.ExtInfo;

                QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, inputFile, outputFile, templatePath, strQDFileFullPath, strExportQDPDFPath, CAPassword, xsdCheckContent, StringLookup.StringTable.GetString(8156), "", "", 12000);
                // A non-empty ErrorInfo from the proxy is logged and turned into an exception for
                // the caller.
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
            }
            else
            {
                // The eight-string overload is preferred because it accepts CAPassword and
                // signatureAuthor as well.
                MethodInfo svrMethodInfo = svrType.GetMethod(StringLookup.StringTable.GetString(8128), new Type[] {
                typeof(String), typeof(String), typeof(String), typeof(String),
                typeof(String), typeof(String), typeof(String), typeof(String)
            });
                if (svrMethodInfo != null)
                {
                    svrMethodInfo.Invoke(svrObj, new Object[] { StringLookup.StringTable.GetString(8156),inputFile, outputFile, templatePath, strQDFileFullPath
                    , strExportQDPDFPath, CAPassword, signatureAuthor });
                }
                else
                {
                    // The fallback looks the method up by name alone and passes only the first
                    // five arguments.
                    svrMethodInfo = svrType.GetMethod(StringLookup.StringTable.GetString(8128));
                    svrMethodInfo.Invoke(svrObj, new Object[] { StringLookup.StringTable.GetString(8156),inputFile, outputFile, templatePath, strQDFileFullPath });
                }
            }
        }

        /// <summary>
        /// The list must exist before either scan runs, since Contains on a null list would throw
        /// NullReferenceException.
        /// </summary>
        public QingBiaoTableProcessor()
        {
            excludedValues = new List<String>() { StringLookup.StringTable.GetString(17086), StringLookup.StringTable.GetString(17116), StringLookup.StringTable.GetString(17148) };
        }
    }
}
