namespace SYRIVO.ClientTender.Update
{
    /// <summary>
    /// 备案程序返回的版本信息（appkey 与 VersionNO 两列）
    /// </summary>
    public class ZTBVersionInfo
    {
        public string AppKey { get; set; }

        public string VersionNO { get; set; }
    }
}
