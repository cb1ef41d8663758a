using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// The module's lock count: objects and factories it has handed out that keep it loaded.
    /// </summary>
    internal static uint crl;

    /// <summary>
    /// std::allocator allocate: count elements of size bytes. A count past what 32 bits can hold
    /// goes to the allocation failure handler.
    /// </summary>
    internal static unsafe void* kuw(uint count, uint size, bool unused)
    {
        if (count != 0u && size > uint.MaxValue / count)
        {
            sbj();
        }
        return malloc(count * size);
    }

    /// <summary>
    /// std::allocator deallocate: the count and size only say how large the block was.
    /// </summary>
    internal static unsafe void kwb(void* block, uint count, uint size)
    {
        free(block);
    }

    internal static unsafe void kwb(int block, uint count, uint size)
    {
        free((void*)block);
    }

    /// <summary>
    /// Frees through the eka allocator held at +12 of the owner. Every allocator here is the C
    /// heap, so the holder is not consulted.
    /// </summary>
    internal static unsafe void sca(void* allocator, void* data)
    {
        free(data);
    }

    internal static unsafe void sca(int allocator, int data)
    {
        free((void*)data);
    }

    internal static unsafe void sca(int allocator, uint data)
    {
        free((void*)data);
    }

    /// <summary>
    /// Frees a block of the C++ library's own buffers (the stringbuf and find iterator storage).
    /// </summary>
    internal static unsafe void sbw(uint block)
    {
        free((void*)block);
    }

    /// <summary>
    /// The allocation failure handler: there is no way on after a failed allocation.
    /// </summary>
    internal static void sbj()
    {
        throw new System.OutOfMemoryException();
    }

    /// <summary>
    /// Drops one reference of a shared count block (+0 vtable, +4 use count, +8 weak count). At a
    /// use count of 0 the block disposes its object through slot 1 of its vtable and drops the weak
    /// reference that all users share; at a weak count of 0 the block is freed.
    /// </summary>
    internal static unsafe void lht(void* counter)
    {
        if (Interlocked.Decrement(ref *(int*)((nint)counter + 4)) == 0)
        {
            ((delegate*<void*, void>)*(int*)(*(int*)counter + 4))(counter);
            if (Interlocked.Decrement(ref *(int*)((nint)counter + 8)) == 0)
            {
                free(counter);
            }
        }
    }

    internal static unsafe void lht(uint counter)
    {
        lht((void*)counter);
    }

    internal static unsafe void lht(int counter)
    {
        lht((void*)counter);
    }

    /// <summary>
    /// The eka exception's destructor. No file shows the exception's members, so it is plain bytes
    /// and there is nothing to free.
    /// </summary>
    internal static unsafe void lhd(eka.Exception* exception)
    {
    }

    /// <summary>
    /// Assigns the allocator holder of an eka string or vector: one pointer.
    /// </summary>
    internal static unsafe void kuj(eka.dp* self, eka.dp* other)
    {
        *(int*)self = *(int*)other;
    }

    internal static unsafe void mbf(eka.he* self, eka.he* other)
    {
        int allocator = *(int*)self;
        *(int*)self = *(int*)other;
        *(int*)other = allocator;
    }

    /// <summary>
    /// The fence that orders the read of the lock count before what follows it.
    /// </summary>
    internal static void pdi(std.memory_order order)
    {
        if (order != std.memory_order.memory_order_relaxed)
        {
            Thread.MemoryBarrier();
        }
    }

    /// <summary>
    /// Every memory order's exchange is one atomic step; the stronger orders add nothing to it here.
    /// </summary>
    internal static unsafe uint sda(uint* atom, uint value)
    {
        return (uint)Interlocked.Exchange(ref *(int*)atom, (int)value);
    }

    internal static unsafe uint sdb(uint* atom, uint value)
    {
        return sda(atom, value);
    }

    internal static unsafe uint sdc(uint* atom, uint value)
    {
        return sda(atom, value);
    }

    internal static unsafe uint sdd(uint* atom, uint value)
    {
        return sda(atom, value);
    }
}
