/*
 * Declares a COM work axis that clients reach through IDispatch, so each member is called by its
 * dispatch id rather than by vtable slot. Line reads the axis as an infinite line, and SetFixed
 * redefines it from a point and a direction.
 */
namespace Inventor
{
    /// <summary>
    /// Object defining a WorkAxis.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("28DD48B7-8D70-11D4-8DDE-0010B541CAA8")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface WorkAxis
    {

        /// <summary>
        /// Property that returns the infinite Inventor.Line object (read
        /// only)
        /// </summary>
        Inventor.Line Line
        {
            // The returned interface pointer is marshaled as an interface, so the caller receives
            // a wrapper object for the line.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            [System.Runtime.InteropServices.DispIdAttribute(83891208)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }


        /// <summary>
        /// Both arguments are passed in only, as interface pointers. The axis is redefined from a
        /// point and a unit direction, and nothing is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [System.Runtime.InteropServices.DispIdAttribute(83891218)]
        void SetFixed(
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
Inventor.Point Point,
            [System.Runtime.InteropServices.InAttribute()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
Inventor.UnitVector Axis);

    }
}
