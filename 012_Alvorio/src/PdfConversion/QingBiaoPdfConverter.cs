/*
 * Routes XML-to-PDF conversion and XML schema checks by area name, and gates imports on a code
 * read from the imported XML. For each recognised area name, ConvertXML2PDF and CheckQDXML build
 * the same schema folder from the startup directory, context.Area, a per-area segment,
 * context.XSDCheckArea and the AlvoRioQD.infor XMType and BiaoDuanType, then hand it to
 * ZtbQingBiaoProxy; a non-empty ErrorInfo is logged through Golobal.Log and thrown. Unmatched
 * names fall back to the base conversion or to FileXSDCheck, whose error lines may be rewritten by
 * a method found through FindQDMethod. QDImportCheck passes an attribute from the import file
 * through the native StringSet function and compares the result with codes listed for the area in
 * an embedded XML resource. State is shared through the inherited context object, and CheckQDXML
 * writes context.CustomNode as a side effect.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.Properties;
using AlvorioXSDCheck;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
namespace PdfConversion
{
	/// <summary>
	/// Every override matches areaName against StringLookup.StringTable strings by index, so an
	/// area must use the same segment index in ConvertXML2PDF and CheckQDXML to reach one schema
	/// folder; for example name 13374 pairs with segment 13390 in both methods.
	/// </summary>
	[AreaIdent("288", "", "", "3", "", "")]
	internal class QingBiaoPdfConverter : QingBiaoCore.ImportCheckBase
	{
                /// <summary>
                /// Declares the StringSet export of StringCal.Dll; the string argument is
                /// marshalled as ANSI by default, and QDImportCheck reads the returned pointer as
                /// an ANSI C string.
                /// </summary>
                [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
                public static extern IntPtr StringSet(string Code);
        /// <summary>
        /// Tests the known area names in turn; a match converts through
        /// ZtbQingBiaoProxy.ConvertQDPDF and returns, so at most one branch runs. The folder's
        /// XMType and BiaoDuanType come from AlvoRioQD.infor, while the xmType and biaoDuanType
        /// parameters are passed on separately; QDInformation, QDInfoType and extraArgs are not
        /// used by the matched branches.
        /// </summary>
        public override void ConvertXML2PDF(object QDInformation, Type QDInfoType, string typeCode, string xmType, string biaoDuanType, string version, string xmlPath, string pdfPath, string areaName, string[] extraArgs = null)
		{
			// String == is an ordinal, case-sensitive comparison, so a name differing only in case
			// or spacing falls through to the base conversion.
			if (areaName == StringLookup.StringTable.GetString(13258))
			{
				// The first argument is the schema folder: StartupPath + segment 6312 +
				// context.Area + area segment 13278 + context.XSDCheckArea + separator 11638 +
				// XMType + separator 11638 + BiaoDuanType; only the area segment differs between
				// branches.
				QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13278) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, typeCode, xmType, biaoDuanType, version, xmlPath, pdfPath, context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(info.ErrorInfo))
				{
					// Any null or empty ErrorInfo counts as success; otherwise the text is logged
					// before the throw, so it reaches the log even when the exception is later
					// handled.
					Golobal.Log.Error(info.ErrorInfo);
					throw new Exception(info.ErrorInfo);
				}
				return;
			}
			else
			{
				if (areaName == StringLookup.StringTable.GetString(13312))
				{
					QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13336) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, typeCode, xmType, biaoDuanType, version, xmlPath, pdfPath, context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
					if (!string.IsNullOrEmpty(info.ErrorInfo))
					{
						Golobal.Log.Error(info.ErrorInfo);
						throw new Exception(info.ErrorInfo);
					}
					return;
				}
				else
				{
					if (areaName == StringLookup.StringTable.GetString(13374))
					{
						QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13390) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, typeCode, xmType, biaoDuanType, version, xmlPath, pdfPath, context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
						if (!string.IsNullOrEmpty(info.ErrorInfo))
						{
							Golobal.Log.Error(info.ErrorInfo);
							throw new Exception(info.ErrorInfo);
						}
						return;
					}
					else
					{
						// These three names share segment 11604, and CheckQDXML maps the same
						// three to the same folder.
						if (areaName == StringLookup.StringTable.GetString(11538) || areaName == StringLookup.StringTable.GetString(11558) || areaName == StringLookup.StringTable.GetString(11574))
						{
							QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(11604) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, typeCode, xmType, biaoDuanType, version, xmlPath, pdfPath, context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
							if (!string.IsNullOrEmpty(info.ErrorInfo))
							{
								Golobal.Log.Error(info.ErrorInfo);
								throw new Exception(info.ErrorInfo);
							}
							return;
						}
						else
						{
							// These three area names also share a single segment. CheckQDXML
							// tests all three against the same schema folder.
							if (areaName == StringLookup.StringTable.GetString(13420) || areaName == StringLookup.StringTable.GetString(13440) || areaName == StringLookup.StringTable.GetString(13470))
							{
								QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13494) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, typeCode, xmType, biaoDuanType, version, xmlPath, pdfPath, context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
								if (!string.IsNullOrEmpty(info.ErrorInfo))
								{
									Golobal.Log.Error(info.ErrorInfo);
									throw new Exception(info.ErrorInfo);
								}
								return;
							}
							else
							{
								if (areaName == StringLookup.StringTable.GetString(13528))
								{
									// The branches for 13528, 13630 and 13610 pass the fixed
									// string 13610 as the eighth argument instead of
									// context.XSDCheckArea, while context.XSDCheckArea still forms
									// part of the folder path.
									QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13562) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, typeCode, xmType, biaoDuanType, version, xmlPath, pdfPath, StringLookup.StringTable.GetString(13610), StringLookup.StringTable.GetString(8156), "", "", 12000);
									if (!string.IsNullOrEmpty(info.ErrorInfo))
									{
										Golobal.Log.Error(info.ErrorInfo);
										throw new Exception(info.ErrorInfo);
									}
									return;
								}
								else
								{
									if (areaName == StringLookup.StringTable.GetString(13630))
									{
										QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13652) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, typeCode, xmType, biaoDuanType, version, xmlPath, pdfPath, StringLookup.StringTable.GetString(13610), StringLookup.StringTable.GetString(8156), "", "", 12000);
										if (!string.IsNullOrEmpty(info.ErrorInfo))
										{
											Golobal.Log.Error(info.ErrorInfo);
											throw new Exception(info.ErrorInfo);
										}
										return;
									}
									else
									{
										if (areaName == StringLookup.StringTable.GetString(13610))
										{
											QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13688) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, typeCode, xmType, biaoDuanType, version, xmlPath, pdfPath, StringLookup.StringTable.GetString(13610), StringLookup.StringTable.GetString(8156), "", "", 12000);
											if (!string.IsNullOrEmpty(info.ErrorInfo))
											{
												Golobal.Log.Error(info.ErrorInfo);
												throw new Exception(info.ErrorInfo);
											}
											return;
										}
									}
								}
							}
						}
					}
				}
			}
			// Reached only when no area name matched; extraArgs is not forwarded, so the base
			// method gets its default for it.
			base.ConvertXML2PDF(QDInformation, QDInfoType, typeCode, xmType, biaoDuanType, version, xmlPath, pdfPath, areaName);
		}
		/// <summary>
		/// Returns the checker's message on success. The schema branches throw on ErrorInfo, but
		/// the fallback returns joined error text, so failures reach the caller in two forms. Every
		/// schema branch repeats the steps of the QDHandAreaPath branch with a different folder.
		/// </summary>
		public override string CheckQDXML(string areaName, string xmlPath, string typeCode, string xmType, string biaoDuanType, string version)
		{
			// A non-empty context.QDHandAreaPath takes precedence over every area name and is used
			// directly as the schema path.
			if (!string.IsNullOrEmpty(context.QDHandAreaPath))
			{
				// The looked-up node is stored on the shared context, so anything reading
				// context.CustomNode afterwards sees the value from the most recent check.
				context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
				ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
				QingBiaoInfo info;
				// A null or empty custom node falls back to the fixed node name 6292.
				if (string.IsNullOrEmpty(context.CustomNode))
				{
					info = proxy.CheckQDXSD(context.QDHandAreaPath, xmlPath, StringLookup.StringTable.GetString(6292));
				}
				else
				{
					info = proxy.CheckQDXSD(context.QDHandAreaPath, xmlPath, context.CustomNode);
				}
				if (!string.IsNullOrEmpty(info.ErrorInfo))
				{
					Golobal.Log.Error(info.ErrorInfo);
					throw new Exception(info.ErrorInfo);
				}
				return info.Message;
			}
			else
			{
				if (areaName == StringLookup.StringTable.GetString(13374))
				{
					// Same folder that ConvertXML2PDF builds for this area name, so conversion and
					// checking read one schema set; changing a segment in one method without the
					// other splits them.
					string xsdPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13390) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
					context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
					ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
					QingBiaoInfo info;
					if (string.IsNullOrEmpty(context.CustomNode))
					{
						info = proxy.CheckQDXSD(xsdPath, xmlPath, StringLookup.StringTable.GetString(6292));
					}
					else
					{
						info = proxy.CheckQDXSD(xsdPath, xmlPath, context.CustomNode);
					}
					if (!string.IsNullOrEmpty(info.ErrorInfo))
					{
						Golobal.Log.Error(info.ErrorInfo);
						throw new Exception(info.ErrorInfo);
					}
					return info.Message;
				}
				else
				{
					if (areaName == StringLookup.StringTable.GetString(11538) || areaName == StringLookup.StringTable.GetString(11558) || areaName == StringLookup.StringTable.GetString(11574))
					{
						string xsdPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(11604) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
						context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
						ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
						QingBiaoInfo info;
						if (string.IsNullOrEmpty(context.CustomNode))
						{
							info = proxy.CheckQDXSD(xsdPath, xmlPath, StringLookup.StringTable.GetString(6292));
						}
						else
						{
							info = proxy.CheckQDXSD(xsdPath, xmlPath, context.CustomNode);
						}
						if (!string.IsNullOrEmpty(info.ErrorInfo))
						{
							Golobal.Log.Error(info.ErrorInfo);
							throw new Exception(info.ErrorInfo);
						}
						return info.Message;
					}
					else
					{
						if (areaName == StringLookup.StringTable.GetString(13258))
						{
							string xsdPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13278) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
							context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
							ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
							QingBiaoInfo info;
							if (string.IsNullOrEmpty(context.CustomNode))
							{
								info = proxy.CheckQDXSD(xsdPath, xmlPath, StringLookup.StringTable.GetString(6292));
							}
							else
							{
								info = proxy.CheckQDXSD(xsdPath, xmlPath, context.CustomNode);
							}
							if (!string.IsNullOrEmpty(info.ErrorInfo))
							{
								Golobal.Log.Error(info.ErrorInfo);
								throw new Exception(info.ErrorInfo);
							}
							return info.Message;
						}
						else
						{
							if (areaName == StringLookup.StringTable.GetString(13312))
							{
								string xsdPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13336) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
								context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
								ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
								QingBiaoInfo info;
								if (string.IsNullOrEmpty(context.CustomNode))
								{
									info = proxy.CheckQDXSD(xsdPath, xmlPath, StringLookup.StringTable.GetString(6292));
								}
								else
								{
									info = proxy.CheckQDXSD(xsdPath, xmlPath, context.CustomNode);
								}
								if (!string.IsNullOrEmpty(info.ErrorInfo))
								{
									Golobal.Log.Error(info.ErrorInfo);
									throw new Exception(info.ErrorInfo);
								}
								return info.Message;
							}
							else
							{
								if (areaName == StringLookup.StringTable.GetString(13420) || areaName == StringLookup.StringTable.GetString(13440) || areaName == StringLookup.StringTable.GetString(13470))
								{
									string xsdPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13494) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
									context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
									ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
									QingBiaoInfo info;
									if (string.IsNullOrEmpty(context.CustomNode))
									{
										info = proxy.CheckQDXSD(xsdPath, xmlPath, StringLookup.StringTable.GetString(6292));
									}
									else
									{
										info = proxy.CheckQDXSD(xsdPath, xmlPath, context.CustomNode);
									}
									if (!string.IsNullOrEmpty(info.ErrorInfo))
									{
										Golobal.Log.Error(info.ErrorInfo);
										throw new Exception(info.ErrorInfo);
									}
									return info.Message;
								}
								else
								{
									if (areaName == StringLookup.StringTable.GetString(13528))
									{
										string xsdPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13562) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
										context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
										ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
										QingBiaoInfo info;
										if (string.IsNullOrEmpty(context.CustomNode))
										{
											info = proxy.CheckQDXSD(xsdPath, xmlPath, StringLookup.StringTable.GetString(6292));
										}
										else
										{
											info = proxy.CheckQDXSD(xsdPath, xmlPath, context.CustomNode);
										}
										if (!string.IsNullOrEmpty(info.ErrorInfo))
										{
											Golobal.Log.Error(info.ErrorInfo);
											throw new Exception(info.ErrorInfo);
										}
										return info.Message;
									}
									else
									{
										if (areaName == StringLookup.StringTable.GetString(13630))
										{
											string xsdPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13652) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
											context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
											ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
											QingBiaoInfo info;
											if (string.IsNullOrEmpty(context.CustomNode))
											{
												info = proxy.CheckQDXSD(xsdPath, xmlPath, StringLookup.StringTable.GetString(6292));
											}
											else
											{
												info = proxy.CheckQDXSD(xsdPath, xmlPath, context.CustomNode);
											}
											if (!string.IsNullOrEmpty(info.ErrorInfo))
											{
												Golobal.Log.Error(info.ErrorInfo);
												throw new Exception(info.ErrorInfo);
											}
											return info.Message;
										}
										else
										{
											if (areaName == StringLookup.StringTable.GetString(13610))
											{
												string xsdPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13688) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
												context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
												ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
												QingBiaoInfo info;
												if (string.IsNullOrEmpty(context.CustomNode))
												{
													info = proxy.CheckQDXSD(xsdPath, xmlPath, StringLookup.StringTable.GetString(6292));
												}
												else
												{
													info = proxy.CheckQDXSD(xsdPath, xmlPath, context.CustomNode);
												}
												if (!string.IsNullOrEmpty(info.ErrorInfo))
												{
													Golobal.Log.Error(info.ErrorInfo);
													throw new Exception(info.ErrorInfo);
												}
												return info.Message;
											}
											{
												// This braced block follows the last if without an
												// else; every branch above returns, so it runs only
												// when QDHandAreaPath is empty and no area name
												// matched.
												if (!string.IsNullOrEmpty(context.BiaoDuanTypeReset))
												{
													// The reset value is split on ':'; when its first
													// part equals xmType the second replaces
													// biaoDuanType, so "A:B" with xmType "A" checks with
													// biaoDuanType "B", while xmType "C" leaves it
													// unchanged.
													string[] array = context.BiaoDuanTypeReset.Split(':');
													if (array[0] == xmType)
													{
														biaoDuanType = array[1];
													}
												}
												string errorMsg;
												// CheckXSDFile returns one entry per problem and
												// sets errorMsg separately; errorMsg is used only as
												// a header, and only when at least one entry exists.
												List<string> errors = new FileXSDCheck().CheckXSDFile(xmlPath, typeCode, xmType, biaoDuanType, StringLookup.StringTable.GetString(11644), version, "", "", "", out errorMsg);
												// FindQDMethod may return null, in which case lines
												// pass through unchanged.
												MethodInfo method = FindQDMethod(areaName);
												string message = "";
												foreach (string error in errors)
												{
													string line = error;
													if (method != null)
													{
														// The found method is invoked as a static (null
														// target) with string 8156 and the line, and the
														// ToString of its result replaces the line.
														line = method.Invoke(null, new object[]
														{
															StringLookup.StringTable.GetString(8156),
															line
														}).ToString();
													}
													// Separator 11652 follows every line, the last
													// included; errors e1 and e2 give errorMsg + 11660 +
													// e1 + 11652 + e2 + 11652.
													message = message + line + StringLookup.StringTable.GetString(11652);
												}
												if (message != "")
												{
													message = errorMsg + StringLookup.StringTable.GetString(11660) + message;
												}
												// An empty string means the file passed; this path
												// throws nothing on schema errors.
												return message;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
                /// <summary>
                /// Returns an empty string when the import may go ahead and a message otherwise.
                /// Exceptions raised inside the try become message 6162; the area test and the path
                /// conversion before it run outside that handler.
                /// </summary>
                public override string QDImportCheck(string QDFilePath, string QDNo = "")
		{
			// Only six area names are checked: 13374, 11538, 11558, 11574, 13630 and 13722; any
			// other area returns an empty string, the same result as a passed check.
			if (!AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(13374)) && !AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(11538)) && !AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(11558)) && !AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(11574)) && !AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(13630)) && !AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(13722)))
			{
				return "";
			}
			string text = "";
			string text2 = "";
			// The given path is replaced by the one GetEconTBFile derives from context.QDType,
			// converted to int and cast to TBContext.EconType.
			QDFilePath = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(context.QDType), QDFilePath, TBContext.Econ.TB);
			try
			{
				XmlReader xmlReader = XmlReader.Create(QDFilePath);
				while (xmlReader.Read())
				{
					// The whole file is scanned; if several elements named 13752 carry attribute
					// 6810 the last one read wins, and if none does text2 stays empty and is still
					// passed to StringSet.
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == StringLookup.StringTable.GetString(13752))
					{
						object obj = xmlReader[StringLookup.StringTable.GetString(6810)];
						if (obj != null)
						{
							text2 = obj.ToString();
						}
					}
				}
				xmlReader.Close();
				if (!string.IsNullOrEmpty(text))
				{
					return text;
				}
				// The native result is copied into a managed string, which is then matched against
				// the listed codes.
				string text3 = Marshal.PtrToStringAnsi(StringSet(text2));
				bool flag = false;
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(Resources.开放接口授权码);
				XmlNode xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(13764) + AlvoRioQD.GetProjectInfor().AreaName + StringLookup.StringTable.GetString(13826));
				// Areas 13374, 13630 and 13722 look up the node under suffix 13834 built with
				// their own area name.
				if (AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(13374)))
				{
					xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(13764) + AlvoRioQD.GetProjectInfor().AreaName + StringLookup.StringTable.GetString(13834));
				}
				if (AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(11538)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(11558)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(11574)))
				{
					// The three grouped names share one fixed XPath, 13850, which does not include
					// the area name.
					xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(13850));
				}
				if (AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(13630)))
				{
					xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(13764) + AlvoRioQD.GetProjectInfor().AreaName + StringLookup.StringTable.GetString(13834));
				}
				if (AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(13722)))
				{
					xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(13764) + AlvoRioQD.GetProjectInfor().AreaName + StringLookup.StringTable.GetString(13834));
				}
				string text4 = "";
				// If the XPath matched nothing, xmlNode is null and this loop throws, as does a
				// child lacking attribute 13940; the catch turns either into message 6162.
				foreach (object obj2 in xmlNode.ChildNodes)
				{
					XmlNode xmlNode2 = (XmlNode)obj2;
					// Each child's 13940 attribute is appended followed by separator 6354.
					text4 = text4 + xmlNode2.Attributes[StringLookup.StringTable.GetString(13940)].Value + StringLookup.StringTable.GetString(6354);
				}
				if (text4.EndsWith(StringLookup.StringTable.GetString(6354)))
				{
					text4 = text4.TrimEnd(new char[]
					{
						','
					});
				}
				// The list is split on commas, so no code in the resource may itself contain a
				// comma.
				string[] array = text4.Split(',');
				for (int i = 0; i < array.Length; i++)
				{
					string text5 = array[i];
					// The test is substring containment, so an entry matches anywhere inside
					// text3; one match sets the flag and later entries never clear it.
					if (text3.Contains(text5))
					{
						flag = true;
					}
				}
				if (!flag)
				{
					// The rejection message depends on the area: 13952 for 13374, 14008 for 13630
					// and 13722, and 7102 for the three grouped names.
					if (AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(13374)))
					{
						text = StringLookup.StringTable.GetString(13952);
					}
					else
					{
						if (AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(13630)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(13722)))
						{
							text = StringLookup.StringTable.GetString(14008);
						}
						else
						{
							text = StringLookup.StringTable.GetString(7102);
						}
					}
					// The converted value is logged with prefix 7160 so a rejected import can be
					// traced to the code it produced.
					Golobal.Log.Error(StringLookup.StringTable.GetString(7160) + text3);
				}
			}
			catch
			{
				// A failure in reading the file, calling StringSet, loading the resource or
				// walking the node list returns message 6162 instead of throwing.
				return StringLookup.StringTable.GetString(6162);
			}
			// Empty when a listed code was found in text3, otherwise the area's rejection message.
			return text;
		}
	}
}
