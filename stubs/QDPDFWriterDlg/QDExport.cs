// Stand-in for the region bill plug-in QDPDFWriterDlg.dll (see QingDan.cs): the bill files written from a project file
// of the Excel bill tool (011), and read back into a project file or the bill check's database (011, 006).
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using QDPDFWriterDlg;

namespace QDPDFWriterDlg.QDExport
{
    /// <summary>The tender bill (Type ZB) of a project file: the section and the tender's lists.</summary>
    public class ZBExport : Alvorio.ZTB.Core.ZBExportBase
    {
        public override byte[] ExortEco(string ConnString, string BiaoDuanGuid, string ProjectType, string BiaoDuanType)
        {
            return Bill.Export(ConnString, BiaoDuanGuid, "ZB", ProjectType, BiaoDuanType, Bill.IsTenderTable);
        }
    }

    /// <summary>The bid bill (Type TB) or, when not IsTB, the price-ceiling bill (Type BD) of a project file: the bidder's tables.</summary>
    public class TBExport : Alvorio.ZTB.Core.TBExportBase
    {
        public bool IsTB { get; set; } = true;

        public override byte[] ExortEco(string ConnString, string BiaoDuanGuid, string DanWeiGuid, string ProjectType, string BiaoDuanType)
        {
            return Bill.Export(ConnString, BiaoDuanGuid, IsTB ? "TB" : "BD", ProjectType, BiaoDuanType, Bill.IsBidTable);
        }
    }
}

namespace QingDanImport
{
    /// <summary>Reads a tender bill into a project file or check database: the section, the unit works and the tender's lists.</summary>
    public class ZBImport
    {
        public event ProcessHandle importProcess;

        public string DQInfo { get; set; }

        /// <summary>Deletes the tender's rows of the section.</summary>
        public void DelInfo(string BiaoDuanGuid, Database db, DbConnection conn)
        {
            Bill.Delete(db, conn, Bill.IsTenderTable, BiaoDuanGuid, Bill.TenderUnit);
        }

        /// <summary>The bill's rows under the section BiaoDuanGuid and the tender's key ZB001.</summary>
        public void ImportEco(string BiaoDuanGuid, byte[] bts, Database db, DbConnection conn, string XMType, string BiaoDuanType)
        {
            Dictionary<string, string> keys = new Dictionary<string, string> { { "BiaoDuanGuid", BiaoDuanGuid }, { "DanWeiGuid", Bill.TenderUnit }, { "DanWeiName", Bill.TenderUnit } };
            Bill.Import(bts, db, conn, Bill.IsTenderTable, keys, importProcess);
        }
    }

    /// <summary>Reads a bid (or price-ceiling) bill into a check database: the bidder's unit works and lists, with their checked (_OK) copies.</summary>
    public class TBImport
    {
        public event ProcessHandle importProcess;

        public string DQInfo { get; set; }

        /// <summary>Deletes the bidder's rows of the section.</summary>
        public void DelInfo(string BiaoDuanGuid, string DanWeiGuid, Database db, DbConnection conn)
        {
            Bill.Delete(db, conn, Bill.IsBidTable, BiaoDuanGuid, DanWeiGuid);
        }

        /// <summary>The bill's rows under the section BiaoDuanGuid and the bidder DanWeiGuid (DanWeiName).</summary>
        public void ImportEco(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, byte[] bts, Database db, DbConnection conn, string XMType, string BiaoDuanType)
        {
            Dictionary<string, string> keys = new Dictionary<string, string> { { "BiaoDuanGuid", BiaoDuanGuid }, { "DanWeiGuid", DanWeiGuid }, { "DanWeiName", DanWeiName } };
            Bill.Import(bts, db, conn, Bill.IsBidTable, keys, importProcess);
        }
    }
}
