// Plain stand-in for the Sense4 dongle (a USB device this machine does not have), compiled into TorveRex.Bizlogic
// where its callers (the member sync's dongle step) look for it: no dongle is ever found.
using System;

namespace TorveRex.Bizlogic.Common
{
    /// <summary>The Sense4 dongle: reading its number always fails, as with no dongle plugged in.</summary>
    public class Sense4
    {
        public static string GetDogNum()
        {
            throw new Exception("未检测到加密锁，请插入加密锁！");
        }
    }
}
