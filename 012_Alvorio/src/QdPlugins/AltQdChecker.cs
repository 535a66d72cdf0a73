/*
 * Declares an import checker under an area attribute; it adds no members, so all its behaviour
 * comes from ImportCheckBase.
 */
namespace QdPlugins
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("ganyuncai", "JXSQYDZMC", "", "", "", "")]
    class AltQdChecker : QingBiaoCore.ImportCheckBase
    {
    }
}
