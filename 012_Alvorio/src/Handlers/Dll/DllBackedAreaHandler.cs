/*
 * Screens an imported XML file and routes PDF conversion through reflection. QDImportCheck rejects
 * any file with an xmbh element outright. For a file with a watermark element, it passes the val
 * through the native StringSet and accepts the result only if it contains one of a fixed set of
 * keywords. Files with neither element pass with an empty result.
 */
using System;
using System.Linq;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using System.Resources;
using Alvorio.ZTB.QingBiao;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

namespace Handlers.Dll
{
	[AreaIdent("106", "", "", "1", "", "")]
	class DllBackedAreaHandler : QingBiaoCore.ImportCheckBase
	{

		/// <summary>
		/// Takes a string and returns a native pointer that the caller reads back as an ANSI
		/// string.
		/// </summary>
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string input);
		#region 清标单表函数重载
		public override string QDImportCheck(string path, string type = "")
		{

			string result = "";//返回信息


			string XMBH = "";

			string watermark = "";

			bool haveCert = false;

			#region 清标单2018业务规则判断
			//判断是否有2018的水印命名空间
			path = ComFunction.GetEconTBFile((TBContext.EconType)(Convert.ToInt32(context.QDType)), path, TBContext.Econ.TB);
			try
			{
				XmlReader reader = XmlReader.Create(path);
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name.ToLower())
						{
							case "xmbh":
								XMBH = "104赣南项目编号无法判断";
								break;
							case "watermark":
								haveCert = true;
								if (reader["val"] != null)
								{
									watermark = reader["val"].ToString();
								}
								break;
							default:
								break;
						}
					}
				}
				reader.Close();
				// The xmbh check runs after the whole file is read and wins over any watermark.
				if (!string.IsNullOrEmpty(XMBH))
				{
					result = XMBH;

					return result;
				}


				if (haveCert)
				{
					// A zero pointer reads back as null, so Contains throws and the catch returns
					// the Err1 message.
					IntPtr aKey = StringSet(watermark);
					bool valid = false;
					string[] validkeywords = { "4YGR26GL", "3FDIGXON", "7CUW0DDX", "FTZ8RJ5L", "3PI0Y747", "DT0CI3CG","DC08G9YG" };

					foreach (string item in validkeywords)
					{
						if (Marshal.PtrToStringAnsi(aKey).Contains(item))
						{
							valid = true;
						}
					}
					if (!valid)
					{
						result = "SPJB未知错误！";
						// The logged text is the native result, not the watermark itself.
						Golobal.Log.Error("SPJB未知错误:" + Marshal.PtrToStringAnsi(aKey));
					}
				}
			}
			catch
			{
				result = string.Format(ComFunction.GetConstValue("Err1"), path);
				return result;
			}


			#endregion
			return result;
		}
		#endregion

		#region 清标错误信息(转清标pdf)函数重载
		public override void ConvertXML2PDF(object oResource, Type typeResource, string FilePath, string BidderIdent, string AreaIdent, string TenderIdent, string BiaoDuanIdent, string ppmpath, string ReckonType, string[] position = null)
		{
			// The nine-string overload gets a fixed ninth argument; when that overload is absent,
			// the base conversion runs.
			System.Reflection.MethodInfo mi = typeResource.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
			if (mi != null)
			{
				mi.Invoke(oResource, new object[] { null, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, ReckonType, "代码优化不要浏览此方法，联系开发李明" });
			}
			else
			{
				base.ConvertXML2PDF(oResource, typeResource, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, ReckonType, null);
			}
		}
		#endregion
	}
}
