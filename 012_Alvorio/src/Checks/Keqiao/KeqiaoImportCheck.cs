/*
 * Checks only that a sign-in XML file has a QDT/QD node whose QDType is "bidder", returning an
 * empty string when it does and a message otherwise.
 */
using System.Security.Cryptography;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao;
using QingBiaoCore;

namespace Checks.Keqiao
{
	[AreaIdent("183", "", "DQSXKeQiao", "1", "", "")]
	internal class KeqiaoImportCheck : ImportCheckBase
	{
		public override string QDImportCheck(string qdFilePath, string keyValue = "")
		{
			string result = string.Empty;
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(qdFilePath);
			string qdType = "";
			if (xmlDocument.SelectNodes("QDT/QD").Count == 0)
			{
				return "签到文件名不正确或भसऑशौषষভাড়ঊর়ওষড়ाभऱभषথর়ড়डऺাগ় ";
			}
			try
			{
				XmlNode xmlNode = xmlDocument.SelectSingleNode("QDT/QD");
				xmlDocument.SelectSingleNode("QDT");
				if (xmlNode != null)
				{
					// A missing QDType attribute throws on .Value; the empty catch leaves qdType
					// empty, so the file gets the wrong-type message.
					qdType = xmlNode.Attributes["QDType"].Value;
				}
			}
			catch
			{
			}
			if (qdType != "bidder")
			{
				string str = "招标代理机构";
				if (qdType == "Query")
				{
					str = "投标人";
				}
				result = " 您导入的" + str + "签到文件，请选择正确的文件格式导入";
			}
			return result;
		}
	}
}
