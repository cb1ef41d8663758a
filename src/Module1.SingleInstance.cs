using System.Runtime.InteropServices;
using System.Threading;

// The duplicate process manager (60 bytes): +0 set while a hand-over is being taken (NotifyHandOverState), +4 the
// shared block, +8 the window, +12 the guard and +16 its shared count (sp_counted_impl_process_guard), +20 the check's state
// (1 checking, 2 asked to stop, 0 stopped), +24 the last command line taken (a C heap text),
// +28 set while this copy holds the hand-over channel, +56 the interprocess messaging (ConstructMessagingPointer). No
// function reads +32 to +55; they stay zero.
// The shared block is the view of a named mapping that every copy of the application opens:
// +0 set while a running instance takes hand-overs, +4 signals not yet taken, +8 the hand-over
// channel (0 free, 1 taken by a copy that writes, 2 written), +12 the command line's length,
// +16 its characters.
internal partial class Module1
{
    private const uint SharedBlockSize = 65536u;

    // The characters that fit after the block's 16-byte head.
    private const uint HandOverCapacity = (SharedBlockSize - 16u) / 2u;

    // The counted blocks' vtables (dtor, dispose, destroy, get_deleter, get_local_deleter,
    // get_untyped_deleter). ReleaseUseReference frees a block itself, so no dtor or destroy is called.
    private static unsafe int* guardCountTable;
    private static unsafe int* sharedBlockCountTable;

    /// <summary>
    /// Makes the manager for the application's window: the named mapping, held by the guard, and
    /// its view, held by the messaging through a shared count (sp_counted_impl_mapped_view).
    /// </summary>
    internal static unsafe void ConstructDuplicateProcessManager(kpm.DuplicateProcessManager* dpm, HWND__* window)
    {
        if (guardCountTable == null)
        {
            guardCountTable = (int*)calloc(6u, 4u);
            guardCountTable[1] = (int)(delegate*<boost.detail.sp_counted_impl_process_guard*, void>)&Dispose;
            guardCountTable[3] = (int)(delegate*<boost.detail.sp_counted_impl_process_guard*, type_info*, void*>)&GetDeleter;
            guardCountTable[4] = (int)(delegate*<boost.detail.sp_counted_impl_process_guard*, type_info*, void*>)&GetLocalDeleter;
            guardCountTable[5] = (int)(delegate*<boost.detail.sp_counted_impl_process_guard*, void*>)&GetUntypedDeleter;
            sharedBlockCountTable = (int*)calloc(6u, 4u);
            sharedBlockCountTable[1] = (int)(delegate*<boost.detail.sp_counted_impl_mapped_view*, void>)&Dispose;
            sharedBlockCountTable[3] = (int)(delegate*<boost.detail.sp_counted_impl_mapped_view*, type_info*, void*>)&GetDeleter;
            sharedBlockCountTable[4] = (int)(delegate*<boost.detail.sp_counted_impl_mapped_view*, type_info*, void*>)&GetLocalDeleter;
            sharedBlockCountTable[5] = (int)(delegate*<boost.detail.sp_counted_impl_mapped_view*, void*>)&GetUntypedDeleter;
        }
        for (int offset = 0; offset < 60; offset += 4)
        {
            *(int*)((nint)dpm + offset) = 0;
        }
        *(HWND__**)((nint)dpm + 8) = window;
        void* mapping;
        fixed (char* name = "kpm.DuplicateProcessManager")
        {
            // INVALID_HANDLE_VALUE: the paging file; PAGE_READWRITE.
            mapping = CreateFileMappingW((void*)-1, null, 4u, 0u, SharedBlockSize, name);
        }
        // The guard is 4 bytes: the mapping's handle.
        int* guard = (int*)malloc(4u);
        *guard = (int)mapping;
        *(int**)((nint)dpm + 12) = guard;
        *(int**)((nint)dpm + 16) = NewSharedCount(guardCountTable, guard);
        // FILE_MAP_ALL_ACCESS, the whole object.
        void* shared = MapViewOfFile(mapping, 0xF001Fu, 0u, 0u, 0u);
        *(void**)((nint)dpm + 4) = shared;
        // The messaging is 16 bytes; +8 and +12 are its shared pointer to the shared block.
        int* messaging = (int*)calloc(4u, 4u);
        messaging[2] = (int)shared;
        messaging[3] = (int)NewSharedCount(sharedBlockCountTable, shared);
        ConstructMessagingPointer((boost.scoped_ptr_messaging*)((nint)dpm + 56), (kpm.ui.InterprocessMessaging*)messaging);
    }

    // A shared count block: +0 vtable, +4 use count, +8 weak count, +12 the object.
    private static unsafe int* NewSharedCount(int* vtable, void* target)
    {
        int* counted = (int*)malloc(16u);
        counted[0] = (int)vtable;
        counted[1] = 1;
        counted[2] = 1;
        counted[3] = (int)target;
        return counted;
    }

    /// <summary>
    /// Stops a running check and takes this copy's mark off the shared block, then lets the
    /// messaging (the view), the guard (the mapping) and the last command line taken go.
    /// </summary>
    internal static unsafe void DestroyDuplicateProcessManager(kpm.DuplicateProcessManager* dpm)
    {
        if (Interlocked.CompareExchange(ref *(int*)((nint)dpm + 20), 2, 1) == 1)
        {
            while (Volatile.Read(ref *(int*)((nint)dpm + 20)) != 0)
            {
                Sleep(10u);
            }
            Volatile.Write(ref *(int*)*(int*)((nint)dpm + 4), 0);
        }
        DestroyMessagingPointer((boost.scoped_ptr_messaging*)((nint)dpm + 56));
        ReleaseUseReference(*(int*)((nint)dpm + 16));
        free(*(int*)((nint)dpm + 24));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasRunningInstance(int shared)
    {
        return Volatile.Read(ref *(int*)shared) != 0;
    }

    /// <summary>
    /// Adds count to the signals the running instance has not taken yet; previous, when not 0, is
    /// where the count before goes.
    /// </summary>
    internal static unsafe void AddPendingSignals(int shared, int count, int previous)
    {
        int before = Interlocked.Add(ref *(int*)(shared + 4), count) - count;
        if (previous != 0)
        {
            *(int*)previous = before;
        }
    }

    /// <summary>
    /// Takes the hand-over channel when no other copy holds it.
    /// </summary>
    internal static unsafe void TakeHandOverChannel(kpm.DuplicateProcessManager* dpm)
    {
        if (Interlocked.CompareExchange(ref *(int*)(*(int*)((nint)dpm + 4) + 8), 1, 0) == 0)
        {
            *(int*)((nint)dpm + 28) = 1;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CanHandOver(kpm.DuplicateProcessManager* dpm, std.wstring* cmdLine)
    {
        return *(int*)((nint)dpm + 28) != 0 && *(uint*)((nint)cmdLine + 16) <= HandOverCapacity;
    }

    /// <summary>
    /// Writes the command line into the shared block and signals; the running instance frees the
    /// channel once it has read it.
    /// </summary>
    internal static unsafe void WriteHandOver(kpm.DuplicateProcessManager* dpm, std.wstring* cmdLine)
    {
        byte* shared = *(byte**)((nint)dpm + 4);
        uint length = *(uint*)((nint)cmdLine + 16);
        // A std wide string keeps its characters inline until its capacity (+20) is 8 or more.
        void* chars = *(uint*)((nint)cmdLine + 20) >= 8u ? *(void**)cmdLine : cmdLine;
        memmove(shared + 16, chars, length * 2u);
        *(uint*)(shared + 12) = length;
        Volatile.Write(ref *(int*)(shared + 8), 2);
        *(int*)((nint)dpm + 28) = 0;
        AddPendingSignals((int)shared, 1, 0);
    }

    /// <summary>
    /// Gives back a channel this copy took and wrote nothing to. The command line stays the caller's.
    /// </summary>
    internal static unsafe void ReleaseHandOverChannel(kpm.DuplicateProcessManager* dpm, std.wstring* cmdLine)
    {
        if (*(int*)((nint)dpm + 28) != 0)
        {
            Volatile.Write(ref *(int*)(*(int*)((nint)dpm + 4) + 8), 0);
            *(int*)((nint)dpm + 28) = 0;
        }
    }

    /// <summary>
    /// The messaging marks its shared block: this copy is the running instance and takes hand-overs.
    /// </summary>
    internal static unsafe void MarkRunningInstance(int messaging)
    {
        Volatile.Write(ref *(int*)*(int*)(messaging + 8), 1);
    }

    /// <summary>
    /// What the shared block's count holds is the view: it is unmapped.
    /// </summary>
    internal static unsafe void UnmapSharedBlock(int shared)
    {
        UnmapViewOfFile((void*)shared);
    }
}
