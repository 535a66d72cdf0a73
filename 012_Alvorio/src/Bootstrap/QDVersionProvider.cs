namespace Bootstrap
{
    /// <summary>
    /// 清单哈希表节点读取
    /// </summary>
    internal class QDVersionProvider : QingBiaoCore.ImportCheckBase
    {
    }
}
