/*
 * Plain data holder with no behaviour of its own: every member is an auto-property with a public
 * get and set, so it keeps whatever values its filler assigns, with no checks or defaults. Every
 * member is a string except ID and IsZGYS, which are ints.
 */
namespace TorveRex.Bizlogic.Entities
{
    /// <summary>工程基本信息：工程库 ProjectInfor 表的一行（ID=1）</summary>
    public class ProjectInfor
    {
        public int ID { get; set; }
        public string XiangMuMC { get; set; }
        public string XiangMuBM { get; set; }
        /// <summary>工程编号（标段编号）</summary>
        public string GCBH { get; set; }
        /// <summary>工程名称（标段名称）</summary>
        public string GCMC { get; set; }
        public string JSDW { get; set; }
        public string ZBDL { get; set; }
        public string AreaName { get; set; }
        public string XMType { get; set; }
        public string BiaoDuanType { get; set; }
        public string UseZBTempCode { get; set; }
        public string UseZBTempName { get; set; }
        public string DBVersion { get; set; }
        /// <summary>1 为资格预审</summary>
        public int IsZGYS { get; set; }
        /// <summary>
        /// Text, unlike the int IsZGYS above, so any test against it is a string comparison.
        /// </summary>
        public string IsZGHS { get; set; }
        public string BanBenHao { get; set; }
        public string UseZBFileGuid { get; set; }
        /// <summary>
        /// Kept as text; nothing here parses or checks it as a date.
        /// </summary>
        public string CreateDate { get; set; }
        public string TechAB { get; set; }
        public string TechPFLX { get; set; }
        public string ZBMoBanFileName { get; set; }
        public string ZBQDFileName { get; set; }
        public string ZBQDPDFFileName { get; set; }
        public string ZBDYFileName { get; set; }
        public string CreateGuid { get; set; }
        public string PlatFormCode { get; set; }
        public string ZBFileCAType { get; set; }
        public string DanWeType { get; set; }
        public string FetchHuiYuanInfoDate { get; set; }
        public string TBDW { get; set; }
        /// <summary>水印图片</summary>
        public string WaterPath { get; set; }
    }
}
