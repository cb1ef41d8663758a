/*
 * Checks single-instance handling. A manager is built around a window and asks whether another
 * instance is running. The first manager claims the role with StartAsRunningInstance, and a later
 * manager hands its command line over. The receiving window gets two state messages per hand-over,
 * and the received text is read from the manager's record.
 */
using System.Threading;
using Xunit;

namespace Module1Tests
{
    // The two instances are two managers in this one process: all they share goes through the
    // named mapping's file under /tmp, as between two processes. Each test makes its windows on its
    // own thread, whose queue then holds what is posted to them.
    public unsafe class SingleInstanceTests
    {
        /// <summary>
        /// Creates a bare window with all arguments zero or null, then constructs a 60-byte manager
        /// bound to it; every caller must pass the result to Destroy.
        /// </summary>
        private static kpm.DuplicateProcessManager* NewManager(HWND__** window)
        {
            *window = Module1.CreateWindowExW(0u, null, null, 0u, 0, 0, 0, 0, null, null, null, null);
            var dpm = (kpm.DuplicateProcessManager*)Module1.malloc(60u);
            Module1.ConstructDuplicateProcessManager(dpm, *window);
            return dpm;
        }

        private static void Destroy(kpm.DuplicateProcessManager* dpm)
        {
            // The local pointer's address serves as a one-pointer holder, so the destroy routine
            // releases the manager through it.
            Module1.DestroyDuplicateProcessManagerPointer((std.duplicate_process_manager_ptr*)&dpm);
        }

        // Waits up to five seconds for count messages 32770 to the window.
        private static int TakeStateMessages(HWND__* window, int count)
        {
            byte* msg = stackalloc byte[28];
            int taken = 0;
            // 250 rounds with a 20 ms sleep after each miss give the five seconds; on timeout it
            // returns fewer than count, so the assert fails instead of hanging.
            for (int round = 0; round < 250 && taken < count; round++)
            {
                // The remove flag 1 takes each matching message off the queue, so a later call
                // never counts it again.
                if (Module1.PeekMessageW(msg, window, 32770u, 32770u, 1u) != 0) taken++;
                else Thread.Sleep(20);
            }
            return taken;
        }

        private static string Taken(kpm.DuplicateProcessManager* dpm)
        {
            // The received command line sits as a pointer at +24; null means no text was taken.
            char* line = *(char**)((byte*)dpm + 24);
            return line == null ? null : new string(line);
        }

        [Fact]
        public void SecondInstanceHandsItsCommandLineToTheFirst()
        {
            HWND__* firstWindow, secondWindow, thirdWindow;
            var first = NewManager(&firstWindow);
            // Checked before StartAsRunningInstance, so the first manager finds no other instance.
            Assert.False(Module1.IsAnotherInstanceRunning(first));
            Module1.StartAsRunningInstance(first);
            var second = NewManager(&secondWindow);
            try
            {
                Assert.True(Module1.IsAnotherInstanceRunning(second));
                Module1.HandOverCommandLine(second, Native.StdWideString("/open https://example.org/login"));

                // One hand-over yields exactly two state messages at the first window.
                Assert.Equal(2, TakeStateMessages(firstWindow, 2));
                Assert.Equal("/open https://example.org/login", Taken(first));
                Assert.Equal(0, Module1.GetHandOverStatus(first));
            }
            finally
            {
                // Destroying in finally releases the first instance's claim even when an assert
                // fails.
                Destroy(first);
            }
            // The first instance gone, one started next is alone, though the second still holds the mapping.
            var third = NewManager(&thirdWindow);
            Assert.False(Module1.IsAnotherInstanceRunning(third));
            Destroy(third);
            Destroy(second);
        }

        [Fact]
        public void CommandLineThatDoesNotFitOnlySignalsAndFreesTheChannel()
        {
            HWND__* firstWindow, secondWindow;
            var first = NewManager(&firstWindow);
            try
            {
                Module1.StartAsRunningInstance(first);
                var second = NewManager(&secondWindow);
                // 40000 characters do not fit, so the first instance still gets its two messages
                // but no text.
                Module1.HandOverCommandLine(second, Native.StdWideString(new string('x', 40000)));
                Assert.Equal(2, TakeStateMessages(firstWindow, 2));
                Assert.Null(Taken(first));

                // Succeeds after the oversized attempt, which shows the channel was freed; the
                // text arrives even though the sender is destroyed before the messages are read.
                Module1.HandOverCommandLine(second, Native.StdWideString("/show vault"));
                Destroy(second);
                Assert.Equal(2, TakeStateMessages(firstWindow, 2));
                Assert.Equal("/show vault", Taken(first));
            }
            finally
            {
                Destroy(first);
            }
        }

        [Fact]
        public void Message13SetsTheBusyCodeAnd14ClearsIt()
        {
            HWND__* window;
            var dpm = NewManager(&window);
            try
            {
                Module1.NotifyHandOverState(dpm, 13u, 0);
                Assert.Equal(-2147483573, Module1.GetHandOverStatus(dpm));
                Module1.NotifyHandOverState(dpm, 15u, 0);
                Assert.Equal(-2147483573, Module1.GetHandOverStatus(dpm));
                Module1.NotifyHandOverState(dpm, 14u, 0);
                Assert.Equal(0, Module1.GetHandOverStatus(dpm));
                // 13 and 14 each tell the window; 15 does not.
                Assert.Equal(2, TakeStateMessages(window, 2));
                byte* msg = stackalloc byte[28];
                // A zero result over all message numbers confirms the queue is empty, so message
                // 15 posted nothing.
                Assert.Equal(0, Module1.PeekMessageW(msg, window, 0u, 0u, 1u));
            }
            finally
            {
                Destroy(dpm);
            }
        }
    }
}
