using System;
using System.Data;

namespace TorveRex.Bizlogic.Profile
{
    /// <summary>
    /// 提供对配置执行读操作的功能。
    /// </summary>
    public interface IReadOnlyProfile : ICloneable
    {
        /// <summary>
        /// 获取配置的名称。
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 获取配置项的值。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        object GetValue(string section, string entry);

        /// <summary>
        /// 获取配置项的值。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="entry"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        string GetValue(string section, string entry, string defaultValue);

        /// <summary>
        /// 获取配置项的值。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="entry"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        int GetValue(string section, string entry, int defaultValue);

        /// <summary>
        /// 获取配置项的值。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="entry"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        double GetValue(string section, string entry, double defaultValue);

        /// <summary>
        /// 获取配置项的值。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="entry"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        bool GetValue(string section, string entry, bool defaultValue);

        /// <summary>
        /// 判定配置项是否存在。
        /// </summary>
        /// <param name="section"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        bool HasEntry(string section, string entry);

        /// <summary>
        /// 判定配置节是否存在。
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        bool HasSection(string section);

        /// <summary>
        /// 获取指定配置节的配置项。
        /// </summary>
        /// <param name="section">配置节</param>
        string[] GetEntryNames(string section);

        /// <summary>
        /// 获取所有配置节。
        /// </summary>
        string[] GetSectionNames();

        /// <summary>
        /// 获取配置的 <see cref="DataSet" />
        /// </summary>
        /// <returns></returns>
        DataSet GetDataSet();
    }
}
