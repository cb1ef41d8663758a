using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Closes the handle the holder keeps (+0) and zeroes it. A zero handle is skipped; a failed
    /// close is converted from GetLastError.
    /// </summary>
    internal static unsafe int CloseEventHandle(eka.detail.WaitableHandleHolder* handle)
    {
        int result = 0;
        int value = *(int*)handle;
        if (value != 0 && CloseHandle(value) == 0)
        {
            result = HResultFromWin32(GetLastError());
        }
        *(int*)handle = 0;
        return result;
    }

    /// <summary>
    /// Whether the object behind a count block is still alive: its use count (+4) is not 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasUseReferences(uint count)
    {
        return *(int*)((nint)count + 4) != 0;
    }

    /// <summary>
    /// Releases the connection's slot: the shared pointer at +16 (object) and +20 (count block) is
    /// cleared and its reference dropped. The lock shows no members, so the slot goes here rather
    /// than into the lock's garbage.
    /// </summary>
    internal static unsafe void ReleaseConnectionSlot(boost.signals2.detail.connection_body_base* body, boost.signals2.detail.garbage_collecting_lock* lock_arg)
    {
        uint count = *(uint*)((nint)body + 20);
        *(int*)((nint)body + 16) = 0;
        *(int*)((nint)body + 20) = 0;
        if (count != 0u)
        {
            ReleaseUseReference(count);
        }
    }

    /// <summary>
    /// A connection is a weak pointer to its body: +0 object, +4 count block. Destroying it drops
    /// the weak count (+8); at 0 the block is freed.
    /// </summary>
    internal static unsafe void DestroyConnection(boost.weak_ptr_connection_body* connection)
    {
        ReleaseWeakReference(*(int*)((nint)connection + 4));
    }
}
