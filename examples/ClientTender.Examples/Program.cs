/*
 * Sends the first argument, the verb, to one example's Run with the remaining arguments and
 * returns that example's exit code; an unknown or missing verb prints usage to standard error and
 * returns 2.
 */
using System;
using System.Linq;

/// <summary>Runs one library of the suite through its own entry points: ClientTender.Examples &lt;verb&gt; [args].</summary>
static class Program
{
    static int Main(string[] args)
    {
        // With no arguments, rest is empty and the switch gets "", which falls to default.
        string[] rest = args.Skip(1).ToArray();
        switch (args.Length > 0 ? args[0] : "")
        {
            case "quaronex": return QuaroNexExample.Run(rest);
            case "minonor": return MinonorSaasExample.Run(rest);
            case "qingbiao": return QingBiaoExample.Run(rest);
            case "topdf": return AlvorioCommonExample.Run(rest);
            case "pingbiao": return PingBiaoExample.Run(rest);
            default:
                Console.Error.WriteLine("usage: ClientTender.Examples quaronex|minonor|qingbiao|topdf|pingbiao ... (see README)");
                return 2;
        }
    }
}
