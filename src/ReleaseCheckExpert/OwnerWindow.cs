using System;
using System.Windows.Forms;

namespace ReleaseCheckExpert;

/// <summary>A window known only by its handle, such as Inventor's main frame, as an owner.</summary>
internal sealed class OwnerWindow : IWin32Window {
    public OwnerWindow(IntPtr handle) { Handle = handle; }
    public IntPtr Handle { get; }
}
