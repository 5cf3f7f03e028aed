using System.Windows.Forms;

internal class Module
{
    extern public static unsafe void delete(void* p0);

    /// <summary>
    /// Raw allocation of p0 bytes used for tile storage; paired with delete.
    /// </summary>
    extern public static unsafe void* @new(uint p0);

    extern public static uint _WinMainCRTStartup();

    public static void WinMain()
    {
        Application.Run(new MemGameMainForm());
    }
}
