// Stand-in for stdole.IPictureDisp (OLE Automation, stdole.dll): the picture type that the
// Inventor add-in casts an icon to before handing it to ClientNodeResources.Add.
using System.Runtime.InteropServices;

namespace stdole
{
    [Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
    public interface IPictureDisp
    {
    }
}
