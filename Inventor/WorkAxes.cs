namespace Inventor
{
    /// <summary>
    /// Object defining work axes collection class.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("28DD48B5-8D70-11D4-8DDE-0010B541CAA8")]
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Reflection.DefaultMember("Item")]
    public interface WorkAxes : System.Collections.IEnumerable
    {

        /// <summary>
        /// Adds a work axis through the given point along the given direction and returns the new
        /// axis. Construction is optional and defaults to false when omitted.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(83890951)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        WorkAxis AddFixed([System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Inventor.Point Point, [System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Inventor.UnitVector Axis, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValue(false)] bool Construction);

    }
}
