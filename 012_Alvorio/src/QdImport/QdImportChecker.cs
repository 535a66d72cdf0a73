/*
 * Checks that an imported list XML carries a fingerprint that matches its own root attributes.
 * QDImportCheck loads the file and reads the root's qdtype and number attributes. It builds a
 * string from ToHexUnicode(qdtype), "@" and number, then takes its MD5 via HashPassword and
 * uppercases it. The result is compared with the Review node's d9xtFingerPrint attribute. A
 * mismatch returns a message, a match returns an empty string, and any exception is replaced by a
 * different message.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;
using System.Xml;
using System.Xml.Serialization;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace QdImport
{
    [AreaIdent("291", "", "DQWenZhou", "2", "", "")]
    internal class QdImportChecker : ImportCheckBase
    {
        public override string QDImportCheck(string qdpath, string XMType = "")
        {
            string result = "";
            // The path is resolved through ComFunction before loading, so the file read may differ
            // from the one passed in.
            qdpath = ComFunction.GetEconTBFile(qdpath);
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(qdpath);
                XmlNode xmlNode = xmlDocument.SelectSingleNode("QingDan");
                string qdtype = xmlNode.Attributes["qdtype"].Value;
                string qdnumber = xmlNode.Attributes["number"].Value;
                // For example, qdtype "A" gives UTF-16LE bytes 41 00, which becomes "0041"; with
                // number "7" the input to the hash is "0041@7".
                string passWord = ToHexUnicode(qdtype) + "@" + qdnumber;
                // Uppercased because the comparison below is an ordinal, case-sensitive string
                // inequality.
                passWord = HashPassword(passWord).ToUpper();
                if (xmlDocument.SelectSingleNode("QingDan/Review").Attributes["d9xtFingerPrint"].Value != passWord)
                {
                    result = "清单唯一码与清单信息一致性检查失败，导入不符合规范的清单（根据中央精神，所有导入清单必须由系统生成并且不允许修改），请使用正确清单重新导入。";
                }
            }
            catch (Exception)
            {
                // A missing QingDan or Review node, or a missing attribute, fails here with a null
                // dereference, so this message is thrown instead of the mismatch message.
                throw new Exception("清单保密性检查失败，请检查导入清单是否为系统中标时生成的清单");
            }
            return result;
        }

        protected string ToHexUnicode(string MD5Str)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(MD5Str);

            StringBuilder stringBuilder = new StringBuilder();
            // Steps two bytes at a time because each UTF-16 code unit is two bytes; writing byte
            // i+1 before byte i gives big-endian four-digit hex per code unit.
            for (int i = 0; i < bytes.Length; i += 2)
            {
                stringBuilder.AppendFormat("{0}{1}", bytes[i + 1].ToString("X").PadLeft(2, '0'), bytes[i].ToString("X").PadLeft(2, '0'));
            }

            return stringBuilder.ToString();
        }

        public static string HashPassword(string str)
        {
            try
            {
                return FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
