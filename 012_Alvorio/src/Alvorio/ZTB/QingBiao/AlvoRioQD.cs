/*
 * Chooses one QDBase implementation from a map of string settings, keeps it in the static qdBase,
 * and passes later calls through to it. GetInstance reads optional map entries, treating missing
 * ones as empty. It rebuilds the shared infor and context objects and, when paths are given, runs
 * helper steps on the ZB and TB files. It then scans the executing assembly for a QDBase type
 * whose AreaIdentAttribute fits the settings, and falls back to QDVersionProvider if none does.
 * Init must run before any forwarding method, because each of them dereferences qdBase.
 */
using Alvorio.ZTB.QingBiao.Common;
using Bootstrap;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;

namespace Alvorio.ZTB.QingBiao
{
	public class AlvoRioQD
	{
		/// <summary>
		/// Set only by Init. Until then it is null, so any forwarding method called earlier throws
		/// NullReferenceException.
		/// </summary>
		public static QDBase qdBase;

		/// <summary>
		/// Replaced with a new object on each GetInstance call, so a reference kept from an earlier
		/// call goes stale.
		/// </summary>
		public static ProjectInfor infor;

		public static TBContext context;

		/// <summary>
		/// 清标资源文件夹（相对于程序目录）
		/// </summary>
		public static string PathText = "/config/";

		/// <summary>
		/// Stand-in for the hidden-string call: the real one decrypts the tag into its text. Nothing
		/// is decoded here; the tag comes back as the marker "#" + tag.
		/// </summary>
		public static string encrypttag(string tag)
		{
			return "#" + tag;
		}

		/// <summary>
		/// Gives infor and context non-null starting values, so GetProjectInfor returns an object
		/// even before GetInstance has run.
		/// </summary>
		static AlvoRioQD()
		{
			infor = new ProjectInfor();
			context = new TBContext();
		}

		/// <summary>
		/// On every path shown, GetInstance returns a non-null object, so the result is 1 unless an
		/// exception propagates out of it.
		/// </summary>
		public static int Init(Dictionary<string, string> map)
		{
			qdBase = AlvoRioQD.GetInstance(map);
			int result;
			if (qdBase == null)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			return result;
		}

		public static QDBase GetInstance(Dictionary<string, string> map)
		{
			// Each setting follows the same pattern: an absent key leaves an empty string. Later
			// IsNullOrEmpty tests and attribute matching therefore treat an absent key and an
			// empty value alike.
			string area = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(0)))
			{
				area = map[StringLookup.StringTable.k9XH1AqvL6(0)];
			}
			string softDQInfo = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(12)))
			{
				softDQInfo = map[StringLookup.StringTable.k9XH1AqvL6(12)];
			}
			string AreaName = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(36)))
			{
				AreaName = map[StringLookup.StringTable.k9XH1AqvL6(36)];
			}
			string XMType = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(56)))
			{
				XMType = map[StringLookup.StringTable.k9XH1AqvL6(56)];
			}
			string BiaoDuanType = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(82)))
			{
				BiaoDuanType = map[StringLookup.StringTable.k9XH1AqvL6(82)];
			}
			string UseZBTempCode = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(110)))
			{
				UseZBTempCode = map[StringLookup.StringTable.k9XH1AqvL6(110)];
			}
			string XSDCheckArea = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(140)))
			{
				XSDCheckArea = map[StringLookup.StringTable.k9XH1AqvL6(140)];
			}
			string TemplatePath = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(168)))
			{
				TemplatePath = map[StringLookup.StringTable.k9XH1AqvL6(168)];
			}
			string ZBQDPath = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(196)))
			{
				ZBQDPath = map[StringLookup.StringTable.k9XH1AqvL6(196)];
			}
			string TBQDPath = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(216)))
			{
				TBQDPath = map[StringLookup.StringTable.k9XH1AqvL6(216)];
			}
			string TBQDFilter = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(236)))
			{
				TBQDFilter = map[StringLookup.StringTable.k9XH1AqvL6(236)];
			}
			string ZBEconType = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(260)))
			{
				ZBEconType = map[StringLookup.StringTable.k9XH1AqvL6(260)];
			}
			string ZBEconFilter = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(284)))
			{
				ZBEconFilter = map[StringLookup.StringTable.k9XH1AqvL6(284)];
			}
			string UseZBFileGuid = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(312)))
			{
				UseZBFileGuid = map[StringLookup.StringTable.k9XH1AqvL6(312)];
			}
			string ZBXM2TBXMFilter = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(342)))
			{
				ZBXM2TBXMFilter = map[StringLookup.StringTable.k9XH1AqvL6(342)];
			}
			string MultiTBQD = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(364)))
			{
				MultiTBQD = map[StringLookup.StringTable.k9XH1AqvL6(364)];
			}
			string BiaoDuanTypeReset = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(386)))
			{
				BiaoDuanTypeReset = map[StringLookup.StringTable.k9XH1AqvL6(386)];
			}
			string xmTypeFilter = "";
			if (map.ContainsKey(StringLookup.StringTable.k9XH1AqvL6(424)))
			{
				xmTypeFilter = map[StringLookup.StringTable.k9XH1AqvL6(424)];
			}

			// Fresh objects keep values from a previous call out of this selection. Fields not
			// assigned below, such as IsHaveNode, start from their defaults.
			infor = new ProjectInfor();
			context = new TBContext();
			context.Area = area;
			context.SoftDQInfo = softDQInfo;
			infor.AreaName = AreaName;
			infor.UseZBFileGuid = UseZBFileGuid;
			// With no ZBXM2TBXMFilter the map's XMType is used as given. Otherwise GetActXMType
			// decides, and an empty result falls back to the map value. For example, map XMType
			// "A" with GetActXMType returning "" gives "A".
			if (string.IsNullOrEmpty(ZBXM2TBXMFilter))
			{
				infor.XMType = XMType;
			}
			else
			{
				string actXMType = ComFunction.GetActXMType(TemplatePath, ZBXM2TBXMFilter, xmTypeFilter);
				infor.XMType = ((string.IsNullOrEmpty(actXMType) ? XMType : actXMType));
			}
			infor.BiaoDuanType = BiaoDuanType;
			infor.UseZBTempCode = UseZBTempCode;
			context.XSDCheckArea = XSDCheckArea;
			context.TemplatePath = TemplatePath;
			context.TBQDPath = TBQDPath;
			context.TBQDFilter = TBQDFilter;
			context.ZBEconType = ZBEconType;
			context.ZBEconFilter = ZBEconFilter;
			// Copied after XMType is resolved, so context and infor carry the same project type.
			context.XMType = infor.XMType;
			context.MultiTBQD = MultiTBQD;
			context.BiaoDuanTypeReset = BiaoDuanTypeReset;
			// An empty QD info for SoftDQInfo returns QDVersionProvider at once. That skips the
			// file steps, QBInfo and the assembly scan.
			if (string.IsNullOrEmpty(Common.ResourceHelper.GetQDInfo(context.SoftDQInfo)))
			{
				return new QDVersionProvider();
			}

			// The steps run in order: GetQDVersion fills dqTable, then IsHaveNode is derived from
			// it, then GetDWGCInfo and GetXsdCode run.
			if (!string.IsNullOrEmpty(ZBQDPath))
			{
				string dqTable;
				new QDVersionProvider().GetQDVersion(ZBQDPath, out dqTable, TBContext.Econ.ZB);
				infor.IsHaveNode = ComFunction.GetQDIsHaveNode(dqTable);
				ComFunction.GetDWGCInfo(ZBQDPath);
				ComFunction.GetXsdCode();
			}

			if (!string.IsNullOrEmpty(TBQDPath))
			{
				ComFunction.ResetXSDCodeByQDFilter(TBQDPath);
			}
			// Computed only after the ZB and TB steps above have run.
			context.QBInfo = ComFunction.GetQBInfoContent();
			QDBase qdTool = null;
			// Types are visited in the order GetTypes returns them. The first matching type is the
			// one instantiated.
			Type[] types = Assembly.GetExecutingAssembly().GetTypes();
			for (int i = 0; i < types.Length; i++)
			{
				Type type = types[i];
				if (AlvoRioQD.IsSameOrDerived(type, typeof(QDBase)))
				{
					object[] att = type.GetCustomAttributes(typeof(AreaIdentAttribute), true);
					if (att != null && att.Length != 0)
					{
						for (int j = 0; j < att.Length; j++)
						{
							AreaIdentAttribute identAtt = (AreaIdentAttribute)att[j];
							// An empty attribute property acts as a wildcard, while a non-empty
							// one must equal the setting exactly (case-sensitive). For example,
							// AreaName "" with ProjectType "X" accepts any area but needs
							// infor.XMType to be "X".
							if (AlvoRioQD.MatchesOrEmpty(context.SoftDQInfo, identAtt.SoftDQInfo) && AlvoRioQD.MatchesOrEmpty(infor.AreaName, identAtt.AreaName) && AlvoRioQD.MatchesOrEmpty(context.XSDCheckArea, identAtt.XSDCode) && AlvoRioQD.MatchesOrEmpty(infor.XMType, identAtt.ProjectType) && AlvoRioQD.MatchesOrEmpty(infor.BiaoDuanType, identAtt.BiaoDuanType) && AlvoRioQD.MatchesOrEmpty(infor.UseZBTempCode, identAtt.UseZBTempCode))
							{
								// Once a tool exists, later matches are skipped. This break leaves
								// only the attribute loop, and the outer loop keeps going without
								// creating another instance.
								if (qdTool != null)
								{
									break;
								}
								// Activator.CreateInstance needs a parameterless constructor and
								// throws if the type has none.
								qdTool = (Activator.CreateInstance(type) as QDBase);
								break;
							}
						}
					}
				}
			}
			// No type matched, so the default provider is used.
			if (qdTool == null)
			{
				qdTool = new QDVersionProvider();
			}
			return qdTool;
		}

		/// <summary>
		/// Each forwarding method passes its arguments unchanged to the QDBase chosen by Init.
		/// </summary>
		public static string CheckQDXML(string AreaName, string XmlFilePath, string clsDiQu, string clsProjectType, string clsBiaoDuanType, string strUseZBTempCode)
		{
			return AlvoRioQD.qdBase.CheckQDXML(AreaName, XmlFilePath, clsDiQu, clsProjectType, clsBiaoDuanType, strUseZBTempCode);
		}

		public static string CheckQDXML(string AreaName, string XmlFilePath)
		{
			return AlvoRioQD.qdBase.CheckQDXML(AreaName, XmlFilePath);
		}

		public static void ConvertXML2PDF(object obj, Type tp, string XMLPath, string SMPDFFile, string CoverPDFFile, string OutPDF, string XMType, string BiaoDuanType, string AreaName, string[] ExtFile = null)
		{
			AlvoRioQD.qdBase.ConvertXML2PDF(obj, tp, XMLPath, SMPDFFile, CoverPDFFile, OutPDF, XMType, BiaoDuanType, AreaName, ExtFile);
		}

		public static void ConvertXML2PDF(object obj, Type tp, string XMLPath, string SMPDFFile, string CoverPDFFile, string OutPDF, string[] ExtFile = null)
		{
			AlvoRioQD.qdBase.ConvertXML2PDF(obj, tp, XMLPath, SMPDFFile, CoverPDFFile, OutPDF, ExtFile);
		}

		public static void CallQDCheck(string PDFWriterDllPath, string QBDllPath, DbConnection conn, Database db, string ZBQDXML, string TBQDXML, string BDQDXML, string DQInfo)
		{
			AlvoRioQD.qdBase.CallQDCheck(PDFWriterDllPath, QBDllPath, conn, db, ZBQDXML, TBQDXML, BDQDXML, DQInfo);
		}

		public static string GenDQTable(string dllPath, string qdPath, string XMType = "")
		{
			return AlvoRioQD.qdBase.GenDQTable(dllPath, qdPath, XMType);
		}

		public static Dictionary<string, string[]> GetQDHashTable(string XMType, string BiaoDuanType, string ZBQDPath = "")
		{
			return AlvoRioQD.qdBase.GetQDHashTable(XMType, BiaoDuanType, ZBQDPath);
		}

		public static Dictionary<string, string[]> GetQDHashTable(string ZBQDPath = "")
		{
			return AlvoRioQD.qdBase.GetQDHashTable(ZBQDPath);
		}

		public static string GetQDVersion(string ZBQDPath, out string FinalQDPath)
		{
			// Always asks for the ZB economic variant.
			return AlvoRioQD.qdBase.GetQDVersion(ZBQDPath, out FinalQDPath, TBContext.Econ.ZB);
		}

		public static string GetEconTBFileFilter(string EconTBFileFilter, string XMType, string ZBQDPath = "")
		{
			return AlvoRioQD.qdBase.GetEconTBFileFilter(EconTBFileFilter, XMType, ZBQDPath);
		}

		public static string GetEconTBFileFilter(string EconTBFileFilter, string ZBQDPath = "")
		{
			return AlvoRioQD.qdBase.GetEconTBFileFilter(EconTBFileFilter, ZBQDPath);
		}

		public static bool QDExtCheck(string XMLPath, string ZBQDPath = "")
		{
			return AlvoRioQD.qdBase.QDExtCheck(XMLPath, ZBQDPath);
		}

		public static string QDImportCheck(string XMLPath, string ZBQDPath = "")
		{
			return AlvoRioQD.qdBase.QDImportCheck(XMLPath, ZBQDPath);
		}

		public static string GetOrgEconTBFile(string econPath)
		{
			return AlvoRioQD.qdBase.GetOrgEconTBFile(econPath);
		}

		public static string GetOrgEconXml(string econPath)
		{
			return AlvoRioQD.qdBase.GetOrgEconXml(econPath);
		}

		/// <summary>
		/// An empty or null b matches anything. If a is null and b is not empty, a.Equals throws.
		/// </summary>
		private static bool MatchesOrEmpty(string a, string b)
		{
			return string.IsNullOrEmpty(b) || a.Equals(b);
		}

		/// <summary>
		/// Walks up the BaseType chain, checking equality and, through GetInterface on b's full
		/// name, implemented interfaces. For C : B : QDBase the checks go C, then B, then QDBase,
		/// which gives true. The walk stops at object or at a null base type, which is the case for
		/// interfaces.
		/// </summary>
		private static bool IsSameOrDerived(Type a, Type b)
		{
			bool result;
			if (a == null)
			{
				result = false;
			}
			else
			{
				if (a == b)
				{
					result = true;
				}
				else
				{
					if (a.GetInterface(b.ToString()) != null)
					{
						result = true;
					}
					else
					{
						if (a == typeof(object))
						{
							result = false;
						}
						else
						{
							result = AlvoRioQD.IsSameOrDerived(a.BaseType, b);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the infor built by the latest GetInstance call, or the static constructor's
		/// object if GetInstance has not run.
		/// </summary>
		public static ProjectInfor GetProjectInfor()
		{
			return AlvoRioQD.infor;
		}
	}
}
