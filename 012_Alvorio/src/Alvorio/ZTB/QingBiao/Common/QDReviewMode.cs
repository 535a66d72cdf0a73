namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 清标模式，与清标包 PackageInfo 的 packagemode 属性比较
    /// </summary>
    public static class QDReviewMode
    {
        public const string 评标基本版 = "评标基本版";
        public const string 评标增强版 = "评标增强版";
        public const string 一阶六部评标基本版 = "一阶六部评标基本版";
    }
}
