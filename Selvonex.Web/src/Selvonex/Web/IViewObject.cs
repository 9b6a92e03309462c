using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Selvonex.Web
{
    /// <summary>
    /// The COM interface through which a document draws itself into a device context.
    /// </summary>
    [ComImport]
    [Guid("0000010d-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IViewObject
    {
        [PreserveSig]
        int Draw(int dwDrawAspect, int lindex, IntPtr pvAspect, IntPtr ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, ref Rectangle lprcBounds, ref Rectangle lprcWBounds, IntPtr pfnContinue, int dwContinue);
    }
}
