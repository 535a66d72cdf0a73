namespace TorveRex.Bizlogic.Profile
{
    /// <summary>
    /// 指示 Profile 的变更类型。
    /// </summary>
    public enum ProfileChangeType
    {
        /// <summary>
        /// 表示 Profile 的名称的变更。
        /// </summary>
        Name,

        /// <summary>
        /// 表示 Profile 的可读/可写状态的变更。
        /// </summary>
        ReadOnly,

        /// <summary>
        /// 表示设置配置项的值的变更。
        /// </summary>
        SetValue,

        /// <summary>
        /// 表示移除配置项的值的变更。
        /// </summary>
        RemoveEntry,

        /// <summary>
        /// 表示移除配置节的变更。
        /// </summary>
        RemoveSection,

        /// <summary>
        /// 表示其他类型的变更。
        /// </summary>
        Other,
    }
}
