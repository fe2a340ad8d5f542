namespace Inventor
{
    /// <summary>
    /// Object defining a WorkPlane.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("46785C3D-7F4A-11D4-8DDB-0010B541CAA8")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface WorkPlane
    {

        /// <summary>
        /// Property that returns the infinite Inventor.Plane object. (read
        /// only)
        /// </summary>
        Inventor.Plane Plane
        {
            // Reads the plane geometry as an infinite plane. The dispatch ID must match the
            // application's type library, since calls are bound by that number rather than by
            // name.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            [System.Runtime.InteropServices.DispIdAttribute(83887625)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
}
