namespace RalroTec.Properties
{
    /// <summary>
    /// The tool's resources (RalroTecResources.resx, built into this assembly as RalroTec.Properties.Resources,
    /// beside TorveRex.Bizlogic.Properties.Resources, since BasicDB and MsgTips read them from here).
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("RalroTec.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>The areas (ArrayOfArea/Area) of BasicDB.GetdvAreaSouse.</summary>
        internal static string Area
        {
            get { return ResourceManager.GetString("Area"); }
        }
    }
}
