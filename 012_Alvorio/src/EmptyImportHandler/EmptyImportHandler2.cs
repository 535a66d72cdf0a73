/*
 * Tags ImportCheckBase with area attributes and overrides nothing, so all behaviour is inherited.
 */
using QingBiaoCore;

namespace EmptyImportHandler
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("295", "", "", "1", "", "")]
	internal class EmptyImportHandler2 : ImportCheckBase
	{
	}
}
