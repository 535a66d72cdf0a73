/*
 * Plain data for one exchange with the external tool: task name, parameters, log path, returned
 * content and a numeric result code.
 */
namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 与外部清标工具交换的任务（写入 Interainfo.txt，回读 OutInterfo.txt）
    /// </summary>
    public class InteraInfo
    {
        public string TaskName { get; set; }
        public string ParamData { get; set; }
        public string LogFilePath { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// 1 表示成功
        /// </summary>
        public int Message { get; set; }
    }
}
