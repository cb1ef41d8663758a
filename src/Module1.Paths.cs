using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// End of a separator root: a path that starts with two separators (\\server\share, \\?\C:)
    /// has its root skipped by SkipServerShare. Otherwise begin. The compare object is empty; IsPathSeparator is its test.
    /// </summary>
    internal static unsafe char* SkipNetworkRoot(char* begin, char* end, eka.filesystem.detail.bz.NameSeparatorCompare compare)
    {
        if (((nint)end - (nint)begin & -2) >= 4 && IsPathSeparator(*begin) && IsPathSeparator(begin[1]))
        {
            return SkipServerShare(begin, end);
        }
        return begin;
    }

    internal static unsafe char* SkipNetworkRootVariant(char* begin, char* end, eka.filesystem.detail.bz.NameSeparatorCompare compare)
    {
        return SkipNetworkRoot(begin, end, compare);
    }

    /// <summary>
    /// Start of the last component: just after the last separator in [begin, end), or begin when
    /// there is none.
    /// </summary>
    internal static unsafe char* FindAfterLastSeparator(char* begin, char* end, eka.filesystem.detail.bz.NameSeparatorCompare compare)
    {
        for (char* position = end; position != begin; position--)
        {
            if (IsPathSeparator(position[-1]))
            {
                return position;
            }
        }
        return begin;
    }

    /// <summary>
    /// Skips the two leading separators, the server name, one separator and the share name. The
    /// result is the separator after the share, or end. "\\server\share\x" points at "\x".
    /// </summary>
    internal static unsafe char* SkipServerShare(char* begin, char* end)
    {
        char* position = begin + 2;
        while (position != end && !IsPathSeparator(*position))
        {
            position++;
        }
        if (position != end)
        {
            position++;
            while (position != end && !IsPathSeparator(*position))
            {
                position++;
            }
        }
        return position;
    }

    /// <summary>
    /// Erases count chars at offset (both in chars), moving the tail and its terminator down. The
    /// length's top bit is kept.
    /// </summary>
    internal static unsafe void EraseChars(eka.types.basic_string_wchar* path, uint offset, uint count)
    {
        char* data = *(char**)path;
        uint length = (uint)(*(int*)((nint)path + 4) & int.MaxValue);
        memmove(data + offset, data + offset + count, (length - offset - count + 1u) * 2u);
        *(int*)((nint)path + 4) -= (int)count;
    }

    /// <summary>
    /// A network or device root: the path starts with two separators.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasNetworkRoot(eka.types.basic_string_wchar* path)
    {
        char* data = *(char**)path;
        return (*(int*)((nint)path + 4) & int.MaxValue) >= 2 && IsPathSeparator(data[0]) && IsPathSeparator(data[1]);
    }

    /// <summary>
    /// A drive path: "X:" then a separator. The letter is not checked.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasDriveRoot(eka.types.basic_string_wchar* path)
    {
        char* data = *(char**)path;
        return (*(int*)((nint)path + 4) & int.MaxValue) >= 3 && data[1] == ':' && IsPathSeparator(data[2]);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EndsWithSeparator(eka.types.basic_string_wchar* path)
    {
        uint length = (uint)(*(int*)((nint)path + 4) & int.MaxValue);
        return length != 0u && IsPathSeparator((*(char**)path)[length - 1u]);
    }

    /// <summary>
    /// Sets the length (callers only shorten) and writes the terminator. The top bit is kept.
    /// </summary>
    internal static unsafe void SetStringLength(eka.types.basic_string_wchar* path, uint length)
    {
        *(int*)((nint)path + 4) = *(int*)((nint)path + 4) & int.MinValue | (int)length;
        (*(char**)path)[length] = '\0';
    }

    /// <summary>
    /// Appends a separator unless the path already ends with one. A '\0' separator asks for the
    /// native one, '\'; style 2 (Windows) names the same.
    /// </summary>
    internal static unsafe void EnsureTrailingSeparator(eka.types.basic_string_wchar* path, uint style, char separator)
    {
        if (!EndsWithSeparator(path))
        {
            char ch = separator != '\0' ? separator : '\\';
            AppendChars(path, &ch, &ch + 1, default(std.forward_iterator_tag));
        }
    }

    /// <summary>
    /// The shell's lookup: by known-folder id when one is given, otherwise by CSIDL. Returns the
    /// shell's HRESULT; path is assigned only on success.
    /// </summary>
    internal static unsafe int GetShellFolderPath(_GUID* id, int csidl, eka.types.basic_string_wchar* path)
    {
        int result;
        if (id != null)
        {
            char* folder = null;
            result = SHGetKnownFolderPath(id, 0u, null, &folder);
            if (result >= 0)
            {
                AssignCString(folder, path);
            }
            CoTaskMemFree(folder);
        }
        else
        {
            // SHGetFolderPathW writes at most MAX_PATH chars.
            char* buffer = stackalloc char[260];
            result = SHGetFolderPathW(null, csidl, null, 0u, buffer);
            if (result >= 0)
            {
                AssignCString(buffer, path);
            }
        }
        return result;
    }

    /// <summary>
    /// The running program's image path. A result equal to the buffer size means it was cut
    /// short, so the buffer doubles and the call is repeated.
    /// </summary>
    internal static unsafe int QueryStartImagePath(eka.types.basic_string_wchar* path, eka.windows.filesystem.detail.GetStartImagePathImpl impl)
    {
        uint size = 260u;
        while (true)
        {
            char* buffer = (char*)malloc(size * 2u);
            uint length = GetModuleFileNameW(null, buffer, size);
            int result = 0;
            if (length == 0u)
            {
                result = HResultFromWin32(GetLastError());
            }
            else if (length < size)
            {
                AssignChars(path, buffer, length);
            }
            free(buffer);
            if (length != size)
            {
                return result;
            }
            size *= 2u;
        }
    }

    /// <summary>
    /// The image path cut after its last separator, so the folder keeps its trailing '\'.
    /// </summary>
    internal static unsafe int QueryStartDirectory(eka.types.basic_string_wchar* path, eka.windows.filesystem.detail.GetStartDirectoryImpl impl)
    {
        int result = QueryStartImagePath(path, default(eka.windows.filesystem.detail.GetStartImagePathImpl));
        if (result == 0)
        {
            char* data = *(char**)path;
            char* name = FindLastComponent(data, data + (*(int*)((nint)path + 4) & int.MaxValue));
            SetStringLength(path, (uint)((nint)name - (nint)data >> 1));
        }
        return result;
    }
}
