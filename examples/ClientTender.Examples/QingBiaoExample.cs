using System;
using System.Collections.Generic;
using System.IO;
using Alvorio.ZTB.QingBiao;
using DelSole.DotZLibCompressor;
using StringLookup;

/// <summary>
/// Verb "qingbiao" [bill file]: sets up the bill facade AlvoRioQD (012) as the client does, reads the bill's
/// version and unpacked path, runs the pre-import check and prints the file filter. Without an argument it makes
/// a zlib-packed bill in the temp folder.
/// </summary>
static class QingBiaoExample
{
    public static int Run(string[] args)
    {
        string dir = Path.Combine(Path.GetTempPath(), "qingbiao-example");
        Directory.CreateDirectory(dir);
        string bill = args.Length > 0 ? args[0] : Path.Combine(dir, "bill.zlib");
        if (args.Length == 0)
        {
            File.WriteAllText(Path.Combine(dir, "bill.xml"), "<BidDocument><BodyData FormFileFID=\"BV6.3.A\" ProjectFID=\"V2\"/></BidDocument>");
            DotZLib.Compress(Path.Combine(dir, "bill.xml"), bill);
        }
        // The client's settings map; its keys are the facade's setting names (Area, XMType, TemplatePath ...).
        var map = new Dictionary<string, string>
        {
            { StringTable.k9XH1AqvL6(0), "example" },
            { StringTable.k9XH1AqvL6(56), "Bookmark(常见)" },
            { StringTable.k9XH1AqvL6(168), Path.Combine(dir, "template") },
        };
        Console.WriteLine("Init: " + AlvoRioQD.Init(map) + " (" + AlvoRioQD.qdBase.GetType().Name + ")");
        // The bill kind comes from the region resources, which are not in the suite: name it here (zlib only).
        AlvoRioQD.context.QDType = ((int)Alvorio.ZTB.QingBiao.Common.TBContext.EconType.DotZLib_Only).ToString();
        string version = AlvoRioQD.GetQDVersion(bill, out string xml);
        Console.WriteLine("version: \"" + version + "\", bill read from: " + xml);
        Console.WriteLine(File.ReadAllText(xml));
        string check = AlvoRioQD.QDImportCheck(bill);
        Console.WriteLine("pre-import check: " + (check == "" ? "passed" : check));
        Console.WriteLine("bidder file filter: " + AlvoRioQD.GetEconTBFileFilter("清单文件|*.xml"));
        return check == "" ? 0 : 1;
    }
}
