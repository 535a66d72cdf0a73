/*
 * Resolves the given path through ComFunction.GetEconTBFile, then streams it until the first
 * element named entry 16158 and reads two attributes from it. The first must equal entry 11412,
 * otherwise a kind-specific message is returned; the second must equal context.QDVersion, and a
 * mismatch returns a message quoting both versions. An empty string means the file passed.
 */
using System;
using System.IO;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace YiWu
{
    /// <summary>
    /// 义乌
    /// </summary>
    [AreaIdent("183", "", "DQYiWu", "1", "", "")]
    class YiWuQdChecker : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// 检查EconTB文件
        /// </summary>
        /// <param name="path">EconTB文件路径</param>
        /// <param name="strJD">阶段标识</param>
        /// <returns></returns>
        public override string QDImportCheck(string path, String strJD="")
        {
            // The check runs on the file that GetEconTBFile returns, not on the path as given.
            path = ComFunction.GetEconTBFile(path);
            XmlReader reader = XmlReader.Create(path);
            string LargeVersion = "";
            string Edition = "";

            while (reader.Read())
            {
                // GetAttribute returns null for a missing attribute instead of throwing, and null
                // fails the equality tests below.
                try
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == StringLookup.StringTable.GetString(16158))
                    {
                        LargeVersion = reader.GetAttribute(StringLookup.StringTable.GetString(11786));
                        Edition = reader.GetAttribute(StringLookup.StringTable.GetString(11798));
                        // Only the first matching element counts.
                        break;
                    }
                }
                catch
                { }
            }
            reader.Close();

            // If the element never appears, LargeVersion stays empty and this branch reports a
            // mismatch.
            if (LargeVersion != StringLookup.StringTable.GetString(11412))
            {
                string strQD = StringLookup.StringTable.GetString(8412);
                if (LargeVersion == StringLookup.StringTable.GetString(8122))
                {
                    strQD = StringLookup.StringTable.GetString(8424);
                }

                return StringLookup.StringTable.GetString(8438) + strQD + StringLookup.StringTable.GetString(8450);
            }
            if (context.QDVersion != Edition)
            {
                // The message quotes the expected context.QDVersion first and the file's Edition
                // after it.
                return StringLookup.StringTable.GetString(16460) + context.QDVersion + StringLookup.StringTable.GetString(16508) + Edition;
            }
            return "";
        }
    }
}
