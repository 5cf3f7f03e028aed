using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class Module
{
    public static unsafe void delete(void* block)
    {
        Marshal.FreeHGlobal((IntPtr)block);
    }

    /// <summary>
    /// Raw allocation of numBytes bytes used for tile storage; paired with delete.
    /// </summary>
    public static unsafe void* @new(uint numBytes)
    {
        return (void*)Marshal.AllocHGlobal((int)numBytes);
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
