using System;
using System.Windows.Forms;

/// <summary>The owner of the upgrade's dialogs: a window given by its handle (the setup's window).</summary>
internal sealed class ownerFormClass : IWin32Window
{
    private IntPtr handle = IntPtr.Zero;

    public IntPtr Handle
    {
        get { return handle; }
        set { handle = value; }
    }
}
