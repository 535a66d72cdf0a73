/*
 * Declares an attribute that carries one required code, XSDCode, and five optional string settings
 * as read-write properties, plus four alias properties that read and write the same backing
 * values.
 */
using System;

namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 标书区域归属
    /// </summary>
    public class AreaIdentAttribute : Attribute
    {
        /// <summary>
        /// Only XSDCode must be given. The other five default to empty strings rather than null, so
        /// a reader never sees null for an omitted setting.
        /// </summary>
        public AreaIdentAttribute(string XSDCode, string SoftDQInfo = "", string AreaName = "", string ProjectType = "", string BiaoDuanType = "", string UseZBTempCode = "")
        {
            this.XSDCode = XSDCode;
            this.SoftDQInfo = SoftDQInfo;
            this.AreaName = AreaName;
            this.ProjectType = ProjectType;
            this.BiaoDuanType = BiaoDuanType;
            this.UseZBTempCode = UseZBTempCode;
        }

        public string XSDCode { get; set; }
        public string SoftDQInfo { get; set; }
        public string AreaName { get; set; }
        public string ProjectType { get; set; }
        public string BiaoDuanType { get; set; }
        public string UseZBTempCode { get; set; }

        // Another version's names for the same fields, used as named arguments by some regions.
        public string DQCAName { get { return AreaName; } set { AreaName = value; } }
        public string WaterMarkType { get { return ProjectType; } set { ProjectType = value; } }
        public string JAName { get { return BiaoDuanType; } set { BiaoDuanType = value; } }
        public string ToolType { get { return UseZBTempCode; } set { UseZBTempCode = value; } }
    }
}
