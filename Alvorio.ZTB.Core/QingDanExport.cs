// The bases of the bill plug-in's classes (QDPDFWriterDlg.QingDanInfo, QDExport.ZBExport, QDExport.TBExport):
// the plug-in is loaded by reflection and implements them; only the members 011 calls are declared.
namespace Alvorio.ZTB.Core
{
    /// <summary>What a region's bill format supports.</summary>
    public abstract class QingDanInfo
    {
        public abstract bool SupportDXGC(string ProjectType);
        public abstract string GetCurrentAreaCode();
        public abstract string GetQDProjectType(byte[] bts);
    }

    /// <summary>Writes the tender bill (招标清单) of a project file.</summary>
    public abstract class ZBExportBase
    {
        public abstract byte[] ExortEco(string ConnString, string BiaoDuanGuid, string ProjectType, string BiaoDuanType);
    }

    /// <summary>Writes the bid or price-ceiling bill (投标/控制价清单) of a project file.</summary>
    public abstract class TBExportBase
    {
        public abstract byte[] ExortEco(string ConnString, string BiaoDuanGuid, string DanWeiGuid, string ProjectType, string BiaoDuanType);
    }
}
