using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class Module
{
    public static unsafe void delete(void* p0)
    {
        Marshal.FreeHGlobal((IntPtr)p0);
    }

    /// <summary>
    /// Raw allocation of p0 bytes used for tile storage; paired with delete.
    /// </summary>
    public static unsafe void* @new(uint p0)
    {
        return (void*)Marshal.AllocHGlobal((int)p0);
    }

    public static uint _WinMainCRTStartup()
    {
        WinMain();

        return 0;
    }

    public static void WinMain()
    {
        Application.Run(new MemGameMainForm());
    }

    [STAThread]
    public static int Main()
    {
        return (int)_WinMainCRTStartup();
    }
}
