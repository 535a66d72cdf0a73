/*
 * Hands out a log4net logger named after whichever method reads Log, working out that method from
 * the call stack.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using log4net;


namespace TorveRex.Bizlogic
{
    public class Golobal
    {
        private static string LastMethodName = "";
        private static ILog log = null;
        public static ILog Log
        {
            get
            {
                // Frame 0 is this getter, so frame 1 is its caller: a read from method Bar of
                // class N.Foo gives the logger name "N.Foo@Bar".
                MethodBase method = new StackTrace().GetFrame(1).GetMethod();
                Type type = method.DeclaringType;
                string fullname = type.FullName + "@" + method.Name;
                if (LastMethodName != fullname)
                    log = LogManager.GetLogger(fullname);
                return log;
            }
        }

    }
}
