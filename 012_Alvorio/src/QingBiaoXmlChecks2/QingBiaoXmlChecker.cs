/*
 * Validates bill XML files for one area, converts them to PDF, and screens them against a list of
 * values held in an embedded resource. QDImportCheck streams the file looking for three element
 * names. It returns a fixed message when the first is present. Otherwise, when the third was seen,
 * it passes a code attribute through the native StringSet export and matches the result against
 * values read from the resource. ConvertXML2PDF and CheckQDXML both dispatch on a method string:
 * four shared values (CheckQDXML has a fifth) build a path under the startup folder and hand it to
 * ZtbQingBiaoProxy, while the others go to the base class or a generic XSD checker. Proxy errors
 * are logged and rethrown as Exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Alvorio.ZTB.QingBiao.Properties;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Data;
using System.Web;
using System.Reflection;
using QingBiaoCore;
using StringLookup;

namespace QingBiaoXmlChecks2
{
    [AreaIdent("163", "", "", "1", "", "")]
    class QingBiaoXmlChecker : ImportCheckBase
    {
        /// <summary>
        /// Returns a pointer to an ANSI string. The only caller reads it with
        /// Marshal.PtrToStringAnsi and never frees it here.
        /// </summary>
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string value);

        /// <summary>
        /// Returns an empty string when the file passes and a message string otherwise. Any
        /// exception thrown inside the try block, including from the XML reader or the resource
        /// lookups, ends in the message from string 6162.
        /// </summary>
        public override string QDImportCheck(string str, string option = "")
		{
			string text = "";
			string sermsnCode = "";
			bool flag = false;
			// The input path is first mapped through GetEconTBFile using QDType cast to EconType,
			// so the reader opens the mapped file rather than the path that was passed in.
			str = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(this.context.QDType), str, TBContext.Econ.TB);
			string result;
			try
			{
				XmlReader xmlReader = XmlReader.Create(str);
				// Only element nodes are inspected; text, attributes and end tags are skipped by
				// the reader loop.
				while (xmlReader.Read())
				{
					XmlNodeType nodeType = xmlReader.NodeType;
					if (nodeType == XmlNodeType.Element)
					{
						string name = xmlReader.Name;
						// Three-way match on the element name: 6736 sets a fixed result message,
						// 16228 captures attribute 6810, and 16244 turns on the later check. If
						// 16228 occurs several times, the last occurrence that carries the
						// attribute wins.
						if (!(name == StringTable.GetString(6736)))
						{
							if (!(name == StringTable.GetString(16228)))
							{
								bool flag2 = name == StringTable.GetString(16244);
								if (flag2)
								{
									flag = true;
								}
							}
							else
							{
								bool flag3 = xmlReader[StringTable.GetString(6810)] != null;
								if (flag3)
								{
									sermsnCode = xmlReader[StringTable.GetString(6810)].ToString();
								}
							}
						}
						else
						{
							text = StringTable.GetString(6774);
						}
					}
				}
				xmlReader.Close();
				// A non-empty text means element 6736 was found, so the result is returned at once
				// and the value check below never runs.
				bool flag4 = !string.IsNullOrEmpty(text);
				if (flag4)
				{
					result = text;
				}
				else
				{
					// When SoftDQInfo equals string 17194 the check is switched off even if
					// element 16244 was seen. A null SoftDQInfo makes this Equals call throw, and
					// the catch then returns the 6162 message.
					bool flag5 = this.context.SoftDQInfo.Equals(StringTable.GetString(17194));
					if (flag5)
					{
						flag = false;
					}
					bool flag6 = flag;
					if (flag6)
					{
						// sermsnCode is still "" here if no 16228 element carried the attribute,
						// and that empty string is what the native call receives.
						string str2 = Marshal.PtrToStringAnsi(QingBiaoXmlChecker.StringSet(sermsnCode));
						bool flag7 = false;
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.LoadXml(Resources.开放接口授权码);
						// The XPath is the area name placed between two fixed fragments. If no
						// node matches, the method returns "" and the file passes.
						XmlNode xmlNode = xmlDocument.SelectSingleNode(StringTable.GetString(13764) + AlvoRioQD.GetProjectInfor().AreaName + StringTable.GetString(13826));
						bool flag8 = xmlNode == null;
						if (flag8)
						{
							result = "";
							return result;
						}
						// For area 13630 the node is looked up again with suffix 17212 in place of
						// 13826, replacing the first match.
						bool flag9 = AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.GetString(13630));
						if (flag9)
						{
							xmlNode = xmlDocument.SelectSingleNode(StringTable.GetString(13764) + AlvoRioQD.GetProjectInfor().AreaName + StringTable.GetString(17212));
						}
						string text2 = "";
						// Each child contributes its 13940 attribute followed by the 6354
						// separator. A child without that attribute throws, which lands in the
						// catch.
						foreach (object obj in xmlNode.ChildNodes)
						{
							XmlNode xmlNode2 = (XmlNode)obj;
							text2 = text2 + xmlNode2.Attributes[StringTable.GetString(13940)].Value + StringTable.GetString(6354);
						}
						// The trim and split below use a literal comma. For example, with a comma
						// separator, children valued A and B give "A,B,", which trims to "A,B" and
						// splits into A and B.
						bool flag10 = text2.EndsWith(StringTable.GetString(6354));
						if (flag10)
						{
							text2 = text2.TrimEnd(new char[]
							{
								','
							});
						}
						string[] array = text2.Split(new char[]
						{
							','
						});
						// A value counts as a match when it occurs anywhere inside str2, not only
						// as an exact match. With no children, text2 is "" and the split yields
						// one empty string, which Contains always matches, so the check passes.
						foreach (string value in array)
						{
							bool flag11 = str2.Contains(value);
							if (flag11)
							{
								flag7 = true;
							}
						}
						bool flag12 = !flag7;
						if (flag12)
						{
							// The failure message depends on whether the area is 13630. The log
							// records the decoded string returned by the native call.
							bool flag13 = AlvoRioQD.GetProjectInfor().AreaName.Equals(StringTable.GetString(13630));
							if (flag13)
							{
								text = StringTable.GetString(13952);
							}
							else
							{
								text = StringTable.GetString(7102);
							}
							Golobal.Log.Error(StringTable.GetString(7160) + str2);
						}
					}
					// text is still empty here when a value matched or the check was switched off,
					// so the caller sees a pass.
					result = text;
				}
			}
			catch
			{
				result = StringTable.GetString(6162);
			}
			return result;
		}
        /// <summary>
        /// Chooses how to render the PDF from QDMethod. Four branches go through ZtbQingBiaoProxy
        /// and throw on its ErrorInfo. The rest either invoke a reflected method on obj or defer to
        /// the base class.
        /// </summary>
        public override void ConvertXML2PDF(object obj, Type type, string TBInfoXml, string QDDataXml, string QDStandard, string QDKey, string ExpandNode, string FieldStep, string QDMethod, string[] DZQDXmlFild = null)
		{
			// For methods 9016 and 9040, looks up a public method named 8128 that takes nine
			// strings on the given type and invokes it on obj, with fixed strings 8156 and 9494 in
			// the first and last positions. If no such method exists, the base conversion runs
			// instead.
			if (QDMethod == StringTable.GetString(9016) || QDMethod == StringTable.GetString(9040))
			{
				MethodInfo method = type.GetMethod(StringTable.GetString(8128), new Type[]
				{
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string)
				});
				if (method != null)
				{
					method.Invoke(obj, new object[]
					{
						StringTable.GetString(8156),
						TBInfoXml,
						QDDataXml,
						QDStandard,
						QDKey,
						ExpandNode,
						FieldStep,
						QDMethod,
						StringTable.GetString(9494)
					});
				}
				else
				{
					base.ConvertXML2PDF(obj, type, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, QDMethod, null);
				}
			}
			else
			{
				// The four proxy branches differ only in the path fragment after context.Area
				// (13278, 13494, 15890, 15658). The path continues with XSDCheckArea and then
				// XMType and BiaoDuanType, each preceded by 11638. Every call passes the literal
				// 12000 as the last argument.
				if (QDMethod == StringTable.GetString(13258))
				{
					QingBiaoInfo qingBiaoInfo = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringTable.GetString(6312) + this.context.Area + StringTable.GetString(13278) + this.context.XSDCheckArea + StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, this.context.XSDCheckArea, StringTable.GetString(8156), StringTable.GetString(6162), StringTable.GetString(6162), 12000);
					// The returned QingBiaoInfo is used only for its ErrorInfo. A non-empty value
					// is logged and then thrown, so the caller gets no other result.
					if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
					{
						Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
						throw new Exception(qingBiaoInfo.ErrorInfo);
					}
				}
				else
				{
					if (QDMethod == StringTable.GetString(13420) || QDMethod == StringTable.GetString(13440))
					{
						QingBiaoInfo qingBiaoInfo2 = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringTable.GetString(6312) + this.context.Area + StringTable.GetString(13494) + this.context.XSDCheckArea + StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, this.context.XSDCheckArea, StringTable.GetString(8156), StringTable.GetString(6162), StringTable.GetString(6162), 12000);
						if (!string.IsNullOrEmpty(qingBiaoInfo2.ErrorInfo))
						{
							Golobal.Log.Error(qingBiaoInfo2.ErrorInfo);
							throw new Exception(qingBiaoInfo2.ErrorInfo);
						}
					}
					else
					{
						if (QDMethod == StringTable.GetString(14200))
						{
							QingBiaoInfo qingBiaoInfo3 = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringTable.GetString(6312) + this.context.Area + StringTable.GetString(15890) + this.context.XSDCheckArea + StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, this.context.XSDCheckArea, StringTable.GetString(8156), StringTable.GetString(6162), StringTable.GetString(6162), 12000);
							if (!string.IsNullOrEmpty(qingBiaoInfo3.ErrorInfo))
							{
								Golobal.Log.Error(qingBiaoInfo3.ErrorInfo);
								throw new Exception(qingBiaoInfo3.ErrorInfo);
							}
						}
						else
						{
							if (QDMethod == StringTable.GetString(9254))
							{
								QingBiaoInfo qingBiaoInfo4 = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringTable.GetString(6312) + this.context.Area + StringTable.GetString(15658) + this.context.XSDCheckArea + StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, this.context.XSDCheckArea, StringTable.GetString(8156), StringTable.GetString(6162), StringTable.GetString(6162), 12000);
								if (!string.IsNullOrEmpty(qingBiaoInfo4.ErrorInfo))
								{
									Golobal.Log.Error(qingBiaoInfo4.ErrorInfo);
									throw new Exception(qingBiaoInfo4.ErrorInfo);
								}
							}
							else
							{
								// Method 11558 is passed to the base conversion as 11538. Every
								// other unmatched value is forwarded unchanged.
								if (QDMethod == StringTable.GetString(11558))
								{
									base.ConvertXML2PDF(obj, type, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, StringTable.GetString(11538), null);
								}
								else
								{
									base.ConvertXML2PDF(obj, type, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, QDMethod, null);
								}
							}
						}
					}
				}
			}
		}
        /// <summary>
        /// Returns the message text from the XSD check. An exception means the proxy reported an
        /// error, and an empty string from the generic path means no errors were listed.
        /// </summary>
        public override string CheckQDXML(string vSelectQD, string strQDFile, string strTBFileName, string strHavaVersion, string BiaoDuanType, string version = "")
		{
			string result;
			// A non-empty QDHandAreaPath overrides the vSelectQD dispatch entirely and is used as
			// the schema location.
			if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
			{
				// CustomNode is written back to the shared context, so later code sees the value
				// from this call. When it is empty, the fixed root 6292 is passed instead.
				this.context.CustomNode = GetNodeByQDHashTable(StringTable.GetString(6250));
				ZtbQingBiaoProxy ztbQingBiaoProxy = new ZtbQingBiaoProxy();
				QingBiaoInfo qingBiaoInfo = string.IsNullOrEmpty(this.context.CustomNode) ? ztbQingBiaoProxy.CheckQDXSD(this.context.QDHandAreaPath, strQDFile, StringTable.GetString(6292)) : ztbQingBiaoProxy.CheckQDXSD(this.context.QDHandAreaPath, strQDFile, this.context.CustomNode);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				result = qingBiaoInfo.Message;
			}
			else
			{
				// Paths are built the same way as in ConvertXML2PDF. Value 17228, with fragment
				// 17250, is handled only here, not in the PDF conversion.
				if (vSelectQD == StringTable.GetString(13258))
				{
					string fileName = Application.StartupPath + StringTable.GetString(6312) + this.context.Area + StringTable.GetString(13278) + this.context.XSDCheckArea + StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
					this.context.CustomNode = GetNodeByQDHashTable(StringTable.GetString(6250));
					ZtbQingBiaoProxy ztbQingBiaoProxy2 = new ZtbQingBiaoProxy();
					QingBiaoInfo qingBiaoInfo2 = string.IsNullOrEmpty(this.context.CustomNode) ? ztbQingBiaoProxy2.CheckQDXSD(fileName, strQDFile, StringTable.GetString(6292)) : ztbQingBiaoProxy2.CheckQDXSD(fileName, strQDFile, this.context.CustomNode);
					if (!string.IsNullOrEmpty(qingBiaoInfo2.ErrorInfo))
					{
						Golobal.Log.Error(qingBiaoInfo2.ErrorInfo);
						throw new Exception(qingBiaoInfo2.ErrorInfo);
					}
					result = qingBiaoInfo2.Message;
				}
				else
				{
					if (vSelectQD == StringTable.GetString(13420) || vSelectQD == StringTable.GetString(13440))
					{
						string fileName2 = Application.StartupPath + StringTable.GetString(6312) + this.context.Area + StringTable.GetString(13494) + this.context.XSDCheckArea + StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
						this.context.CustomNode = GetNodeByQDHashTable(StringTable.GetString(6250));
						ZtbQingBiaoProxy ztbQingBiaoProxy3 = new ZtbQingBiaoProxy();
						QingBiaoInfo qingBiaoInfo3 = string.IsNullOrEmpty(this.context.CustomNode) ? ztbQingBiaoProxy3.CheckQDXSD(fileName2, strQDFile, StringTable.GetString(6292)) : ztbQingBiaoProxy3.CheckQDXSD(fileName2, strQDFile, this.context.CustomNode);
						if (!string.IsNullOrEmpty(qingBiaoInfo3.ErrorInfo))
						{
							Golobal.Log.Error(qingBiaoInfo3.ErrorInfo);
							throw new Exception(qingBiaoInfo3.ErrorInfo);
						}
						result = qingBiaoInfo3.Message;
					}
					else
					{
						if (vSelectQD == StringTable.GetString(14200))
						{
							string fileName3 = Application.StartupPath + StringTable.GetString(6312) + this.context.Area + StringTable.GetString(15890) + this.context.XSDCheckArea + StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
							this.context.CustomNode = GetNodeByQDHashTable(StringTable.GetString(6250));
							ZtbQingBiaoProxy ztbQingBiaoProxy4 = new ZtbQingBiaoProxy();
							QingBiaoInfo qingBiaoInfo4 = string.IsNullOrEmpty(this.context.CustomNode) ? ztbQingBiaoProxy4.CheckQDXSD(fileName3, strQDFile, StringTable.GetString(6292)) : ztbQingBiaoProxy4.CheckQDXSD(fileName3, strQDFile, this.context.CustomNode);
							if (!string.IsNullOrEmpty(qingBiaoInfo4.ErrorInfo))
							{
								Golobal.Log.Error(qingBiaoInfo4.ErrorInfo);
								throw new Exception(qingBiaoInfo4.ErrorInfo);
							}
							result = qingBiaoInfo4.Message;
						}
						else
						{
							if (vSelectQD == StringTable.GetString(9254))
							{
								string fileName4 = Application.StartupPath + StringTable.GetString(6312) + this.context.Area + StringTable.GetString(15658) + this.context.XSDCheckArea + StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
								this.context.CustomNode = GetNodeByQDHashTable(StringTable.GetString(6250));
								ZtbQingBiaoProxy ztbQingBiaoProxy5 = new ZtbQingBiaoProxy();
								QingBiaoInfo qingBiaoInfo5 = string.IsNullOrEmpty(this.context.CustomNode) ? ztbQingBiaoProxy5.CheckQDXSD(fileName4, strQDFile, StringTable.GetString(6292)) : ztbQingBiaoProxy5.CheckQDXSD(fileName4, strQDFile, this.context.CustomNode);
								if (!string.IsNullOrEmpty(qingBiaoInfo5.ErrorInfo))
								{
									Golobal.Log.Error(qingBiaoInfo5.ErrorInfo);
									throw new Exception(qingBiaoInfo5.ErrorInfo);
								}
								result = qingBiaoInfo5.Message;
							}
							else
							{
								if (vSelectQD == StringTable.GetString(17228))
								{
									string fileName5 = Application.StartupPath + StringTable.GetString(6312) + this.context.Area + StringTable.GetString(17250) + this.context.XSDCheckArea + StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
									this.context.CustomNode = GetNodeByQDHashTable(StringTable.GetString(6250));
									ZtbQingBiaoProxy ztbQingBiaoProxy6 = new ZtbQingBiaoProxy();
									QingBiaoInfo qingBiaoInfo6 = string.IsNullOrEmpty(this.context.CustomNode) ? ztbQingBiaoProxy6.CheckQDXSD(fileName5, strQDFile, StringTable.GetString(6292)) : ztbQingBiaoProxy6.CheckQDXSD(fileName5, strQDFile, this.context.CustomNode);
									if (!string.IsNullOrEmpty(qingBiaoInfo6.ErrorInfo))
									{
										Golobal.Log.Error(qingBiaoInfo6.ErrorInfo);
										throw new Exception(qingBiaoInfo6.ErrorInfo);
									}
									result = qingBiaoInfo6.Message;
								}
								else
								{
									string header = "";
									// The generic checker fills the header out parameter and
									// returns one string per error. An empty list makes this
									// method return "".
									List<string> errors = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(strQDFile, strTBFileName, strHavaVersion, BiaoDuanType, StringTable.GetString(11644), version, "", "", "", out header);
									// FindQDMethod may yield a static hook that rewrites each
									// error line. It is invoked with a null target, with fixed
									// string 8156 and the line.
									MethodInfo customProcessErrorMethod = FindQDMethod(vSelectQD);
									string message = "";
									foreach (string error in errors)
									{
										string line = error;
										if (customProcessErrorMethod != null)
										{
											line = customProcessErrorMethod.Invoke(null, new object[]
											{
												StringTable.GetString(8156),
												line
											}).ToString();
										}
										// Each line is followed by separator 11652. Header and
										// separator 11660 are prepended only when at least one
										// error exists.
										message = message + line + StringTable.GetString(11652);
									}
									if (message != "")
									{
										message = header + StringTable.GetString(11660) + message;
									}
									result = message;
								}
							}
						}
					}
				}
			}
			return result;
		}
	}
}
