/*
 * Holds a registration's start and end times as plain, unparsed strings.
 */
namespace Alvorio.ZTB.QingBiao.DQImplementation.SystemInfo
{
    public class RegistrationRecord
    {
        public string EndTime { get; set; }
        public string StartTime { get; set; }
    }
}
