/*
 * Mutable record pairing a prefecture guid and name with two lists, one of DllInfo and one of
 * AreasInfo; each property reads and writes its backing field directly, with no checks.
 */
using System.Collections.Generic;

namespace QuaroNex.Entity
{
    public class CurQDDllInfo
    {
        /// <summary>
        /// 版本市县级guid
        /// </summary>
        private string _prefectureGuid;
        /// <summary>
        /// 版本市县级guid
        /// </summary>
        public string prefectureGuid
        {
            get { return _prefectureGuid; }
            set { _prefectureGuid = value; }
        }
        /// <summary>
        /// 版本市县级名称
        /// </summary>
        private string _prefectureName;
        /// <summary>
        /// 版本市县级名称
        /// </summary>
        public string prefectureName
        {
            get { return _prefectureName; }
            set { _prefectureName = value; }
        }
        /// <summary>
        /// 组件本身的dll列表
        /// </summary>
        private List<DllInfo> _DllInfo;
        /// <summary>
        /// 组件本身的dll列表
        /// </summary>
        public List<DllInfo> DllInfo
        {
            get { return _DllInfo; }
            set { _DllInfo = value; }
        }
        /// <summary>
        /// 区域列表
        /// </summary>
        private List<AreasInfo> _areasInfo;
        /// <summary>
        /// 区域列表
        /// </summary>
        public List<AreasInfo> areasInfo
        {
            // Returns the stored list reference itself, so items added or removed through it
            // change this object's contents.
            get { return _areasInfo; }
            set { _areasInfo = value; }
        }
    }
}
