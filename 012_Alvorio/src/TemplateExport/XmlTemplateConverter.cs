/*
 * Checks, validates and converts zipped template packages. QDImportCheck rejects a file unless it
 * starts with the zip signature bytes, then calls ReadTemplateCode, which extracts the archive
 * under context.TemplatePath and reads one attribute from the main XML to compare against an
 * expected code. CheckQDXML extracts the same kind of archive and validates the main XML, then
 * every file it lists, against two schema files named by tempName under the application startup
 * folder, joining all messages into one string. ValidateXmlAgainstSchema and OnSchemaValidation
 * share the validationErrors field: the validator clears it, the handler appends to it, and the
 * validator returns it. ConvertXML2PDF invokes a conversion method on a caller-supplied object by
 * reflection, choosing between two signatures.
 */
#pragma warning disable
using System;

namespace TemplateExport
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("262", "DQanshan", "", "4", "", "")]
    class XmlTemplateConverter : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Filled only through OnSchemaValidation; ValidateXmlAgainstSchema returns this same
        /// instance, so a list obtained earlier is cleared and refilled by the next validation.
        /// </summary>
        private System.Collections.Generic.List<string> validationErrors;

        /// <summary>
        /// Native entry point bound through P/Invoke; the string is marshalled by the default rules
        /// and the result comes back as a raw pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string value);

        /// <summary>
        /// Returns an empty string when the file passes, otherwise the message for the first
        /// failing check; later checks are not run after a failure.
        /// </summary>
        public override string QDImportCheck(string filepath, string thisType = "")
        {

            string result = "";

            //以下为压缩格式的校验代码
            System.IO.FileStream fileStream = System.IO.File.OpenRead(filepath);
            Byte[] header = new Byte[2];

            // If the file has fewer than two bytes, the unread header slots stay 0, so the
            // signature test below fails and the file is rejected.
            fileStream.Read(header, 0, 2);
            // The stream is closed before ReadTemplateCode reopens the same file for extraction.
            fileStream.Close();
            //smx格式的压缩文件头是(0x50*0x4B*)
            if (header[0] != 0x50 || header[1] != 0x4B)
            {
                result = StringLookup.StringTable.k9XH1AqvL6(17758);
                return result;
            }

            // ReadTemplateCode yields an empty string when the main XML cannot be loaded or lacks
            // the node or attribute, so such archives end in the mismatch message rather than an
            // exception.
            string templateCode = ReadTemplateCode(filepath);
            if (templateCode != StringLookup.StringTable.k9XH1AqvL6(19544))
            {
                result = StringLookup.StringTable.k9XH1AqvL6(19550);
                return result;
            }
            return result;

        }
         public override void ConvertXML2PDF(object alvorioWordOffice, System.Type oType, string xmlPath, string filePath, string markText, string tbr, string bsm, string timestamp, string fingers, string[] pricesion = null)
        {

            // Looks for an overload taking exactly eight strings; GetMethod returns null when none
            // exists, which selects the fallback branch below.
            System.Reflection.MethodInfo convertMethod = oType.GetMethod(StringLookup.StringTable.k9XH1AqvL6(17832), new System.Type[]{
                          typeof(string),
                          typeof(string),
                          typeof(string),
                          typeof(string),
                          typeof(string),
                          typeof(string),
                          typeof(string),
                          typeof(string)});

            //读取模组类型,不同模版类型调用不同的接口
            string unzipPath = this.context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(7286);
            // Wiping the previous extraction first keeps files from an earlier archive from mixing
            // with the new one.
            if (System.IO.Directory.Exists(unzipPath))
            {
                System.IO.Directory.Delete(unzipPath, true);
            }
            new Alvorio.ZTB.QingBiao.Common.ZipFile().UnZipFile(xmlPath, unzipPath, "");
            // The eight-argument form receives the extracted folder, while the fallback receives
            // the original archive path and only five arguments.
            if (convertMethod != null)
            {
                convertMethod.Invoke(alvorioWordOffice, new object[]{
                        StringLookup.StringTable.k9XH1AqvL6(8156),
                       unzipPath,
                        filePath,
                        markText,
                        tbr,
                        bsm,
                        timestamp,
                        fingers,
                });
            }
            else
            {

                // The fallback is looked up by name alone, so its parameter list is not checked
                // here.
                convertMethod = oType.GetMethod(StringLookup.StringTable.k9XH1AqvL6(8128));
                convertMethod.Invoke(alvorioWordOffice, new object[]{
                        StringLookup.StringTable.k9XH1AqvL6(8156),
                        xmlPath,
                        filePath,
                        markText,
                        tbr
                });
            }
        }
        /// <summary>
        /// Returns an empty string when everything validates; otherwise each validation message or
        /// exception message is followed by the same separator entry.
        /// </summary>
        public override string CheckQDXML(string tempName, string smxPath, string bidSectionCode, string province, string area, string labtype)
        {
            string result = "";
            // Uses the same table entry as ReadTemplateCode, so both methods delete and refill one
            // shared extraction folder.
            string extractPath = this.context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(17790);
            if (System.IO.Directory.Exists(extractPath))
            {
                System.IO.Directory.Delete(extractPath, true);
            }
            new Alvorio.ZTB.QingBiao.Common.ZipFile().UnZipFile(smxPath, extractPath, "");
            System.Collections.Generic.List<string> mainErrors = new System.Collections.Generic.List<string>();
            //验证内设XML文件
            string mainSchemaPath = System.Windows.Forms.Application.StartupPath + StringLookup.StringTable.k9XH1AqvL6(6312) + tempName + StringLookup.StringTable.k9XH1AqvL6(19598);
            System.Xml.XmlDocument mainDocument = new System.Xml.XmlDocument();
            // With no resolver, loading does not fetch external entities or DTDs referenced by the
            // document.
            mainDocument.XmlResolver = null;
            // This load sits outside the try block, so a missing or malformed main file throws to
            // the caller instead of becoming a message.
            mainDocument.Load(extractPath + StringLookup.StringTable.k9XH1AqvL6(17804));
            System.IO.Stream mainSchemaStream = null;
            try
            {
                mainSchemaStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(mainSchemaPath));
                mainErrors = ValidateXmlAgainstSchema(extractPath + StringLookup.StringTable.k9XH1AqvL6(17804), mainSchemaStream);
                if (mainErrors.Count > 0)
                {
                    foreach (string error in mainErrors)
                    {
                        result += error + StringLookup.StringTable.k9XH1AqvL6(6354);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Schema read or validation failures for the main file are turned into text so the
                // listed sub files are still checked.
                result += ex.Message + StringLookup.StringTable.k9XH1AqvL6(6354);
            }
            finally
            {
                if (mainSchemaStream != null)
                {
                    mainSchemaStream.Close();
                }
            }
            string subFileName = StringLookup.StringTable.k9XH1AqvL6(20238);
            System.Collections.Generic.List<string> subErrors = new System.Collections.Generic.List<string>();

            string subSchemaPath = System.Windows.Forms.Application.StartupPath + StringLookup.StringTable.k9XH1AqvL6(6312) + tempName + StringLookup.StringTable.k9XH1AqvL6(19634);
            System.IO.Stream subSchemaStream = null;
            // Each matched node names one sub file; both attribute reads happen before the try
            // block, so a node lacking either attribute throws out of the method.
            foreach (System.Xml.XmlNode fileNode in mainDocument.SelectNodes(StringLookup.StringTable.k9XH1AqvL6(18460)))
            {
                string fileKey = fileNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(6208)].Value;
                subFileName = fileNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(18610)].Value;
                try
                {

                    string subFilePath = extractPath + StringLookup.StringTable.k9XH1AqvL6(6312) + subFileName;
                    // An entry whose resolved path leaves the extraction folder, such as one
                    // beginning with "..", is skipped silently with no message added.
                    if (!IsPathInsideFolder(extractPath, subFilePath))
                    {
                        continue;
                    }
                    // The schema is read again for each file because the previous stream was
                    // consumed and closed.
                    subSchemaStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(subSchemaPath));
                    subErrors = ValidateXmlAgainstSchema(subFilePath, subSchemaStream);
                    if (subErrors.Count > 0)
                    {
                        foreach (string subError in subErrors)
                        {
                            result += subError + StringLookup.StringTable.k9XH1AqvL6(6354);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    result += ex.Message + StringLookup.StringTable.k9XH1AqvL6(6354);
                }
                finally
                {
                    if (subSchemaStream != null)
                    {
                        subSchemaStream.Close();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Both paths are made absolute first, so relative segments are resolved before comparing.
        /// </summary>
        private static bool IsPathInsideFolder(string baseFolder, string path)
        {
            // Appending one separator after trimming makes a sibling like "C:\a\tmpx\f" fail
            // against base "C:\a\tmp", since "C:\a\tmp\" is not its prefix.
            string basePath = System.IO.Path.GetFullPath(baseFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(path);
            // The comparison ignores case, matching file systems where paths differ only by case.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds one message per validation event, prefixed by the failing node's ancestor path when
        /// the event carries a source node.
        /// </summary>
        private void OnSchemaValidation(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            string nodePath = "";
            if (e.Exception is System.Xml.Schema.XmlSchemaValidationException)
            {
                object source = ((System.Xml.Schema.XmlSchemaValidationException)e.Exception).SourceObject;
                System.Xml.XmlNode node = null;
                if (source is System.Xml.XmlAttribute)
                {
                    // Attributes have no ParentNode, so the walk starts from the owning element
                    // instead.
                    node = (source as System.Xml.XmlAttribute).OwnerElement;
                }
                else if (source is System.Xml.XmlNode)
                {
                    node = source as System.Xml.XmlNode;
                }
                // The walk reaches the XmlDocument itself, so the leftmost segment is its name
                // "#document"; the table prefix removed below is tested against that start.
                while (node != null)
                {
                    nodePath = node.Name + StringLookup.StringTable.k9XH1AqvL6(6312) + nodePath;
                    node = node.ParentNode;
                }
                if (nodePath.StartsWith(StringLookup.StringTable.k9XH1AqvL6(6590)))
                {
                    nodePath = nodePath.Substring(StringLookup.StringTable.k9XH1AqvL6(6590).Length);
                }
                // Only backslashes are trimmed, removing the separator left after the last segment
                // when that separator is a backslash.
                nodePath = nodePath.TrimEnd('\\');
            }
            string message = "";
            if (!string.IsNullOrEmpty(nodePath))
            {
                message = nodePath + StringLookup.StringTable.k9XH1AqvL6(6612) + e.Message;
            }
            else
            {
                message = e.Message;
            }
            validationErrors.Add(message);
        }

        /// <summary>
        /// Errors are collected through the handler instead of being thrown, so every violation in
        /// the document is reported, not just the first.
        /// </summary>
        public System.Collections.Generic.List<string> ValidateXmlAgainstSchema(string path, System.IO.Stream stream)
        {
            validationErrors.Clear();
            var document = new System.Xml.XmlDocument();
            document.XmlResolver = null;
            document.Load(path);
            var settings = new System.Xml.XmlReaderSettings();
            // Lets the schema reader accept a DTD in the schema text instead of throwing on it.
            settings.ProhibitDtd = false;
            using (var schemaReader = System.Xml.XmlReader.Create(stream, settings))
            {
                var schemas = new System.Xml.Schema.XmlSchemaSet();
                // A null namespace makes the set take the target namespace from the schema itself.
                schemas.Add(null, schemaReader);
                document.Schemas = schemas;
                validationErrors.Clear();
                document.Validate(OnSchemaValidation);
            }
            // A second forward-only pass reads the file to its end; after each start element one
            // extra node is consumed.
            var reader = System.Xml.XmlReader.Create(path);
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    reader.Read();
                }
            }
            reader.Close();
            return validationErrors;
        }

        /// <summary>
        /// Deletes and re-extracts the archive on every call, then returns the attribute value or
        /// an empty string.
        /// </summary>
        private string ReadTemplateCode(string path)
        {
            string extractPath = this.context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(17790);
            if (System.IO.Directory.Exists(extractPath))
            {
                System.IO.Directory.Delete(extractPath, true);
            }
            new Alvorio.ZTB.QingBiao.Common.ZipFile().UnZipFile(path, extractPath, "");
            //获取主文件地址
            string mainFilePath = extractPath + StringLookup.StringTable.k9XH1AqvL6(17804);
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(mainFilePath);
                // A missing node or attribute raises a NullReferenceException here, which the
                // empty catch turns into the empty result.
                return document.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(15182)).Attributes[StringLookup.StringTable.k9XH1AqvL6(5880)].Value;
            }
            catch
            {
            }
            return "";
        }
        public XmlTemplateConverter()
        {
            // Created here because OnSchemaValidation and ValidateXmlAgainstSchema use the list
            // without null checks.
            this.validationErrors = new System.Collections.Generic.List<string>();
        }
    }
}
#pragma warning restore
