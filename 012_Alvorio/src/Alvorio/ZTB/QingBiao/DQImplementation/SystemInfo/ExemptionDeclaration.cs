/*
 * Holds an exemption's start and end times as unparsed strings, plus a serial number and owner.
 */
namespace Alvorio.ZTB.QingBiao.DQImplementation.SystemInfo
{
    public class ExemptionDeclaration
    {
        public string EndTime { get; set; }
        public string StartTime { get; set; }
        public string SerialNumber { get; set; }
        public string Owner { get; set; }
    }
}
