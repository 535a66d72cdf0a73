/*
 * Declares COM interop interfaces for the Windows Firewall API, so managed code can read and edit
 * the list of applications allowed through the firewall. INetFwMgr exposes the local policy, from
 * which a caller reaches an INetFwAuthorizedApplications collection. Each item in that collection
 * is an INetFwAuthorizedApplication that pairs a display name with an executable path and an
 * on/off flag. Every member carries DispId and marshaling attributes so the runtime can forward
 * calls to the native COM object; none has a managed body.
 */
namespace NetFwTypeLib
{
    /// <summary>
    /// The Guid must equal the native interface id. ComImport together with TypeIdentifier lets
    /// this local declaration stand in as the interop type.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("B5E64FFA-C2C5-444E-A301-FB5E00018050")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface INetFwAuthorizedApplication
    {
        /// <summary>
        /// Display name of the authorized application entry, passed to and from COM as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(1)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(1)]
            [param: System.Runtime.InteropServices.In]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Full path of the executable the entry applies to; Remove on the collection looks entries
        /// up by this same path.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        string ProcessImageFileName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(2)]
            [param: System.Runtime.InteropServices.In]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Whether the entry is in effect, read and written as a plain bool under its own dispatch
        /// id.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        bool Enabled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(6)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(6)]
            [param: System.Runtime.InteropServices.In]
            set;
        }
    }

    /// <summary>
    /// Collection of authorized applications. Implementing IEnumerable lets callers foreach over
    /// it, with items arriving as objects to cast to INetFwAuthorizedApplication.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("644EFD52-CCF9-486C-97A2-39F352570B30")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface INetFwAuthorizedApplications : System.Collections.IEnumerable
    {
        /// <summary>
        /// Adds an entry the caller has built; the object is passed as a COM interface pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(2)]
        void Add([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] INetFwAuthorizedApplication app);
        
        /// <summary>
        /// Removes the entry whose executable path equals the given string, not the one matching a
        /// display name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(3)]
        void Remove([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string imageFileName);
        
        /// <summary>
        /// DispId -4 is the standard COM new-enumerator id. The custom marshaler wraps the returned
        /// native enumerator as a .NET IEnumerator so foreach works.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Entry point of the firewall manager; its Guid and dispatch ids must match the native type
    /// for calls to bind.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("F7898AF5-CAC4-4632-A2EC-DA06E5111AF2")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface INetFwMgr
    {
        /// <summary>
        /// Read-only access to the current local policy; there is no setter, so the policy object
        /// is fetched here and changed through its own members.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        INetFwPolicy LocalPolicy
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispId(1)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
}
