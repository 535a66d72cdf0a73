/*
 * Pairs start and end times with MAC address, CPU and disk serial number values, all kept as
 * unvalidated strings.
 */
namespace Alvorio.ZTB.QingBiao.DQImplementation.SystemInfo
{
    public class SubmissionRecord
    {
        public string EndTime { get; set; }
        public string StartTime { get; set; }
        public string MacAddress { get; set; }
        public string CpuSerialNumber { get; set; }
        public string DiskSerialNumber { get; set; }
    }
}
