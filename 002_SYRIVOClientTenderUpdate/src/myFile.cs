/*
 * A plain data holder with two settable strings, ServerFile and Ver.
 */
namespace SYRIVO.ClientTender.Update
{
    /// <summary>
    /// 需要更新的文件：服务器上的文件名与版本号
    /// </summary>
    public class myFile
    {
        public string ServerFile { get; set; }

        public string Ver { get; set; }
    }
}
