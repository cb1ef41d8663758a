using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Takes and dispatches every message queued for the thread. Taking WM_QUIT (18) returns false,
    /// which ends RunMessageLoop; an emptied queue returns true, and the loop waits again.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DispatchPendingMessages(kpm.ui.MessageLoop* loop)
    {
        // An MSG is 28 bytes: +0 hwnd, +4 message, +8 wParam, +12 lParam, +16 time, +20 point.
        byte* msg = stackalloc byte[28];
        while (PeekMessageW(msg, null, 0u, 0u, 1u) != 0)
        {
            if (*(int*)((nint)msg + 4) == 18)
            {
                return false;
            }
            DispatchMessageW(msg);
        }
        return true;
    }
}
