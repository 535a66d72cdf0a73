/*
 * Converts import error information to PDF by calling the nine-string ConvertXML2PDF overload on
 * the resource type through reflection. It passes a null first argument and a fixed ninth string.
 * When that overload is missing, nothing is converted and no base fallback runs.
 */
using System;
using Alvorio.ZTB.QingBiao.Common;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao;
using System.Reflection;

namespace Handlers.Jiangxi
{
	[AreaIdent("0", "DQJiangXi", "", "2", "", "JXSYSGQD")]
	class JiangxiReflectionHandler : QingBiaoCore.ImportCheckBase
	{
		#region 清标错误信息(转清标pdf)函数重载
		public override void ConvertXML2PDF(object oResource, Type typeResource, string FilePath, string BidderIdent, string AreaIdent, string TenderIdent, string BiaoDuanIdent, string ppmpath, string ReckonType, string[] position = null)
		{
			System.Reflection.MethodInfo mi = typeResource.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
			if (mi != null)
			{
				mi.Invoke(oResource, new object[] { null, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, ReckonType, "替换info[ppmpath]" });
			}
		}
		#endregion

	}
}
