using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// The module's lock count: objects and factories it has handed out that keep it loaded.
    /// </summary>
    internal static uint ModuleLockCount;

    /// <summary>
    /// std::allocator allocate: count elements of size bytes. A count past what 32 bits can hold
    /// goes to the allocation failure handler.
    /// </summary>
    internal static unsafe void* Allocate(uint count, uint size, bool unused)
    {
        if (count != 0u && size > uint.MaxValue / count)
        {
            ThrowBadAlloc();
        }
        return malloc(count * size);
    }

    /// <summary>
    /// std::allocator deallocate: the count and size only say how large the block was.
    /// </summary>
    internal static unsafe void Deallocate(void* block, uint count, uint size)
    {
        free(block);
    }

    internal static unsafe void Deallocate(int block, uint count, uint size)
    {
        free((void*)block);
    }

    /// <summary>
    /// Frees through the eka allocator held at +12 of the owner. Every allocator here is the C
    /// heap, so the holder is not consulted.
    /// </summary>
    internal static unsafe void FreeWithAllocator(void* allocator, void* data)
    {
        free(data);
    }

    internal static unsafe void FreeWithAllocator(int allocator, int data)
    {
        free((void*)data);
    }

    internal static unsafe void FreeWithAllocator(int allocator, uint data)
    {
        free((void*)data);
    }

    /// <summary>
    /// Frees a block of the C++ library's own buffers (the stringbuf and find iterator storage).
    /// </summary>
    internal static unsafe void DeleteArray(uint block)
    {
        free((void*)block);
    }

    /// <summary>
    /// The allocation failure handler: there is no way on after a failed allocation.
    /// </summary>
    internal static void ThrowBadAlloc()
    {
        throw new System.OutOfMemoryException();
    }

    /// <summary>
    /// Drops one reference of a shared count block (+0 vtable, +4 use count, +8 weak count). At a
    /// use count of 0 the block disposes its object through slot 1 of its vtable and drops the weak
    /// reference that all users share; at a weak count of 0 the block is freed.
    /// </summary>
    internal static unsafe void ReleaseUseReference(void* counter)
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

    internal static unsafe void ReleaseUseReference(uint counter)
    {
        ReleaseUseReference((void*)counter);
    }

    internal static unsafe void ReleaseUseReference(int counter)
    {
        ReleaseUseReference((void*)counter);
    }

    /// <summary>
    /// The eka exception's destructor. No file shows the exception's members, so it is plain bytes
    /// and there is nothing to free.
    /// </summary>
    internal static unsafe void DestroyEkaException(eka.Exception* exception)
    {
    }

    /// <summary>
    /// Assigns the allocator holder of an eka string or vector: one pointer.
    /// </summary>
    internal static unsafe void AssignAllocator(eka.allocator_holder_base* self, eka.allocator_holder_base* other)
    {
        *(int*)self = *(int*)other;
    }

    internal static unsafe void SwapAllocator(eka.allocator_holder* self, eka.allocator_holder* other)
    {
        int allocator = *(int*)self;
        *(int*)self = *(int*)other;
        *(int*)other = allocator;
    }

    /// <summary>
    /// The fence that orders the read of the lock count before what follows it.
    /// </summary>
    internal static void AtomicThreadFence(std.memory_order order)
    {
        if (order != std.memory_order.memory_order_relaxed)
        {
            Thread.MemoryBarrier();
        }
    }

    /// <summary>
    /// Every memory order's exchange is one atomic step; the stronger orders add nothing to it here.
    /// </summary>
    internal static unsafe uint ExchangeRelaxed(uint* atom, uint value)
    {
        return (uint)Interlocked.Exchange(ref *(int*)atom, (int)value);
    }

    internal static unsafe uint ExchangeAcquire(uint* atom, uint value)
    {
        return ExchangeRelaxed(atom, value);
    }

    internal static unsafe uint ExchangeRelease(uint* atom, uint value)
    {
        return ExchangeRelaxed(atom, value);
    }

    internal static unsafe uint ExchangeSeqCst(uint* atom, uint value)
    {
        return ExchangeRelaxed(atom, value);
    }
}
