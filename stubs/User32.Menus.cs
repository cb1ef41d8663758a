// Stand-in for user32's popup menus and the desktop window's device context, with gdi32's
// GetDeviceCaps: a menu is a handle to the list of its items (flags, command id, text).
// TrackPopupMenu has no one to click: it returns the command id a test chose beforehand
// (ChosenMenuCommand), or 0 (dismissed) when none was chosen. The screen's logical dpi is 96
// unless a test sets another (ScreenLogicalDpi).
using System;
using System.Collections.Generic;

internal partial class Module1
{
    internal static uint ChosenMenuCommand;
    internal static int ScreenLogicalDpi = 96;
    private static int desktopWindow;

    internal static unsafe int CreatePopupMenu()
    {
        return (int)AddHandle(new List<(uint Flags, uint Id, string Text)>());
    }

    internal static unsafe int AppendMenuW(int menu, uint flags, uint id, char* text)
    {
        List<(uint Flags, uint Id, string Text)> items = HandleObject<List<(uint Flags, uint Id, string Text)>>((void*)menu);
        if (items == null)
        {
            return 0;
        }
        lock (items)
        {
            items.Add((flags, id, text == null ? null : new string(text)));
        }
        return 1;
    }

    /// <summary>
    /// Only an item that is there and neither grayed (1), disabled (2) nor a separator (0x800) can
    /// be chosen. Every caller asks for the command back (TPM_RETURNCMD).
    /// </summary>
    internal static unsafe int TrackPopupMenu(int menu, uint flags, int x, int y, int reserved, HWND__* window, void* rect)
    {
        List<(uint Flags, uint Id, string Text)> items = HandleObject<List<(uint Flags, uint Id, string Text)>>((void*)menu);
        if (items == null || ChosenMenuCommand == 0u)
        {
            return 0;
        }
        lock (items)
        {
            foreach ((uint Flags, uint Id, string Text) item in items)
            {
                if (item.Id == ChosenMenuCommand && (item.Flags & 0x803u) == 0u)
                {
                    return (int)item.Id;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// The desktop window: one handle, made the first time it is asked for.
    /// </summary>
    internal static unsafe HWND__* GetDesktopWindow()
    {
        lock (handleTable)
        {
            if (desktopWindow == 0)
            {
                desktopWindow = (int)AddHandle(new object());
            }
        }
        return (HWND__*)desktopWindow;
    }

    /// <summary>
    /// A device context is a handle that names the window it was taken from.
    /// </summary>
    internal static unsafe HDC__* GetDC(HWND__* window)
    {
        return (HDC__*)AddHandle((IntPtr)window);
    }

    internal static unsafe int ReleaseDC(HWND__* window, HDC__* dc)
    {
        return HandleObject<object>(dc) is IntPtr owner && owner == (IntPtr)window ? CloseHandle(dc) : 0;
    }

    /// <summary>
    /// LOGPIXELSY (90), the only index asked for: the screen's logical dpi.
    /// </summary>
    internal static unsafe int GetDeviceCaps(HDC__* dc, int index)
    {
        return index == 90 ? ScreenLogicalDpi : 0;
    }
}
