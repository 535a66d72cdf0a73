/*
 * Plain data shapes: DllInfo carries three strings for one DLL, and AreasInfo groups a list of
 * DllInfo under an area code.
 */
using System.Collections.Generic;

namespace QuaroNex.Entity
{
    /// <summary>
    /// 组件dll信息（请求组件平台时上报）
    /// </summary>
    public class DllInfo
    {
        /// <summary>dll文件名称</summary>
        public string DllName { get; set; }
        /// <summary>dll文件版本</summary>
        public string DllVersion { get; set; }
        /// <summary>dll静默ID</summary>
        public string DllSilenceid { get; set; }
    }

    /// <summary>
    /// 区域及其dll列表
    /// </summary>
    public class AreasInfo
    {
        /// <summary>区域编码（区域文件夹名）</summary>
        public string areaCode { get; set; }
        /// <summary>
        /// This stays null until assigned, because nothing here creates the list.
        /// </summary>
        public List<DllInfo> DllInfo { get; set; }
    }
}
