namespace TorveRex.Bizlogic.Profile
{
    /// <summary>
    /// 表示处理 Profile 的 Changed 事件的方法。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ProfileChangedHandler(object sender, ProfileChangedArgs e);
}
