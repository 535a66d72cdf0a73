namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 区域转换代码：与其他地区类在同一位置传的 StringTable 8156 相同
    /// </summary>
    public static class Word
    {
        public static readonly string wordSSLABBlackColor = StringLookup.StringTable.GetString(8156);
    }
}
