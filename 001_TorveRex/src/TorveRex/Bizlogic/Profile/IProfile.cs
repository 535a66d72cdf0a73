using System;
using System.Data;

namespace TorveRex.Bizlogic.Profile
{
    /// <summary>
    /// 提供对配置执行读写的功能。
    /// </summary>
    public interface IProfile : IReadOnlyProfile, ICloneable
    {
        /// <summary>
        /// 获取或设置配置的名称。
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 获取配置的默认名称。
        /// </summary>
        string DefaultName { get; }

        /// <summary>
        /// 获取或设置配置是否为只读。
        /// </summary>
        bool ReadOnly { get; set; }

        /// <summary>
        /// 设置配置的值。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="entry"></param>
        /// <param name="value"></param>
        void SetValue(string section, string entry, object value);

        /// <summary>
        /// 移除配置项。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="entry"></param>
        void RemoveEntry(string section, string entry);

        /// <summary>
        /// 移除配置节。
        /// </summary>
        /// <param name="section"></param>
        void RemoveSection(string section);

        /// <summary>
        /// 设置配置的 <see cref="DataSet" />
        /// </summary>
        /// <param name="ds"></param>
        void SetDataSet(DataSet ds);

        /// <summary>
        /// 创建当前配置的只读副本。
        /// </summary>
        /// <returns>当前配置的只读副本。</returns>
        IReadOnlyProfile CloneReadOnly();

        /// <summary>
        /// Splitting reads from writes lets any IProfile be passed where only IReadOnlyProfile is
        /// needed. CloneReadOnly returns the narrower view.
        /// </summary>
        event ProfileChangingHandler Changing;

        event ProfileChangedHandler Changed;
    }
}
