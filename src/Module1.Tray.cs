internal partial class Module1
{
    /// <summary>
    /// Builds a 44-byte submenu: +0 the menu handle (AddItem and ShowPopupMenu read it), +4 the
    /// localizer. No file shows the other 36 bytes; they start zeroed.
    /// </summary>
    internal static unsafe kpm.ui.tray.Submenu* ConstructSubmenu(kpm.ui.tray.Submenu* self, int menu, kpm.ui.tray.Localizer* localizer)
    {
        for (int offset = 8; offset < 44; offset += 4)
        {
            *(int*)((nint)self + offset) = 0;
        }
        *(int*)self = menu;
        *(int*)((nint)self + 4) = (int)localizer;
        return self;
    }

    // A submenu, a recent-account record (52 bytes) and the localizer are plain bytes as far as
    // any file shows: a copy moves the bytes, a destroy frees nothing but, with bit 0 of flags,
    // the object itself.
    internal static unsafe void* DestroySubmenu(kpm.ui.tray.Submenu* self, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            delete(self, 44u);
        }
        return self;
    }

    internal static unsafe kpm.ui.tray.Submenu* CopySubmenu(kpm.ui.tray.Submenu* self, kpm.ui.tray.Submenu* other)
    {
        memmove(self, other, 44u);
        return self;
    }

    internal static unsafe void* DestroyRecentAccountData(kpm.ui.tray.RecentAccountData* self, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            delete(self, 52u);
        }
        return self;
    }

    internal static unsafe void* DestroyLocalizer(kpm.ui.tray.Localizer* self, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            free(self);
        }
        return self;
    }

    internal static unsafe void DestroyRecentAccountVector(std.bks* vector)
    {
        // The vector of recent-account records: each 52-byte record is destroyed, then the storage freed.
        Tidy((std.vector_recent_account_data*)vector);
    }

    internal static unsafe void GrowSubmenuVector(std.vector_submenu* vector, uint count)
    {
        GrowVector(vector, count, 44u);
    }

    internal static unsafe void GrowWStringVector(std.wstring_vector* vector, uint count)
    {
        GrowVector(vector, count, 24u);
    }

    /// <summary>
    /// Makes room for count more elements of size bytes in a vector (+0 first, +4 last, +8 end of
    /// storage): the capacity grows by half, or to what is needed if that is more. Submenus and std
    /// wide strings (inline buffer at +0, nothing points into the object) move by their bytes.
    /// </summary>
    private static unsafe void GrowVector(void* vector, uint count, uint size)
    {
        uint first = *(uint*)vector;
        uint used = (*(uint*)((nint)vector + 4) - first) / size;
        uint capacity = (*(uint*)((nint)vector + 8) - first) / size;
        uint newCapacity = capacity + capacity / 2u;
        if (newCapacity < used + count)
        {
            newCapacity = used + count;
        }
        byte* storage = (byte*)Allocate(newCapacity, size, false);
        if (first != 0u)
        {
            memmove(storage, (void*)first, used * size);
            Deallocate((void*)first, capacity, size);
        }
        *(int*)vector = (int)storage;
        *(int*)((nint)vector + 4) = (int)(storage + used * size);
        *(int*)((nint)vector + 8) = (int)(storage + newCapacity * size);
    }

    /// <summary>
    /// Builds a copy of the std wide string _Val at where, the vector's end.
    /// </summary>
    internal static unsafe void ConstructWStringCopy(std.wstring_allocator* vector, int where, std.wstring* _Val)
    {
        CopyConstructWString((std.wstring*)where, _Val);
    }

    // No file shows the tray icon's members before its flags at +84 and +85: the icon it shows is
    // kept at +80, and the tray icon's own address is its id in the notification area (no window).
    // Refreshing takes the icon out of the notification area (RemoveTrayIcon) and puts it back (AddTrayIcon), so the
    // shell shows it anew.
    internal static unsafe void RemoveTrayIcon(kpm.ui.tray.TrayIcon* trayIcon)
    {
        // NOTIFYICONDATAW, first version (152 bytes): +0 size, +4 window, +8 id, +12 flags, +20 icon.
        byte* data = stackalloc byte[152];
        *(int*)data = 152;
        *(int*)(data + 8) = (int)trayIcon;
        Shell_NotifyIconW(2u, data);
    }

    internal static unsafe void AddTrayIcon(kpm.ui.tray.TrayIcon* trayIcon)
    {
        byte* data = stackalloc byte[152];
        *(int*)data = 152;
        *(int*)(data + 8) = (int)trayIcon;
        // NIF_ICON: the icon at +20 is given.
        *(int*)(data + 12) = 2;
        *(int*)(data + 20) = *(int*)((nint)trayIcon + 80);
        Shell_NotifyIconW(0u, data);
    }
}
