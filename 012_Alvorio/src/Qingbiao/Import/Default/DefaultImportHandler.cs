using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace QingBiao.Import.Default
{
    /// <summary>
    /// 江南项目
    /// </summary>
    [AreaIdent("113", "", "", "1", "", "")]
    internal class DefaultImportHandler : ImportCheckBase
    {
    }
}
