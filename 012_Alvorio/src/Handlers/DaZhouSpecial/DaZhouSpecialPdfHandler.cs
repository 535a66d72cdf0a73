/*
 * Converts import error information to PDF in the same way as the plain DaZhou handler, except for
 * the area value given to the proxy. The attribute's last argument equals the reckon type tested
 * below.
 */
using System;
using Alvorio.ZTB.QingBiao.Common;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao;
using AlvorioXSDCheck;
using System.Reflection;

namespace Handlers.DaZhouSpecial
{
	[AreaIdent("0", "", "DQDaZhou", "2", "", "DZGJTZGLSGAB")]
	class DaZhouSpecialPdfHandler : QingBiaoCore.ImportCheckBase
	{
		#region 清标错误信息(转清标pdf)函数重载
		public override void ConvertXML2PDF(object oResource, Type typeResource, string FilePath, string BidderIdent, string AreaIdent, string TenderIdent, string BiaoDuanIdent, string ppmpath, string ReckonType, string[] position = null)
		{
			if (!String.IsNullOrEmpty(context.QDHandAreaPath))
			{
				string readonlvalue = context.XSDCheckArea;
				// Here the DZGJTZGLSGAB reckon type is passed on unchanged as the area value; any
				// other type uses XSDCheckArea.
				if (ReckonType == "DZGJTZGLSGAB")
				{
					readonlvalue = "DZGJTZGLSGAB";
				}
				QingBiaoInfo qb = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, readonlvalue, null, "","", 12000);
				if (!String.IsNullOrEmpty(qb.ErrorInfo))
				{
					Golobal.Log.Error(qb.ErrorInfo);
					throw new Exception(qb.ErrorInfo);
				}

			}
			else
			{
				// Without a hand-set folder, the eight-string overload on the resource type is
				// invoked with a null first argument. If it is absent, the by-name method gets
				// just five arguments.
				System.Reflection.MethodInfo mi = typeResource.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
				if (mi != null)
				{
					mi.Invoke(oResource, new object[] { null, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, ReckonType });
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
