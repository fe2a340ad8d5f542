namespace Inventor
{
    /// <summary>
    /// Object defining a set of WorkPlanes.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("46785C3B-7F4A-11D4-8DDB-0010B541CAA8")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface WorkPlanes : System.Collections.IEnumerable
    {

        /// <summary>
        /// Adds a plane with its origin at OriginPoint, oriented by XAxis and YAxis, both unit
        /// vectors. Construction is optional and defaults to false.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(83887881)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        WorkPlane AddFixed([System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Inventor.Point OriginPoint, [System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Inventor.UnitVector XAxis, [System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Inventor.UnitVector YAxis, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValue(false)] bool Construction);

        WorkPlane this[object Index] { get; }
    }
}
