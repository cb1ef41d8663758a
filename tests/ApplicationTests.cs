/*
 * Runs Module1's application entry and its helpers from outside. One run goes on its own thread
 * and ends when a quit message is posted to that thread's queue. Another run fails while the
 * program's own image is held exclusively. The precondition check is fed a newline-separated list
 * of paths, and the facade parameters are copied from one hand-built block into another. Each test
 * lays out native memory through the Native helpers and frees it at the end. The two run tests
 * read EntryPoint.ShutdownCount before and after, because that static count is how they tell
 * whether the run reached the UI's shutdown.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace Module1Tests
{
    public unsafe class ApplicationTests
    {
        [Fact]
        public void RunPassesPreconditionsRunsLoopAndShutsUiDown()
        {
            // Taken before the run, because the count is static and other runs add to it; the test
            // expects exactly one more after this run.
            int shutdowns = NorveVia.Kpm.UI.EntryPoint.ShutdownCount;
            int result = 0;
            uint id = 0u;
            // The run's thread publishes its id with Volatile.Write, and the polling loop reads it
            // with Volatile.Read. Until the id is set, or until that thread has made its queue,
            // PostThreadMessageW finds no queue and returns 0, so the loop keeps trying.
            Thread run = new Thread(() =>
            {
                Volatile.Write(ref id, Module1.GetCurrentThreadId());
                result = Module1.RunApplication(null, null, null);
            });
            // The run has to be on another thread, because RunApplication blocks in its message
            // loop until the quit arrives.
            run.Start();
            // WM_QUIT goes through once the run has made its thread's queue.
            while (run.IsAlive && Module1.PostThreadMessageW(Volatile.Read(ref id), 18u, 0u, 0) == 0)
            {
                // The IsAlive test stops the loop if the run ends without ever making a queue, so
                // the test can't poll forever.
                Thread.Sleep(50);
            }
            run.Join();
            // A run that passed its checks and left its loop on WM_QUIT returns this value, and
            // the shutdown count rises by one.
            Assert.Equal(697761792, result);
            Assert.Equal(shutdowns + 1, NorveVia.Kpm.UI.EntryPoint.ShutdownCount);
        }

        [Fact]
        public void RunWhoseImageCannotBeVerifiedFails()
        {
            // The run checks the signature of the program's own image; held exclusively, it can't be read.
            string image = Path.GetFullPath(Environment.GetCommandLineArgs()[0]);
            int shutdowns = NorveVia.Kpm.UI.EntryPoint.ShutdownCount;
            // FileShare.None makes the verifier's read-through fail, so it returns
            // CRYPT_E_FILE_ERROR.
            using (new FileStream(image, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // RunApplication turns the failed verification into this result without entering
                // its loop.
                Assert.Equal(-2147467259 | -1449721856, Module1.RunApplication(null, null, null));
            }
            // The count is unchanged: a failed signature check ends the run before any UI
            // shutdown.
            Assert.Equal(shutdowns, NorveVia.Kpm.UI.EntryPoint.ShutdownCount);
        }

        [Fact]
        public void EveryFileTheDescriptionNamesMustPass()
        {
            // GetTempFileName creates the file, so this path exists; the ".missing" name beside it
            // does not.
            string present = Path.GetTempFileName();
            string missing = present + ".missing";
            byte* localizer = stackalloc byte[8];
            *(long*)localizer = 0;
            // Both entries name the same existing file, and the list ends with a newline, which
            // the check still accepts.
            std.wstring* both = Native.StdWideString(Module1.WindowsPath(present) + "\n" + Module1.WindowsPath(present) + "\n");
            // A single missing path in the list is enough to fail the whole check.
            std.wstring* oneMissing = Native.StdWideString(Module1.WindowsPath(present) + "\n" + Module1.WindowsPath(missing));
            try
            {
                Assert.True(Module1.CheckPreconditions((boost.shared_ptr_localizer*)localizer, both));
                Assert.False(Module1.CheckPreconditions((boost.shared_ptr_localizer*)localizer, oneMissing));
            }
            finally
            {
                // Each string's contents are tidied first; the blocks that held the string objects
                // are freed afterwards with FreeHGlobal.
                Module1.TidyWString((std.basic_wstring*)both, true, 0u);
                Module1.TidyWString((std.basic_wstring*)oneMissing, true, 0u);
                Marshal.FreeHGlobal((IntPtr)both);
                Marshal.FreeHGlobal((IntPtr)oneMissing);
                File.Delete(present);
            }
        }

        [Fact]
        public void GetFacadeParametersCopiesStringsAndNumbers()
        {
            // Offsets of the eka wide strings in the 700-byte parameter block. The next line holds
            // the offsets of the narrow strings. The words at 0, 104, 108 and 696 are plain
            // numbers.
            int[] texts = { 8, 40, 72, 112, 144, 176, 208, 240, 392, 424, 492, 524, 556 };
            int[] data = { 272, 320, 352, 588, 620, 652 };
            byte* source = Native.ZeroedBlock(700);
            byte* target = Native.ZeroedBlock(700);
            foreach (int offset in texts)
            {
                // Each text holds an embedded null and runs past the inline buffer, so only a copy
                // by stored length, into heap storage, reproduces it.
                Native.EkaWideStringAt(source + offset, "text at " + offset + "\0, longer than the inline buffer");
                // Each target starts as a valid empty string, so the copy assigns into an object
                // that already exists.
                Native.EkaWideStringAt(target + offset, "");
            }
            foreach (int offset in data)
            {
                Native.EkaNarrowStringAt(source + offset, "data" + offset);
                Native.EkaNarrowStringAt(target + offset, "");
            }
            *(int*)source = 7;
            *(int*)(source + 104) = -3;
            source[108] = 1;
            *(int*)(source + 696) = 123456;

            Assert.Equal(0, Module1.GetFacadeParameters((kpm.ad.ServiceManagerInitializer.FacadeParametersProvider*)source, (ucp.facade.FacadeParameters*)target));

            foreach (int offset in texts)
            {
                Assert.Equal("text at " + offset + "\0, longer than the inline buffer", Native.ReadEkaWideString(target + offset));
                // The target must get its own buffer. If it shared the source's, the two destroy
                // calls below would free the same storage twice.
                Assert.True(*(char**)(target + offset) != *(char**)(source + offset));
            }
            foreach (int offset in data)
            {
                Assert.Equal("data" + offset, Native.ReadEkaNarrowString(target + offset));
            }
            Assert.Equal(7, *(int*)target);
            Assert.Equal(-3, *(int*)(target + 104));
            Assert.Equal(1, target[108]);
            Assert.Equal(123456, *(int*)(target + 696));

            // Both blocks' strings are destroyed before the raw 700-byte blocks are released.
            Module1.DestroyFacadeParametersProvider((kpm.ad.ServiceManagerInitializer.FacadeParametersProvider*)source);
            Module1.DestroyFacadeParameters((ucp.facade.FacadeParameters*)target);
            Marshal.FreeHGlobal((IntPtr)source);
            Marshal.FreeHGlobal((IntPtr)target);
        }
    }
}
