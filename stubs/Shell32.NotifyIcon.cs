// Stand-in for shell32's notification area (Shell_NotifyIconW): it keeps, for each window and id,
// the icon it was given, so a test can see what the tray shows.
using System.Collections.Generic;

internal partial class Module1
{
    internal static readonly Dictionary<(int Window, uint Id), int> NotificationArea = new Dictionary<(int Window, uint Id), int>();

    /// <summary>
    /// NIM_ADD (0) adds an icon that is not there yet, NIM_DELETE (2) takes one away; either
    /// returns 0 when it can't. NOTIFYICONDATAW: +4 window, +8 id, +12 flags (NIF_ICON 2), +20 icon.
    /// </summary>
    internal static unsafe int Shell_NotifyIconW(uint message, void* data)
    {
        (int Window, uint Id) key = (*(int*)((nint)data + 4), *(uint*)((nint)data + 8));
        lock (NotificationArea)
        {
            if (message == 0u)
            {
                if (NotificationArea.ContainsKey(key))
                {
                    return 0;
                }
                NotificationArea[key] = (*(uint*)((nint)data + 12) & 2u) != 0u ? *(int*)((nint)data + 20) : 0;
                return 1;
            }
            if (message == 2u)
            {
                return NotificationArea.Remove(key) ? 1 : 0;
            }
        }
        return 0;
    }
}
