/*
 * Checks the native message plumbing by reading the calling thread's Win32 queue. Take removes one
 * message and returns its message number and wParam, and Drain empties the queue first so a later
 * Take sees only what the code under test posted. The tests build native objects in zeroed blocks
 * and write the fields the code reads at fixed offsets. They check the posts from event
 * publishers, the message loop's exit, module lock release, delayed shutdown, and the UI provider
 * calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace Module1Tests
{
    public unsafe class UiEventsTests
    {
        // Takes the next message for the window (any, when null) off the calling thread's queue:
        // { message, wParam }, or null when none is queued.
        private static int[] Take(HWND__* window)
        {
            // Seven ints hold a 32-bit MSG: index 1 is the message and index 2 is wParam.
            int* msg = stackalloc int[7];
            // The last argument, 1, removes the message it returns, so the next call sees the next
            // message.
            if (Module1.PeekMessageW(msg, window, 0u, 0u, 1u) == 0)
            {
                return null;
            }
            return new[] { msg[1], msg[2] };
        }

        /// <summary>
        /// Clearing leftover messages keeps messages posted by earlier code on this thread out of
        /// later assertions.
        /// </summary>
        private static void Drain()
        {
            while (Take(null) != null)
            {
            }
        }

        [Fact]
        public void PublishersPostTheirMessagesToTheirWindow()
        {
            HWND__* window = Module1.CreateWindowExW(0u, null, null, 0u, 0, 0, 0, 0, null, null, null, null);
            int* publisher = (int*)Native.ZeroedBlock(8);
            // Every publisher here reads its target window from the same second int, so one block
            // serves all four calls.
            publisher[1] = (int)window;
            Module1.PublishProcessEvent((kpm.ui.NativeProcessEventPublisher*)publisher);
            Module1.PublishProcessExited((kpm.ui.NativeProcessEventPublisher*)publisher, -3);
            Module1.PublishDatabaseEvent((kpm.ui.NativeDatabaseEventPublisher*)publisher);
            Module1.PublishDatabaseStateEvent((kpm.ui.NativeDatabaseEventPublisher*)publisher);
            // The queue is first in, first out, so the expected messages come in call order.
            Assert.Equal(new[] { 32772, 0 }, Take(window));
            // The exit code passed to PublishProcessExited arrives as wParam.
            Assert.Equal(new[] { 32770, -3 }, Take(window));
            Assert.Equal(new[] { 32776, 0 }, Take(window));
            Assert.Equal(new[] { 32777, 0 }, Take(window));
            // An empty queue shows that each publish posted exactly one message.
            Assert.Null(Take(window));
            Module1.CloseHandle(window);
            Marshal.FreeHGlobal((IntPtr)publisher);
        }

        [Fact]
        public void MessageLoopRunsUntilWmQuitReachesItsThread()
        {
            uint id = 0u;
            Thread loop = new Thread(() =>
            {
                Volatile.Write(ref id, Module1.GetCurrentThreadId());
                Module1.RunMessageLoop(null);
            });
            // A background thread cannot keep the test process alive if the loop never returns.
            loop.IsBackground = true;
            loop.Start();
            // The loop's thread has a queue once its loop waits; until then a post fails.
            while (Volatile.Read(ref id) == 0u || Module1.PostThreadMessageW(id, 32772u, 0u, 0) == 0)
            {
                Thread.Sleep(1);
            }
            // The pause gives the loop time to handle the first message, which must not end it.
            Thread.Sleep(100);
            Assert.True(loop.IsAlive);
            // Message 18 is the WM_QUIT named by the test, so the loop should return and the
            // thread should join.
            Assert.Equal(1, Module1.PostThreadMessageW(id, 18u, 0u, 0));
            Assert.True(loop.Join(5000));
        }

        [Fact]
        public void LastServerReleasePostsWmQuitToTheServerThread()
        {
            int* server = (int*)Native.ZeroedBlock(72);
            // The thread id goes to the int at +44, where a release posts its quit message.
            server[11] = (int)Module1.GetCurrentThreadId();
            Drain();
            int first = Module1.LockModule((ATL.CAtlExeModule*)server);
            Assert.Equal(first + 1, Module1.LockModule((ATL.CAtlExeModule*)server));
            Assert.Equal(first, Module1.UnlockModule((ATL.CAtlExeModule*)server));
            // A release that leaves a lock outstanding posts nothing.
            Assert.Null(Take(null));
            Assert.Equal(first - 1, Module1.UnlockModule((ATL.CAtlExeModule*)server));
            // The release that balances the first lock posts 18 with wParam 0 to this thread.
            Assert.Equal(new[] { 18, 0 }, Take(null));
            Marshal.FreeHGlobal((IntPtr)server);
        }

        [Fact]
        public void DelayedShutdownSignalsTheWaiterWhichPostsWmQuit()
        {
            // +44 server thread id, +48 shutdown event, +60 delayed shutdown, +61 shutdown requested.
            int* server = (int*)Native.ZeroedBlock(72);
            server[11] = (int)Module1.GetCurrentThreadId();
            *((byte*)server + 60) = 1;
            Module1.CreateWindowsEvent((eka.windows.Event*)(server + 12), true);
            Drain();
            Module1.LockModule((ATL.CAtlExeModule*)server);
            // With the delayed flag set, the last release only sets the requested byte and posts
            // nothing yet.
            Assert.Equal(0, Module1.UnlockModule((ATL.CAtlExeModule*)server));
            Assert.Equal(1, *((byte*)server + 61));
            Assert.Null(Take(null));
            // MonitorShutdown runs on this thread, so its quit message lands in the queue Take
            // reads.
            Module1.MonitorShutdown((ATL.CAtlExeModule*)server);
            // The slot at +48 is zero afterwards, so the event handle is cleared.
            Assert.Equal(0, server[12]);
            Assert.Equal(new[] { 18, 0 }, Take(null));
            Marshal.FreeHGlobal((IntPtr)server);
        }

        [Fact]
        public void UiProviderReachesTheEntryPoint()
        {
            // The count is static and shared, so the test compares against its value before the
            // call.
            int shutdowns = NorveVia.Kpm.UI.EntryPoint.ShutdownCount;
            NorveVia.Kpm.UI.EntryPoint.UnsavedChanges = true;
            Assert.True(Module1.HasUnsavedChanges(null));
            NorveVia.Kpm.UI.EntryPoint.UnsavedChanges = false;
            Assert.False(Module1.HasUnsavedChanges(null));
            // Shutdown returns 0 and raises the count by exactly one.
            Assert.Equal(0, Module1.Shutdown((kpm.ui.NewUiProviderImpl*)null));
            Assert.Equal(shutdowns + 1, NorveVia.Kpm.UI.EntryPoint.ShutdownCount);
        }
    }
}
