/*
 * Tests events, a mutex held in a connection body, atomic exchange, the module lock count and slot
 * disconnection. Each native record is laid out in a zeroed unmanaged block at the offsets the
 * comments give, and the test checks return codes and fields afterwards. WaitOnHandle is expected
 * to return 0 when signalled, 1 on timeout and 0x80070006 for a handle that has been closed. The
 * lock-count test and the disconnect test change static state: the first restores the saved count,
 * and the second resets its counter before use.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace Module1Tests
{
    public unsafe class SynchronizationTests
    {
        [Fact]
        public void AutoResetEventSetFromAnotherThreadEndsOneWait()
        {
            int* holder = (int*)Native.ZeroedBlock(4);
            // The event handle lands in the first word of holder, which is also read as a
            // WaitableHandleHolder, so both views share the handle at +0.
            Assert.Equal(0, Module1.CreateWindowsEvent((eka.windows.Event*)holder, true));
            int handle = *holder;
            // The handle is copied into a local so the setter thread captures an int, not the
            // block.
            Thread setter = new Thread(() => Module1.SetEvent(handle));
            setter.Start();
            // This may block until the other thread sets the event.
            Assert.Equal(0, Module1.WaitOnHandle((eka.detail.WaitableHandleHolder*)holder));
            setter.Join();
            // The wait took the signal, so the next one runs out after 50 ms.
            Assert.Equal(1, Module1.WaitOnHandle((eka.detail.WaitableHandleHolder*)holder, 50u));
            Assert.Equal(0, Module1.CloseEvent((eka.Event*)holder));
            Marshal.FreeHGlobal((IntPtr)holder);
        }

        [Fact]
        public void ClosedEventIsZeroedAndItsHandleInvalid()
        {
            int* holder = (int*)Native.ZeroedBlock(8);
            Module1.CreateWindowsEvent((eka.windows.Event*)holder, true);
            // The handle is copied to the second word because closing zeroes the first. The waits
            // below then use the stale copy.
            holder[1] = holder[0];
            Assert.Equal(0, Module1.CloseEvent((eka.Event*)holder));
            Assert.Equal(0, holder[0]);
            // A second close finds nothing to close.
            Assert.Equal(0, Module1.CloseEvent((eka.Event*)holder));
            Assert.Equal(unchecked((int)0x80070006), Module1.WaitOnHandle((eka.detail.WaitableHandleHolder*)(holder + 1)));
            Assert.Equal(unchecked((int)0x80070006), Module1.WaitOnHandle((eka.detail.WaitableHandleHolder*)(holder + 1), 0u));
            Marshal.FreeHGlobal((IntPtr)holder);
        }

        [Fact]
        public void HeldMutexExcludesASecondThread()
        {
            // The connection body's mutex pointer is at +28; the mutex is a 24-byte critical section.
            int* body = (int*)Native.ZeroedBlock(40);
            int* section = (int*)Native.ZeroedBlock(24);
            // body[7] is the word at +28.
            body[7] = (int)section;
            // The main thread locks through one body type and the other thread through another.
            // Both reach the same critical section at +28.
            Module1.LockMutex((boost.signals2.detail.connection_body_vn*)body);
            int entered = 0;
            Thread other = new Thread(() =>
            {
                Module1.LockMutex((boost.signals2.detail.connection_body_vu*)body);
                Volatile.Write(ref entered, 1);
                Module1.UnlockMutex((boost.signals2.detail.connection_body_vu*)body);
            });
            // As a background thread it cannot keep the process alive if the Join below times out.
            other.IsBackground = true;
            other.Start();
            Thread.Sleep(100);
            // After 100 ms the second thread must still be blocked on the held mutex.
            Assert.Equal(0, Volatile.Read(ref entered));
            Module1.UnlockMutex((boost.signals2.detail.connection_body_vu*)body);
            // Unlocking releases the waiter, and the 5 s Join bounds the wait.
            Assert.True(other.Join(5000));
            Assert.Equal(1, entered);
            Module1.DestroyCriticalSection((eka.CriticalSection*)section);
            Marshal.FreeHGlobal((IntPtr)section);
            Marshal.FreeHGlobal((IntPtr)body);
        }

        [Fact]
        public void AtomicExchangeReturnsTheOldValueUnderEachOrder()
        {
            uint atom = 7u;
            for (int order = 0; order <= 5; order++)
            {
                // For order 0 the atom goes from 7 to 8 and 7 comes back. Each later order steps
                // both values by one, so after order 5 the atom holds 13.
                Assert.Equal(7u + (uint)order, Module1.AtomicExchange((std._Atomic_uint*)&atom, 8u + (uint)order, (std.memory_order)order));
                Assert.Equal(8u + (uint)order, atom);
            }
            // Order 6 lies past the orders tried, and the test expects 0 back with the atom left
            // at 13.
            Assert.Equal(0u, Module1.AtomicExchange((std._Atomic_uint*)&atom, 99u, (std.memory_order)6));
            Assert.Equal(13u, atom);
            // Two threads exchanging relaxed: each value comes back once, as an old value or the last.
            uint* shared = (uint*)Native.ZeroedBlock(4);
            // One counter for each value 0..1000000: 0 is the initial shared value, thread 0
            // stores 1..500000 and thread 1 stores 500001..1000000.
            int[] seen = new int[1000001];
            Thread[] threads = new Thread[2];
            Barrier start = new Barrier(2);
            for (uint thread = 0u; thread < 2u; thread++)
            {
                // Computed outside the lambda, so each thread captures its own start value.
                uint first = thread * 500000u + 1u;
                threads[thread] = new Thread(() =>
                {
                    // The barrier starts both loops together, so their exchanges interleave.
                    start.SignalAndWait();
                    for (uint value = first; value < first + 500000u; value++)
                    {
                        Interlocked.Increment(ref seen[Module1.AtomicExchange((std._Atomic_uint*)shared, value, std.memory_order.memory_order_relaxed)]);
                    }
                });
                threads[thread].Start();
            }
            threads[0].Join();
            threads[1].Join();
            // The last stored value is never returned as an old value, so it is counted here.
            // Every count of 1 means no exchange was lost or repeated.
            seen[*shared]++;
            Assert.True(Array.TrueForAll(seen, count => count == 1));
            Marshal.FreeHGlobal((IntPtr)shared);
        }

        [Fact]
        public void ModuleCanUnloadOnlyWithoutLocks()
        {
            uint saved = Module1.ModuleLockCount;
            Module1.ModuleLockCount = 0u;
            // With no locks the module may unload (0). Any nonzero count must give 1.
            Assert.Equal(0, Module1.ekaCanUnloadModule());
            Module1.ModuleLockCount = 2u;
            Assert.Equal(1, Module1.ekaCanUnloadModule());
            Module1.ModuleLockCount = saved;
        }

        private static int disposed;

        /// <summary>
        /// The block is ignored; only the number of dispose calls matters.
        /// </summary>
        private static void DisposeSlot(void* block)
        {
            disposed++;
        }

        [Fact]
        public void DisconnectReleasesALiveSlotOnce()
        {
            // Count block: +0 vtable (slot 1 dispose), +4 use count, +8 weak count.
            int* vtable = (int*)Native.ZeroedBlock(8);
            vtable[1] = (int)(delegate*<void*, void>)&DisposeSlot;
            int* block = (int*)Native.ZeroedBlock(12);
            block[0] = (int)vtable;
            // One strong and one weak reference, so releasing the strong one disposes the slot.
            block[1] = 1;
            block[2] = 1;
            // Body: +12 connected flag, +16 slot, +20 the slot's count block.
            int* body = (int*)Native.ZeroedBlock(40);
            *((byte*)body + 12) = 1;
            // An arbitrary non-zero slot value, so the clearing can be seen.
            body[4] = 1234;
            body[5] = (int)block;
            disposed = 0;
            Module1.NolockDisconnect((boost.signals2.detail.connection_body_vu*)body, null);
            Assert.Equal(0, *((byte*)body + 12));
            Assert.Equal(0, body[4]);
            Assert.Equal(0, body[5]);
            // Exactly one dispose call, through vtable slot 1.
            Assert.Equal(1, disposed);
            // A slot whose object is gone is left alone, connected or not.
            int* dead = (int*)Native.ZeroedBlock(12);
            dead[0] = (int)vtable;
            // The use count stays 0 from the zeroed block, so the slot's object counts as gone.
            dead[2] = 1;
            *((byte*)body + 12) = 1;
            body[5] = (int)dead;
            Module1.NolockDisconnect((boost.signals2.detail.connection_body_vn*)body, null);
            Assert.Equal(1, *((byte*)body + 12));
            Assert.Equal((int)dead, body[5]);
            // The counter is unchanged, so the dead block was not released.
            Assert.Equal(1, disposed);
            Marshal.FreeHGlobal((IntPtr)dead);
            Marshal.FreeHGlobal((IntPtr)body);
            Marshal.FreeHGlobal((IntPtr)vtable);
        }
    }
}
