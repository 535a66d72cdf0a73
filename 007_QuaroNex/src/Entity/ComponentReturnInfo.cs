/*
 * Nested reply shapes with public settable properties. The top level carries a code string and a
 * data object. That object holds two lists, DLL entries and area entries, and each area entry
 * repeats a DLL entry list under its area code.
 */
using System.Collections.Generic;

namespace QuaroNex.Entity
{
    /// <summary>
    /// 组件平台返回信息；code为"N"时成功
    /// </summary>
    public class ComponentReturnInfo
    {
        public string code { get; set; }
        public ComponentReturnData data { get; set; }
    }

    /// <summary>
    /// 组件平台返回的需升级dll：组件本身的及各区域的
    /// </summary>
    public class ComponentReturnData
    {
        public List<DllReturnInfo> DllInfo { get; set; }
        public List<AreasReturnInfo> areasInfo { get; set; }
    }

    /// <summary>
    /// 需升级的dll：升级包地址及静默ID
    /// </summary>
    public class DllReturnInfo
    {
        public string packageurl { get; set; }
        public string DllSilenceid { get; set; }
    }

    public class AreasReturnInfo
    {
        public string areaCode { get; set; }
        public List<DllReturnInfo> DllInfo { get; set; }
    }
}
