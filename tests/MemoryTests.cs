using Xunit;

namespace Module1Tests
{
    public unsafe class MemoryTests
    {
        private static nint disposedBlock;

        private static void DisposeBlock(void* block)
        {
            disposedBlock = (nint)block;
        }

        [Fact]
        public void SharedCountDisposesWhenItsLastReferenceIsReleased()
        {
            // Count block: +0 vtable (dtor, dispose, destroy, three deleter getters), +4 use count, +8 weak count.
            int* vtable = (int*)Native.ZeroedBlock(24);
            vtable[1] = (int)(delegate*<void*, void>)&DisposeBlock;
            int* block = (int*)Module1.malloc(12u);
            block[0] = (int)vtable;
            block[1] = 2;
            block[2] = 1;
            disposedBlock = 0;
            Module1.ReleaseSharedCount((boost.detail.shared_count*)&block);
            Assert.Equal(new[] { 0, 1 }, new[] { (int)disposedBlock, block[1] });
            // The last reference disposes; the weak count then reaches 0 and frees the block.
            Module1.ReleaseSharedCount((boost.detail.shared_count*)&block);
            Assert.Equal((nint)block, disposedBlock);
        }
    }
}
