using eka.file_flags;

internal partial class Module1
{
    /// <summary>
    /// Read and Write give GENERIC_READ (0x80000000) and GENERIC_WRITE (0x40000000).
    /// </summary>
    internal static uint ConvertToDesiredAccess(AccessMode accessMode)
    {
        uint access = 0u;
        if ((accessMode & AccessMode.Read) != 0)
        {
            access |= 0x80000000u;
        }
        if ((accessMode & AccessMode.Write) != 0)
        {
            access |= 0x40000000u;
        }
        return access;
    }

    /// <summary>
    /// The share bits give FILE_SHARE_READ 1, FILE_SHARE_WRITE 2 and FILE_SHARE_DELETE 4.
    /// </summary>
    internal static uint ConvertToShareMode(AccessMode accessMode)
    {
        uint share = 0u;
        if ((accessMode & AccessMode.ShareRead) != 0)
        {
            share |= 1u;
        }
        if ((accessMode & AccessMode.ShareWrite) != 0)
        {
            share |= 2u;
        }
        if ((accessMode & AccessMode.ShareDelete) != 0)
        {
            share |= 4u;
        }
        return share;
    }

    /// <summary>
    /// FILE_ATTRIBUTE_NORMAL (0x80) with FILE_FLAG_WRITE_THROUGH (0x80000000) and
    /// FILE_FLAG_DELETE_ON_CLOSE (0x04000000) as asked.
    /// </summary>
    internal static uint ConvertToFileAttributes(FileFlags flags)
    {
        uint attributes = 0x80u;
        if ((flags & FileFlags.WriteThrough) != 0)
        {
            attributes |= 0x80000000u;
        }
        if ((flags & FileFlags.DeleteOnClose) != 0)
        {
            attributes |= 0x04000000u;
        }
        return attributes;
    }

    /// <summary>
    /// The file object holds its handle at +0; INVALID_HANDLE_VALUE (-1) was never opened. The
    /// object is left holding -1.
    /// </summary>
    internal static unsafe void CloseFileHandle(eka.detail.FileHandleHolder* self)
    {
        int handle = *(int*)self;
        if (handle != -1)
        {
            CloseHandle(handle);
        }
        *(int*)self = -1;
    }

    // The walk stack is a deque of FileFind pointers: +0 container proxy, +4 map (block
    // pointers), +8 map size, +12 offset of the first element, +16 count. A block holds 4.

    /// <summary>
    /// The slot of the last element. Callers check the count first.
    /// </summary>
    internal static unsafe eka.filesystem.FileFind** DequeBack(std.deque_file_find_ptr* stack)
    {
        uint index = (uint)(*(int*)((nint)stack + 12) + *(int*)((nint)stack + 16) - 1);
        uint block = index / 4u;
        uint mapSize = (uint)(*(int*)((nint)stack + 8));
        if (mapSize <= block)
        {
            block -= mapSize;
        }
        return (eka.filesystem.FileFind**)(*(int*)(*(int*)((nint)stack + 4) + (int)block * 4)) + index % 4u;
    }

    internal static unsafe eka.filesystem.FileFind** StackTop(std.deque_file_find_ptr* stack)
    {
        return DequeBack(stack);
    }

    /// <summary>
    /// Drops the last element (a plain pointer, nothing to destroy); an empty deque starts again
    /// at offset 0.
    /// </summary>
    internal static unsafe void PopBack(std.deque_file_find_ptr* stack)
    {
        if (*(int*)((nint)stack + 16) != 0 && --*(int*)((nint)stack + 16) == 0)
        {
            *(int*)((nint)stack + 12) = 0;
        }
    }

    /// <summary>
    /// Closes and frees every open search from the top down, then frees the blocks, the map and
    /// the container proxy.
    /// </summary>
    internal static unsafe void DestroyFindStack(eka.filesystem.FileWalker.Stack* self)
    {
        while (*(int*)((nint)self + 16) != 0)
        {
            PopSearch(self);
        }
        int map = *(int*)((nint)self + 4);
        uint mapSize = (uint)(*(int*)((nint)self + 8));
        for (uint block = mapSize; block > 0u; block--)
        {
            int storage = *(int*)(map + (int)(block - 1u) * 4);
            if (storage != 0)
            {
                Deallocate(storage, 4u, 4u);
            }
        }
        if (map != 0)
        {
            Deallocate(map, mapSize, 4u);
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        FreeContainerProxy((std.deque_base_file_find_ptr*)self);
    }

    /// <summary>
    /// 0 when the path names an existing file or directory, otherwise the converted Win32 error.
    /// The std string holds its chars inline below capacity 8.
    /// </summary>
    internal static unsafe int CheckPathExists(std.wstring* path)
    {
        char* chars = 8u <= (uint)(*(int*)((nint)path + 20)) ? *(char**)path : (char*)path;
        if (GetFileAttributesW(chars) == uint.MaxValue)
        {
            return HResultFromWin32(GetLastError());
        }
        return 0;
    }
}
