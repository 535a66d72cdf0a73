namespace NetFwTypeLib
{
    /// <summary>
    /// Stand-in declaration of the Windows firewall COM policy interface (HNetCfg.FwMgr), which
    /// INetFwMgr.LocalPolicy returns; like the others beside it an embedded interop type. The tool
    /// calls none of its members, so none are declared.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("D46D2478-9AC9-4008-9DC7-5563CE5536CC")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface INetFwPolicy
    {
    }
}
