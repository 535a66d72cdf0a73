/*
 * Provides two area-specific hooks. QDImportCheck compares the bill version stored in a file with
 * the version the context expects. ConvertXML2PDF turns bill XML into a PDF, either through
 * ZtbQingBiaoProxy when the context has a QDHandAreaPath, or otherwise by calling a conversion
 * method on the given converter object through reflection.
 */
using QingBiaoCore;
using System;
using Bootstrap;
using System.Reflection;
using System.Runtime.InteropServices;
using Alvorio.ZTB.QingBiao.Common;

namespace QingBiaoPdfExport
{
	[AreaIdent("461", "", "", "", "", "")]
	class PdfExportChecker : ImportCheckBase
	{

		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string p0);
		/// <summary>
		/// Returns an empty string when both versions match; otherwise it returns a message built
		/// from looked-up text, with the file's version first and the expected version second.
		/// </summary>
		public override string QDImportCheck(string qdFilePath, string option = "")
		{
			string result = "";
			string fileGUID = "";
			string quanguoQingdanVersion = this.context.ZBQDVersion;
			string qingdanVersion = new QDVersionProvider().GetQDVersion(qdFilePath, out fileGUID, TBContext.Econ.TB);
			if (qingdanVersion != quanguoQingdanVersion)
			{
				result = StringLookup.StringTable.k9XH1AqvL6(18932) + qingdanVersion + StringLookup.StringTable.k9XH1AqvL6(18966) + quanguoQingdanVersion + StringLookup.StringTable.k9XH1AqvL6(19004);
			}
			return result;
		}
		public override void ConvertXML2PDF(object converter, Type converterType, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string[] extraArgs = null)
		{
			if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
			{
				QingBiaoInfo qingBiaoInfo;
				// For this arg7 value, a fixed value replaces arg5 and arg7 itself goes where the
				// other branch passes the context's XSDCheckArea. The first extraArgs element is
				// also forwarded, so an empty extraArgs array would throw here.
				if (arg7 == StringLookup.StringTable.k9XH1AqvL6(19038))
				{
					qingBiaoInfo = new ZtbQingBiaoProxy().ConvertQDPDF(this.context.QDHandAreaPath, arg1, arg2, arg3, arg4, StringLookup.StringTable.k9XH1AqvL6(7188), arg6, arg7, StringLookup.StringTable.k9XH1AqvL6(8156), (extraArgs == null) ? null : extraArgs[0], "", 12000);
				}
				else
				{
					qingBiaoInfo = new ZtbQingBiaoProxy().ConvertQDPDF(this.context.QDHandAreaPath, arg1, arg2, arg3, arg4, arg5, arg6, this.context.XSDCheckArea, StringLookup.StringTable.k9XH1AqvL6(8156), "", "", 12000);
				}
				// Proxy failures come back as ErrorInfo text; they are logged and then raised as
				// exceptions.
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else
			{
				// Prefers an overload that takes eight strings: a fixed first value followed by
				// arg1 to arg7.
				MethodInfo method = converterType.GetMethod(StringLookup.StringTable.k9XH1AqvL6(8128), new Type[]
				{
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
					method.Invoke(converter, new object[]
					{
						StringLookup.StringTable.k9XH1AqvL6(8156),
						arg1,
						arg2,
						arg3,
						arg4,
						arg5,
						arg6,
						arg7
					});
					return;
				}
				// Otherwise looks the name up without types and passes only five values, so arg5
				// to arg7 are dropped. If the name has several overloads, GetMethod(string) throws
				// AmbiguousMatchException.
				method = converterType.GetMethod(StringLookup.StringTable.k9XH1AqvL6(8128));
				method.Invoke(converter, new object[]
				{
					StringLookup.StringTable.k9XH1AqvL6(8156),
					arg1,
					arg2,
					arg3,
					arg4
				});
			}
		}
	}
}
