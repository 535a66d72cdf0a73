/*
 * Converts import error information to PDF through the proxy with the fixed area value QuZhou,
 * logging and throwing any error it reports.
 */
using System;
using System.Linq;
using Alvorio.ZTB.QingBiao.Common;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao;

namespace Handlers.Quzhou
{
	[AreaIdent("0", "", "DQQuZhou", "2", "", "")]
	class QuzhouPdfHandler : QingBiaoCore.ImportCheckBase
	{
		#region 清标错误信息(转清标pdf)函数重载
		public override void ConvertXML2PDF(object oResource, Type typeResource, string FilePath, string BidderIdent, string AreaIdent, string TenderIdent, string BiaoDuanIdent, string ppmpath, string ReckonType, string[] position = null)
		{
			string ReadOnly = "";

			// The first position element, if any, becomes the read-only argument; a null or empty
			// array leaves it empty. The hand-set folder is passed even when it is empty.
			if (position != null && position.Count() > 0)
			{
				ReadOnly = position[0];
			}

			QingBiaoInfo qb = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, "QuZhou", null, "", ReadOnly, 12000);
			if (!String.IsNullOrEmpty(qb.ErrorInfo))
			{
				Golobal.Log.Error(qb.ErrorInfo);
				throw new Exception(qb.ErrorInfo);
			}
		}
		#endregion
	}
}
