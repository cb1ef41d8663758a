// Stand-in for the Microsoft C runtime that the native glue links: its heap (the process heap
// through Marshal), memmove, toupper, abort, the sized and placement forms of operator delete,
// _atexit_m (functions run at process exit, last registered first) and type_info comparison.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    private static readonly List<IntPtr> atexitFunctions = new List<IntPtr>();

    internal static unsafe void* malloc(uint size)
    {
        return (void*)Marshal.AllocHGlobal((int)(size == 0u ? 1u : size));
    }

    internal static unsafe void* calloc(uint count, uint size)
    {
        uint bytes = count * size;
        byte* block = (byte*)malloc(bytes);
        for (uint index = 0u; index < bytes; index++)
        {
            block[index] = 0;
        }
        return block;
    }

    internal static unsafe void free(void* block)
    {
        if (block != null)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }
    }

    internal static unsafe void free(int block)
    {
        free((void*)block);
    }

    // Overlapping ranges stay right: a destination above the source is copied from the end.
    internal static unsafe void* memmove(void* destination, void* source, uint count)
    {
        byte* to = (byte*)destination, from = (byte*)source;
        if (to > from)
        {
            for (uint index = count; index > 0u; index--) to[index - 1u] = from[index - 1u];
        }
        else
        {
            for (uint index = 0u; index < count; index++) to[index] = from[index];
        }
        return destination;
    }

    internal static int toupper(int c)
    {
        return c >= 'a' && c <= 'z' ? c - 32 : c;
    }

    internal static void abort()
    {
        Environment.FailFast("abort() was called");
    }

    // Sized operator delete: the size is only a hint to the heap.
    internal static unsafe void delete(void* block, uint size)
    {
        free(block);
    }

    internal static unsafe void delete(int block, uint size)
    {
        free((void*)block);
    }

    // Placement delete frees nothing.
    internal static unsafe void delete(void* block, void* place)
    {
    }

    internal static unsafe int _atexit_m(delegate*<void> function)
    {
        lock (atexitFunctions)
        {
            if (atexitFunctions.Count == 0)
            {
                AppDomain.CurrentDomain.ProcessExit += (sender, args) => RunAtExit();
            }
            atexitFunctions.Add((IntPtr)function);
        }
        return 0;
    }

    private static unsafe void RunAtExit()
    {
        for (int index = atexitFunctions.Count - 1; index >= 0; index--)
        {
            ((delegate*<void>)atexitFunctions[index])();
        }
        atexitFunctions.Clear();
    }

    // __std_type_info_data (at +4 of a type_info) holds a cached name pointer at +0 and the
    // decorated name inline from +4, led by a '.'; equal decorated names are one type.
    internal static unsafe int __std_type_info_compare(__std_type_info_data* left, __std_type_info_data* right)
    {
        if (left == right)
        {
            return 0;
        }
        sbyte* leftName = (sbyte*)((nint)left + 5);
        sbyte* rightName = (sbyte*)((nint)right + 5);
        while (*leftName != 0 && *leftName == *rightName)
        {
            leftName++;
            rightName++;
        }
        return *leftName - *rightName;
    }
}
