/*
 * Validates an XML file against an XSD from the XSD folder beside the program and returns every
 * problem as a message instead of throwing. It returns a single message early when the XML file is
 * missing or no candidate schema exists. Otherwise it reads the whole file through a validating
 * reader. Schema errors arrive through the event handler, and well-formedness errors arrive as an
 * XmlException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace AlvorioXSDCheck
{
    /// <summary>
    /// 清单 XML 文件的 XSD 校验。
    /// 校验文件按 地区/项目类型/标段类型/文件类别 取自程序目录下的 XSD 文件夹：
    /// XSD\{area}\{xmType}\{biaoDuanType}\{kind}.xsd，没有时依次退到 XSD\{area}\{xmType}\{kind}.xsd、XSD\{area}\{kind}.xsd。
    /// </summary>
    public class FileXSDCheck
    {
        /// <param name="xmlFile">待校验的 XML 文件</param>
        /// <param name="area">地区（XSDCheckArea）</param>
        /// <param name="xmType">项目类型</param>
        /// <param name="biaoDuanType">标段类型</param>
        /// <param name="kind">文件类别（如 15 招标、16/17 投标）</param>
        /// <param name="version">模板版本（保留）</param>
        /// <param name="schemaName">使用的校验文件名（不含扩展名），找不到校验文件时为空</param>
        /// <returns>校验错误，无错误时为空列表</returns>
        public List<string> CheckXSDFile(string xmlFile, string area, string xmType, string biaoDuanType, string kind,
            string version, string reserved1, string reserved2, string reserved3, out string schemaName)
        {
            List<string> errors = new List<string>();
            // schemaName stays empty on both early returns.
            schemaName = "";
            if (!File.Exists(xmlFile))
            {
                errors.Add("文件不存在：" + xmlFile);
                return errors;
            }
            // Null parts become empty strings, which Path.Combine skips. With xmType and
            // biaoDuanType both null, all three candidates reduce to root\kind.xsd.
            string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XSD", area ?? "");
            string[] candidates =
            {
                Path.Combine(root, xmType ?? "", biaoDuanType ?? "", kind + ".xsd"),
                Path.Combine(root, xmType ?? "", kind + ".xsd"),
                Path.Combine(root, kind + ".xsd")
            };
            // The first existing file wins, checked from the most specific path to the least.
            string xsd = Array.Find(candidates, File.Exists);
            if (xsd == null)
            {
                // The message names only the most specific candidate path.
                errors.Add("未找到校验文件：" + candidates[0]);
                return errors;
            }
            // schemaName is the chosen file's name without extension, which is kind.
            schemaName = Path.GetFileNameWithoutExtension(xsd);

            XmlReaderSettings settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            settings.Schemas.Add(null, xsd);
            // With a handler attached, validation errors are collected and reading continues past
            // them instead of throwing.
            settings.ValidationEventHandler += (s, e) =>
                errors.Add("第" + e.Exception.LineNumber + "行第" + e.Exception.LinePosition + "列：" + e.Message);
            try
            {
                using (XmlReader reader = XmlReader.Create(xmlFile, settings))
                    while (reader.Read()) { }
            }
            catch (XmlException ex)
            {
                // A well-formedness error stops the reading, and the errors collected before it
                // are kept.
                errors.Add("第" + ex.LineNumber + "行第" + ex.LinePosition + "列：" + ex.Message);
            }
            return errors;
        }
    }
}
