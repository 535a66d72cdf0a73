/*
 * Validates a sign-in XML file by streaming it for the Bidder element's version and QDType, after
 * a DOM load confirms a QDT/QD node. The version must be the literal "Party" and QDType must be
 * "bidder"; an empty string means both held.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao;
using QingBiaoCore;

namespace Checks.ShangyuNew
{
	[AreaIdent("183", "", "DQShangYuNew", "1", "", "")]
	internal class ShangyuNewImportCheck : ImportCheckBase
	{
		public override string QDImportCheck(string qdFilePath, string keyValue = "")
		{
			string version = "";
			string strValue = "";
			string qdType = "";
			qdFilePath = ComFunction.GetEconTBFile(qdFilePath);
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(qdFilePath);
			XmlReader xmlReader = XmlReader.Create(qdFilePath);
			// There is no Signature check here, so the whole file is read and the last Bidder
			// element's attributes win.
			while (xmlReader.Read())
			{
				if (xmlDocument.SelectNodes("QDT/QD").Count == 0)
				{
					throw new Exception("签到文件名不正确或भसऑशौषষভাড়ঊর়ওষড়ाभऱभषথর়ড়डऺাগ় ");
				}
				try
				{
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Bidder")
					{
						try
						{
							version = xmlReader.GetAttribute("Version") ?? xmlReader.GetAttribute("QDVersion");
						}
						catch
						{
							version = xmlReader.GetAttribute("QDVersion");
						}
						qdType = xmlReader.GetAttribute("QDType");
					}
				}
				catch (Exception)
				{
					version = "";
				}
			}
			xmlReader.Close();
			// This test runs before the type test, so a wrong version returns its fixed message
			// whatever QDType says.
			if (version != "Party")
			{
				return "您导入的签到文件为投标人文件";
			}
			if (qdType != "bidder")
			{
				string str = "招标代理机构";
				if (qdType == "Query")
				{
					str = "投标人";
				}
				return " 您导入的" + str + "签到文件，请选择正确的文件格式导入";
			}
			return strValue;
		}
	}
}
