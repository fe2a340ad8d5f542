/*
 * Declares a COM work point reached through IDispatch by dispatch id. Point reads its location,
 * and SetFixed moves it to a given point.
 */
namespace Inventor
{
    /// <summary>
    /// Object defining a WorkPoint.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("28DD48C9-8D70-11D4-8DDE-0010B541CAA8")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface WorkPoint
    {

        /// <summary>
        /// Property that returns the Inventor.Point object. (read- only)
        /// </summary>
        Inventor.Point Point
        {
            // The location comes back as an interface pointer that is wrapped for the caller.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            [System.Runtime.InteropServices.DispIdAttribute(83893512)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }


        /// <summary>
        /// The new location is passed in only, as an interface pointer, and nothing is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Runtime.InteropServices.DispIdAttribute(83893521)]
        void SetFixed(
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            Inventor.Point Point);
    }
}
