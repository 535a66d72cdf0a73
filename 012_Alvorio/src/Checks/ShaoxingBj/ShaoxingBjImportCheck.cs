/*
 * Validates a sign-in XML file with rules that depend on the project's area name. A DOM load
 * requires a QDT/QD node. An XmlReader then collects the Bidder element's version and QDType and
 * the first Signature's value. For every project QDType must be "bidder". Only when AreaName
 * equals the literal in the conditions must the version also be "Party" and match the context's
 * QDVersion, and the signature contain "EndIDString".
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao;
using QingBiaoCore;

namespace Checks.ShaoxingBj
{
	[AreaIdent("183", "", "DQShaoXingBJ", "1", "", "")]
	internal class ShaoxingBjImportCheck : ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string str);
		public override string QDImportCheck(string qdFilePath, string keyValue = "")
		{
			string version = "";
			string strValue = "";
			string signatureValue = "";
			string qdType = "";
			qdFilePath = ComFunction.GetEconTBFile(qdFilePath);
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(qdFilePath);
			XmlReader xmlReader = XmlReader.Create(qdFilePath);
			while (xmlReader.Read())
			{
				if (xmlDocument.SelectNodes("QDT/QD").Count == 0)
				{
					// This is outside the try, so a missing QDT/QD node throws to the caller
					// rather than returning a message.
					throw new Exception("签到文件名不正确或भसऑशौषষভাড়ঊর়ওষড়ाभऱभषথর়ড়डऺাগ় ");
				}
				try
				{
					if (xmlReader.NodeType == XmlNodeType.Element)
					{
						if (xmlReader.Name == "Bidder")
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
						if (xmlReader.Name == "Signature")
						{
							signatureValue = xmlReader.GetAttribute("SignatureValue");
							// Stopping at the first Signature means a later Bidder element is not
							// read.
							break;
						}
					}
				}
				catch (Exception)
				{
					version = "";
					signatureValue = "";
				}
			}
			xmlReader.Close();
			// For other areas this check and the version and signature checks are skipped, leaving
			// only the QDType test.
			if (AlvoRioQD.GetProjectInfor().AreaName == "绍兴市" && version != "Party")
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
			if (AlvoRioQD.GetProjectInfor().AreaName == "绍兴市")
			{
				if (base.context.QDVersion != version)
				{
					return "您导入的签到文件版本为：" + base.context.QDVersion + "，开标地点只支持导入签到文件版本为：" + version;
				}
				if (!signatureValue.Contains("EndIDString"))
				{
					return "签到文件名不正确或भसऑशौषষভাড়ঊর়ওষড়ाभऱभषথর়ড়डऺাগ় ";
				}
			}
			return strValue;
		}
	}
}
