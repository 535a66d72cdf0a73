namespace AlvorioWinLib.Common.Entity
{
    /// <summary>A menu module of the client, known by its code (M_NewFile, M_OpenFile ...).</summary>
    public class EpModule
    {
        public string ModuleCode { get; set; }
    }
}
