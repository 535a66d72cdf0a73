/*
 * Validates a bid file through three gates, each returning a lookup message on failure. First, an
 * encoded attribute decoded through StringSet must contain one of three keys. Second, a version
 * attribute must match context.ZBQDVersion unless the project's area name equals a lookup value.
 * Third, a package version attribute must equal the one FetchVer reads from the file at
 * context.ZBDecryptQDPath. An empty return means every gate passed.
 */
using Alvorio.ZTB.QingBiao;
using QingBiaoCore;
using StringLookup;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace VersionAndPathCheck
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("309", "", "", "1", "", "")]
	internal class VersionAndPathChecker : ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string str);

		public override string QDImportCheck(string o, string s = "")
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(o);
			// This read has no null guard, so a missing node or attribute throws to the caller
			// rather than returning the message.
			string Context = doc.SelectSingleNode(StringTable.k9XH1AqvL6(12550)).Attributes[StringTable.k9XH1AqvL6(6810)].Value.ToString();
			// An empty encoded attribute fails with the same message as undecodable text.
			if (!string.IsNullOrEmpty(Context))
			{
				Context = Marshal.PtrToStringAnsi(global::VersionAndPathCheck.VersionAndPathChecker.StringSet(Context));
				if (!Context.Contains(StringTable.k9XH1AqvL6(12602)) && !Context.Contains(StringTable.k9XH1AqvL6(12640)) && !Context.Contains(StringTable.k9XH1AqvL6(12686)))
				{
					return StringTable.k9XH1AqvL6(12734);
				}
			}
			else
			{
				return StringTable.k9XH1AqvL6(12734);
			}
			XmlNode xmlNode = doc.SelectSingleNode(StringTable.k9XH1AqvL6(11276));
			XmlNode xNodePackage = doc.SelectSingleNode(StringTable.k9XH1AqvL6(12816));
			string version = "";
			string xNodePackageVersion = "";
			// A missing node or attribute here leaves the version empty instead of throwing.
			try
			{
				version = xmlNode.Attributes[StringTable.k9XH1AqvL6(8188)].Value.ToString();
			}
			catch
			{
			}
			try
			{
				xNodePackageVersion = xNodePackage.Attributes[StringTable.k9XH1AqvL6(12870)].Value.ToString();
			}
			catch
			{
			}
			string qdVersion = AlvoRioQD.context.ZBQDVersion;
			string xnodeVersion = FetchVer();
			// The version comparison is skipped entirely when the project's area name equals the
			// lookup value.
			if (AlvoRioQD.GetProjectInfor().AreaName != StringTable.k9XH1AqvL6(12882) && qdVersion != version)
			{
				return StringTable.k9XH1AqvL6(7388);
			}
			// If both sides are empty, the versions count as a match, so a package version absent
			// from both files passes.
			if (xnodeVersion != xNodePackageVersion)
			{
				return StringTable.k9XH1AqvL6(12904) + xnodeVersion + StringTable.k9XH1AqvL6(12928) + xNodePackageVersion + StringTable.k9XH1AqvL6(12954);
			}
			return "";
		}

		/// <summary>
		/// Loads the decrypted file, prefers one XPath node and falls back to the package node. It
		/// returns that node's version attribute, or an empty string when the attribute is absent.
		/// </summary>
		private string FetchVer()
		{
			string filePath = AlvoRioQD.context.ZBDecryptQDPath;
			string strVer = "";
			XmlDocument xtmp = new XmlDocument();
			xtmp.XmlResolver = null;
			xtmp.Load(filePath);
			XmlNode newNode = xtmp.SelectSingleNode(StringTable.k9XH1AqvL6(13042));
			if (newNode == null)
			{
				newNode = xtmp.SelectSingleNode(StringTable.k9XH1AqvL6(12816));
			}
			xtmp.RemoveAll();
			xtmp.AppendChild(newNode);
			try
			{
				strVer = newNode.Attributes[StringTable.k9XH1AqvL6(12870)].Value;
			}
			catch
			{
			}
			return strVer;
		}
	}
}
