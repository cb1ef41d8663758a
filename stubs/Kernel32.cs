// Stand-in for kernel32's handles and last error: a handle is a small number in a table of
// managed objects (events, files, searches, mutexes, menus, windows), and GetLastError is kept
// per thread. The other kernel32 and user32 stand-ins build on these.
using System;
using System.Collections.Generic;

internal partial class Module1
{
    private static readonly Dictionary<int, object> handleTable = new Dictionary<int, object>();
    private static int lastHandle;

    [ThreadStatic]
    private static uint lastError;

    internal static uint GetLastError()
    {
        return lastError;
    }

    internal static void SetLastError(uint error)
    {
        lastError = error;
    }

    /// <summary>
    /// Enters a managed object in the handle table and returns its handle (a multiple of 4, never 0).
    /// </summary>
    internal static unsafe void* AddHandle(object target)
    {
        lock (handleTable)
        {
            lastHandle += 4;
            handleTable[lastHandle] = target;
            return (void*)lastHandle;
        }
    }

    /// <summary>
    /// The object behind a handle, or null (and ERROR_INVALID_HANDLE) when there is none of type T.
    /// </summary>
    internal static unsafe T HandleObject<T>(void* handle) where T : class
    {
        object target;
        lock (handleTable)
        {
            handleTable.TryGetValue((int)handle, out target);
        }
        if (target is T typed)
        {
            return typed;
        }
        SetLastError(6u);
        return null;
    }

    internal static unsafe int CloseHandle(void* handle)
    {
        object target;
        lock (handleTable)
        {
            if (!handleTable.TryGetValue((int)handle, out target))
            {
                SetLastError(6u);
                return 0;
            }
            handleTable.Remove((int)handle);
        }
        (target as IDisposable)?.Dispose();
        return 1;
    }

    internal static unsafe int CloseHandle(uint handle)
    {
        return CloseHandle((void*)handle);
    }

    internal static unsafe int CloseHandle(int handle)
    {
        return CloseHandle((void*)handle);
    }
}
