/*
 * A plain settable bag of project values: six string properties and the IsHaveNode map. Nothing
 * here fills or checks them, and IsHaveNode stays null until it is assigned.
 */
using System.Collections.Generic;

namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 工程信息：GetInstance 按设置填写，各地区类读取
    /// </summary>
    public class ProjectInfor
    {
        public string AreaName { get; set; }
        public string XMType { get; set; }
        public string BiaoDuanType { get; set; }
        public string UseZBTempCode { get; set; }
        public string UseZBFileGuid { get; set; }
        public string GCBH { get; set; }
        /// <summary>
        /// 招标清单中各定位节点是否存在（节点键 → 值）
        /// </summary>
        public Dictionary<string, string> IsHaveNode { get; set; }
    }
}
