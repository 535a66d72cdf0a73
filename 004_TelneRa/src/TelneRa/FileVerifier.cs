using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;

namespace TelneRa
{
	/// <summary>
	/// Checks the installed files against UpConfig.CheckXml (&lt;Files&gt;&lt;File Name="..." MD5="..."/&gt;,
	/// names relative to the program folder, MD5 in Base64 like the package check).
	/// </summary>
	public static class FileVerifier
	{
		public static bool VerifyFiles()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(UpConfig.Instance.CheckXml);
			UpConfig.Instance.CheckFilelst = new Dictionary<string, string>();
			foreach (XmlNode node in doc.SelectNodes("Files/File"))
			{
				UpConfig.Instance.CheckFilelst[node.Attributes["Name"].Value] = node.Attributes["MD5"].Value;
			}
			foreach (KeyValuePair<string, string> kvp in UpConfig.Instance.CheckFilelst)
			{
				string path = Path.Combine(Application.StartupPath, kvp.Key);
				if (!File.Exists(path))
				{
					return false;
				}
				using (FileStream fs = File.OpenRead(path))
				{
					if (Convert.ToBase64String(MD5.Create().ComputeHash(fs)) != kvp.Value)
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
