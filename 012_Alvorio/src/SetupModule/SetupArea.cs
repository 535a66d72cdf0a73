/*
 * Declares an import checker tagged with area identifier 123. It has no members of its own, so
 * every check and conversion is inherited unchanged from ImportCheckBase.
 */
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing.Imaging;
using System.Web;
using System.Web.Services.Description;
using Alvorio.ZTB.QingBiao;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using QingBiaoCore;

namespace SetupModule
{
    [AreaIdent("123", "", "", "1", "", "")]
    internal class SetupArea : ImportCheckBase
    {
    }
}
