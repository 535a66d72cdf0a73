/*
 * Declares an import checker tagged with area identifier 119 that overrides nothing, so everything
 * comes from ImportCheckBase.
 */
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.Properties;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json.Linq;
using QingBiaoCore;
using System.Drawing.Imaging;
using System.Web;

namespace ReportingModule
{
	[AreaIdent("119", "", "", "1", "", "")]
	internal class ReportingArea : ImportCheckBase
	{
	}
}
