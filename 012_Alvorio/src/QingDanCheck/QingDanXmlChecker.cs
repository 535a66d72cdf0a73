/*
 * Checks an XML file for a fixed set of areas and sends it to schema validation or PDF conversion.
 * QDImportCheck first requires the current project's area name to be on its list. It then reads
 * the file's elements to collect a result message, an attribute value and a flag. When the flag
 * holds, it passes the value through the native StringSet export and looks for codes taken from an
 * embedded XML resource for that area. ConvertXML2PDF and CheckQDXML each pick a schema location:
 * a hand-set path in the shared context comes first, otherwise the schema name selects a folder
 * under the startup path. Names that match no branch fall back to a reflected web-service call or
 * to a local FileXSDCheck.
 */
using AlvorioXSDCheck;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.Properties;
using QingBiaoCore;
using StringLookup;

namespace QingDanCheck
{
	[AreaIdent("528", "", "", "1", "", "")]
	internal class QingDanXmlChecker : ImportCheckBase
	{
		/// <summary>
		/// With no CharSet given, overValue is marshalled as an ANSI string, and QDImportCheck
		/// reads the returned pointer back with Marshal.PtrToStringAnsi.
		/// </summary>
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string overValue);

		/// <summary>
		/// Returns "" when the project's area is not listed or the file passes. Otherwise it
		/// returns the first message found in the file, the authorization failure text, or a fixed
		/// message when anything inside the try block throws.
		/// </summary>
		public override string QDImportCheck(string filePath, string uniqueSoftKey = "")
		{
			string str;
			// The area name must exactly equal one of ten table strings (String.Equals compares
			// ordinally and is case-sensitive). Any other area returns "" at once, so the file is
			// never opened.
			if (!(AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(9254)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(13630)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(13374)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(20516)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(20538)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(20564)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(13722)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(20584)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(14200)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.k9XH1AqvL6(15694))))
			{
				return "";
			}
			else
			{
				// str is the area name with a table suffix appended. It is used only inside the
				// XPath at 83, to select this area's node in the authorization resource.
				str = string.Concat(AlvoRioQD.GetProjectInfor().AreaName, StringTable.k9XH1AqvL6(20618));
			}
			string str1 = "";
			string empty = "";
			bool flag = false;
			// filePath is replaced by the path GetEconTBFile returns for context.QDType (converted
			// to int and cast to EconType). Everything below reads that returned file, not the
			// argument.
			filePath = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(base.context.QDType), filePath, Alvorio.ZTB.QingBiao.Common.TBContext.Econ.TB);
			try
			{
				// A forward-only reader streams the whole file once. Only element nodes are
				// examined; text, attributes as nodes, and end tags are skipped.
				XmlReader xmlReaders = XmlReader.Create(filePath);
				while (xmlReaders.Read())
				{
					if (xmlReaders.NodeType != XmlNodeType.Element)
					{
						continue;
					}
					string name = xmlReaders.Name;
					// Meeting this element anywhere sets str1 to a fixed message. Because str1 is
					// checked at 69 before the authorization step, its presence ends the check
					// with that message.
					if (name == StringTable.k9XH1AqvL6(6736))
					{
						str1 = StringTable.k9XH1AqvL6(6774);
					}
					else
					{
						if (name == StringTable.k9XH1AqvL6(16228))
						{
							// Elements without the attribute are skipped. When the element occurs
							// several times, the last one that carries the attribute decides
							// empty.
							if (xmlReaders[StringTable.k9XH1AqvL6(6810)] == null)
							{
								continue;
							}
							empty = xmlReaders[StringTable.k9XH1AqvL6(6810)].ToString();
						}
						else if (name == StringTable.k9XH1AqvL6(16244))
						{
							// The flag turns on if this element appears anywhere in the file,
							// before or after the others, since it is only read after the loop
							// ends.
							flag = true;
						}
					}
				}
				// Close runs only when the loop finishes; an exception while reading jumps
				// straight to the catch at 110.
				xmlReaders.Close();
				if (!string.IsNullOrEmpty(str1))
				{
					return str1;
				}
				// When context.SoftDQInfo equals this table string, the authorization step is
				// skipped even if the flag element was present.
				if (base.context.SoftDQInfo.Equals(StringTable.k9XH1AqvL6(17194)))
				{
					flag = false;
				}
				if (flag)
				{
					// If StringSet returns IntPtr.Zero, PtrToStringAnsi gives null. Then
					// authCode.Contains at 96 throws, and the catch returns its fixed message.
					string authCode = Marshal.PtrToStringAnsi(QingDanXmlChecker.StringSet(empty));
					bool flag2 = false;
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.LoadXml(Resources.开放接口授权码);
					// The XPath is a table prefix, the area string from 32 and a table suffix. The
					// children of the selected node each supply one code through the attribute
					// read at 87.
					XmlNode xmlNodes = xmlDocument.SelectSingleNode(string.Concat(StringTable.k9XH1AqvL6(13764), str, StringTable.k9XH1AqvL6(13826)));
					string str2 = "";
					foreach (XmlNode childNode in xmlNodes.ChildNodes)
					{
						// Each child's attribute value is appended and followed by the joining
						// string, so the result always ends with that string when there is at
						// least one child.
						str2 = string.Concat(str2, childNode.Attributes[StringTable.k9XH1AqvL6(13940)].Value, StringTable.k9XH1AqvL6(6354));
					}
					if (str2.EndsWith(StringTable.k9XH1AqvL6(6354)))
					{
						// Only ',' characters are trimmed, even though the check above uses the
						// table string. With children A and B and a comma as the joining string,
						// "A,B," becomes "A,B".
						str2 = str2.TrimEnd(new char[] { ',' });
					}
					// Splitting on ',' gives the list of acceptable codes. With no children, str2
					// stays "" and Split returns one empty entry.
					string[] strArrays = str2.Split(new char[] { ',' });
					// A match is a substring test, not equality, and one match anywhere is enough.
					// Because every string contains "", an empty entry from a childless node also
					// counts as a match.
					for (int i = 0; i < strArrays.Length; i++)
					{
						if (authCode.Contains(strArrays[i]))
						{
							flag2 = true;
						}
					}
					if (!flag2)
					{
						// On failure the table message becomes the return value, and the computed
						// authCode is written to the error log with a table prefix.
						str1 = StringTable.k9XH1AqvL6(13952);
						Golobal.Log.Error(string.Concat(StringTable.k9XH1AqvL6(7160), authCode));
					}
				}
			}
			catch
			{
				// Any exception in the block, such as a missing file, malformed XML, an XPath that
				// selects nothing, or a missing attribute, is swallowed. A fixed table message is
				// returned in its place.
				return StringTable.k9XH1AqvL6(6162);
			}
			// Reaching here with str1 still "" means the file passed, or the authorization step
			// did not run.
			return str1;
		}

		/// <summary>
		/// oWebService and type are used only in the final else branch. Every other branch goes
		/// through ZtbQingBiaoProxy.ConvertQDPDF and reports failure by throwing.
		/// </summary>
		public override void ConvertXML2PDF(object oWebService, Type type, string xmlFilePath, string pdfOutPath, string totalCheckName, string newTBAreaFloder, string customNode, string areaXSDName, string xsdProName, string[] ExportExcelFileArray = null)
		{
			// A non-empty QDHandAreaPath overrides xsdProName completely: that path is passed as
			// the schema location, and no name comparison happens.
			if (!string.IsNullOrEmpty(base.context.QDHandAreaPath))
			{
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).ConvertQDPDF(base.context.QDHandAreaPath, xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, base.context.XSDCheckArea, StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					// The error is logged first and then rethrown as a plain Exception carrying
					// the same text, so callers only see the message.
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return;
			}
			// Names are compared with == (ordinal). The named branches differ only in the folder
			// segment placed after context.Area, and the 9254 branch also differs in the
			// check-area argument.
			if (xsdProName == StringTable.k9XH1AqvL6(17228))
			{
				// The path is the startup path, a table separator, context.Area, a branch-specific
				// segment, context.XSDCheckArea, then XMType and BiaoDuanType from
				// AlvoRioQD.infor, each after the same table separator.
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(17250), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).ConvertQDPDF(xsdPath, xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, base.context.XSDCheckArea, StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else if (xsdProName == StringTable.k9XH1AqvL6(9254))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(15658), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				// Unlike the other branches, this call passes a fixed table string instead of
				// context.XSDCheckArea as the check-area argument.
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).ConvertQDPDF(xsdPath, xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, StringTable.k9XH1AqvL6(15874), StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else if (xsdProName == StringTable.k9XH1AqvL6(13374))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(13390), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).ConvertQDPDF(xsdPath, xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, base.context.XSDCheckArea, StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else if (xsdProName == StringTable.k9XH1AqvL6(14200))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(15890), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).ConvertQDPDF(xsdPath, xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, base.context.XSDCheckArea, StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else if (xsdProName == StringTable.k9XH1AqvL6(9016))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(20630), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).ConvertQDPDF(xsdPath, xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, base.context.XSDCheckArea, StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else if (xsdProName == StringTable.k9XH1AqvL6(15694))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(15724), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).ConvertQDPDF(xsdPath, xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, base.context.XSDCheckArea, StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else if (xsdProName == StringTable.k9XH1AqvL6(20538))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(20668), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).ConvertQDPDF(xsdPath, xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, base.context.XSDCheckArea, StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else if (xsdProName == StringTable.k9XH1AqvL6(20584))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(20708), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).ConvertQDPDF(xsdPath, xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, base.context.XSDCheckArea, StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else
			{
				// For an unmatched name, the method is first looked up as an overload taking
				// exactly eight strings. If found, it also receives customNode, areaXSDName and
				// xsdProName.
				MethodInfo method = type.GetMethod(StringTable.k9XH1AqvL6(8128), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
				if (method != null)
				{
					// Reflection wraps any exception thrown by the called method in a
					// TargetInvocationException. Returning here keeps the five-argument call below
					// from also running.
					method.Invoke(oWebService, new object[] { StringTable.k9XH1AqvL6(8156), xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder, customNode, areaXSDName, xsdProName });
					return;
				}
				// Without the eight-string overload, the lookup is by name alone and the call
				// passes five arguments. Type.GetMethod(name) throws AmbiguousMatchException when
				// several overloads share that name.
				method = type.GetMethod(StringTable.k9XH1AqvL6(8128));
				method.Invoke(oWebService, new object[] { StringTable.k9XH1AqvL6(8156), xmlFilePath, pdfOutPath, totalCheckName, newTBAreaFloder });
			}
		}

		/// <summary>
		/// Returns the proxy's Message, or a joined list of local schema errors. The hand-set path
		/// takes priority, then the seven named branches, and any name other than the 20584 table
		/// string goes to the local FileXSDCheck.
		/// </summary>
		public override string CheckQDXML(string xSDName, string fullPath, string Ent_Info, string Proj_Info, string Ent_nm, string xsdProName)
		{
			if (!string.IsNullOrEmpty(base.context.QDHandAreaPath))
			{
				// CustomNode is stored in the shared context before the proxy call, so it stays
				// set after this method returns. When it is empty, a table default is passed in
				// its place.
				base.context.CustomNode = base.GetNodeByQDHashTable(StringTable.k9XH1AqvL6(6250));
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).CheckQDXSD(base.context.QDHandAreaPath, fullPath, (string.IsNullOrEmpty(base.context.CustomNode) ? StringTable.k9XH1AqvL6(6292) : base.context.CustomNode));
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				// Message is returned as is, possibly empty. A non-empty ErrorInfo never reaches
				// here because it is thrown above.
				return qingBiaoInfo.Message;
			}
			else if (xSDName == StringTable.k9XH1AqvL6(17228))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(17250), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				base.context.CustomNode = base.GetNodeByQDHashTable(StringTable.k9XH1AqvL6(6250));
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).CheckQDXSD(xsdPath, fullPath, (string.IsNullOrEmpty(base.context.CustomNode) ? StringTable.k9XH1AqvL6(6292) : base.context.CustomNode));
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return qingBiaoInfo.Message;
			}
			else if (xSDName == StringTable.k9XH1AqvL6(9254))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(15658), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				base.context.CustomNode = base.GetNodeByQDHashTable(StringTable.k9XH1AqvL6(6250));
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).CheckQDXSD(xsdPath, fullPath, (string.IsNullOrEmpty(base.context.CustomNode) ? StringTable.k9XH1AqvL6(6292) : base.context.CustomNode));
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return qingBiaoInfo.Message;
			}
			else if (xSDName == StringTable.k9XH1AqvL6(13374))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(13390), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				base.context.CustomNode = base.GetNodeByQDHashTable(StringTable.k9XH1AqvL6(6250));
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).CheckQDXSD(xsdPath, fullPath, (string.IsNullOrEmpty(base.context.CustomNode) ? StringTable.k9XH1AqvL6(6292) : base.context.CustomNode));
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return qingBiaoInfo.Message;
			}
			else if (xSDName == StringTable.k9XH1AqvL6(14200))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(15890), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				base.context.CustomNode = base.GetNodeByQDHashTable(StringTable.k9XH1AqvL6(6250));
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).CheckQDXSD(xsdPath, fullPath, (string.IsNullOrEmpty(base.context.CustomNode) ? StringTable.k9XH1AqvL6(6292) : base.context.CustomNode));
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return qingBiaoInfo.Message;
			}
			else if (xSDName == StringTable.k9XH1AqvL6(9016))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(20630), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				base.context.CustomNode = base.GetNodeByQDHashTable(StringTable.k9XH1AqvL6(6250));
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).CheckQDXSD(xsdPath, fullPath, (string.IsNullOrEmpty(base.context.CustomNode) ? StringTable.k9XH1AqvL6(6292) : base.context.CustomNode));
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return qingBiaoInfo.Message;
			}
			else if (xSDName == StringTable.k9XH1AqvL6(15694))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(15724), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				base.context.CustomNode = base.GetNodeByQDHashTable(StringTable.k9XH1AqvL6(6250));
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).CheckQDXSD(xsdPath, fullPath, (string.IsNullOrEmpty(base.context.CustomNode) ? StringTable.k9XH1AqvL6(6292) : base.context.CustomNode));
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return qingBiaoInfo.Message;
			}
			else if (xSDName == StringTable.k9XH1AqvL6(20538))
			{
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(20668), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				base.context.CustomNode = base.GetNodeByQDHashTable(StringTable.k9XH1AqvL6(6250));
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).CheckQDXSD(xsdPath, fullPath, (string.IsNullOrEmpty(base.context.CustomNode) ? StringTable.k9XH1AqvL6(6292) : base.context.CustomNode));
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return qingBiaoInfo.Message;
			}
			else if (xSDName != StringTable.k9XH1AqvL6(20584))
			{
				string header;
				// CheckXSDFile fills header, which is used only to head the joined
				// messages.
				List<string> errors = (new FileXSDCheck()).CheckXSDFile(fullPath, Ent_Info, Proj_Info, Ent_nm, StringTable.k9XH1AqvL6(11644), xsdProName, "", "", "", out header);
				// When FindQDMethod returns a method for this schema name, each message is passed
				// through it as a static call, with a fixed first argument.
				MethodInfo method = FindQDMethod(xSDName);
				string message = "";
				foreach (string error in errors)
				{
					string line = error;
					if (method != null)
					{
						// Invoke with a null target calls a static method. A null result makes
						// ToString throw, and nothing here catches it, so the exception reaches
						// the caller.
						line = method.Invoke(null, new object[] { StringTable.k9XH1AqvL6(8156), line }).ToString();
					}
					message = string.Concat(message, line, StringTable.k9XH1AqvL6(11652));
				}
				// An empty list yields "", with no header. A non-empty result is header, a
				// separator, then each message followed by its own separator.
				if (message != "")
				{
					message = string.Concat(header, StringTable.k9XH1AqvL6(11660), message);
				}
				return message;
			}
			else
			{
				// This is the same proxy flow as the named branches above, using this name's own
				// folder segment.
				string xsdPath = string.Concat(Application.StartupPath, StringTable.k9XH1AqvL6(6312), base.context.Area, StringTable.k9XH1AqvL6(20708), base.context.XSDCheckArea, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.XMType, StringTable.k9XH1AqvL6(11638), AlvoRioQD.infor.BiaoDuanType);
				base.context.CustomNode = base.GetNodeByQDHashTable(StringTable.k9XH1AqvL6(6250));
				QingBiaoInfo qingBiaoInfo = (new ZtbQingBiaoProxy()).CheckQDXSD(xsdPath, fullPath, (string.IsNullOrEmpty(base.context.CustomNode) ? StringTable.k9XH1AqvL6(6292) : base.context.CustomNode));
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return qingBiaoInfo.Message;
			}
		}
	}
}
