namespace GalneNix.Properties
{
    /// <summary>
    /// The tool's table configuration: TableInfo (ConvertConfig/DQInfo/Config/Table/Cell) and the schemas of the
    /// table list (TableInfoXSD) and of a table's header cells (TableStructXSD) read from it.
    /// </summary>
    internal class Resources
    {
        static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("GalneNix.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string TableInfo { get { return ResourceManager.GetString("TableInfo"); } }
        internal static string TableInfoXSD { get { return ResourceManager.GetString("TableInfoXSD"); } }
        internal static string TableStructXSD { get { return ResourceManager.GetString("TableStructXSD"); } }
    }
}
