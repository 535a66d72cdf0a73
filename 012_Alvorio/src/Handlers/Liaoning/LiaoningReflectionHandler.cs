/*
 * Converts import error information to PDF for one area, always replacing the caller's reckon type
 * with a fixed string first. Without position data it defers to the base conversion; with it, a
 * ten-string overload is called by reflection.
 */
using System;
using Alvorio.ZTB.QingBiao.Common;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao;
using AlvorioXSDCheck;
using System.Web.Security;
using System.Reflection;

namespace Handlers.Liaoning
{
	[AreaIdent("0", "DQLiaoNing", "DQSHENFU", "2", "", "")]
	class LiaoningReflectionHandler : QingBiaoCore.ImportCheckBase
	{
		#region 清标错误信息(转清标pdf)函数重载
		public override void ConvertXML2PDF(object oResource, Type typeResource, string FilePath, string BidderIdent, string AreaIdent, string TenderIdent, string BiaoDuanIdent, string ppmpath, string ReckonType, string[] position = null)
		{
			// The overwrite happens before both branches, so the passed ReckonType never reaches
			// either of them.
			ReckonType = "辽宁项目编号";
			if (position == null)
			{
				base.ConvertXML2PDF(oResource, typeResource, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, ReckonType, null);
			}
			else
			{
				System.Reflection.MethodInfo mi = typeResource.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
				if (mi != null)
				{
					// Only the first position element is forwarded, with an empty tenth argument.
					// Without that overload, the by-name method gets five arguments.
					mi.Invoke(oResource, new object[] { null, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, ReckonType, position[0], "" });
				}
				else
				{
					mi = typeResource.GetMethod("ConvertXML2PDF");
					mi.Invoke(oResource, new object[] { null, FilePath, BidderIdent, AreaIdent, TenderIdent });
				}
			}
		}
		#endregion
	}
}
