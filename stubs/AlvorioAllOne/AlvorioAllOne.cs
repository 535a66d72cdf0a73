// Plain stand-in for the bid all-in-one machine (a device this machine does not have) and its dongle, compiled into
// TorveRex.Bizlogic where their callers look for them (TBContext.AlvorioAllOneContext, 010's Sense5): no machine is
// installed, so nothing is pushed to it and it names no company, and every dongle query reports that no dongle is
// present, so each check that needs it refuses.
using System.Collections.Generic;

namespace TorveRex.Bizlogic.Common
{
    /// <summary>The dongle of the bid all-in-one machine: it always reports that no dongle is present.</summary>
    public class ZtbAllOneExternalProxy
    {
        /// <summary>type "": dongle number, "1": product expiry, "2": company name.</summary>
        public AllOneInfo GetDogsInfo(Dictionary<string, string> module, string type)
        {
            return new AllOneInfo { ErrorInfo = "未检测到加密锁，请插入加密锁！" };
        }
    }
}

namespace TorveRex.Bizlogic.global
{
    /// <summary>The bid all-in-one machine: none is installed, so nothing is pushed to it and it names no company.</summary>
    public class AlvorioAllOneContext
    {
        public bool IsInstallAlvorioAllOne() { return false; }

        public string GetCompanyName() { return ""; }

        public void PushTBPrjPath(Entities.ProjectInfor project) { }

        public void PushTBFilesPath(string createGuid, params string[] files) { }

        public void PushDYFilePath(string createGuid, string dyFile) { }
    }
}
