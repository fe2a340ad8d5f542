namespace Inventor
{
    /// <summary>
    /// Object defining a set of work points.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("28DD48C7-8D70-11D4-8DDE-0010B541CAA8")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Reflection.DefaultMember("Item")]
    public interface WorkPoints : System.Collections.IEnumerable
    {

        /// <summary>
        /// Adds a work point at the given location and returns it. Construction is optional and
        /// defaults to false when omitted.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(83893254)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        WorkPoint AddFixed([System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Inventor.Point Point, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValue(false)] bool Construction);
    }
}
