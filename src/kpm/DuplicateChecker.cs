using System.Threading;

namespace kpm
{
    /// <summary>
    /// The running instance's check for copies started after it: it waits for a copy's signal on
    /// the shared block (see Module1.SingleInstance.cs for both layouts), takes the command line the
    /// copy handed over, and tells the window through NotifyHandOverState: 13 as it starts taking it, 14 once the
    /// command line is taken (at +24 of the manager), 16 for a signal that brought none.
    /// </summary>
    internal unsafe class DuplicateChecker
    {
        private readonly DuplicateProcessManager* dpm;

        internal DuplicateChecker(DuplicateProcessManager* dpm)
        {
            this.dpm = dpm;
            // Checking from now on, so that DestroyDuplicateProcessManager waits for the check to end.
            *(int*)((nint)dpm + 20) = 1;
        }

        internal void StartDuplcatedProcessCheck()
        {
            // The check must not keep the process alive.
            Thread.CurrentThread.IsBackground = true;
            byte* shared = *(byte**)((nint)dpm + 4);
            while (Volatile.Read(ref *(int*)((nint)dpm + 20)) == 1)
            {
                // A copy in another process cannot wake this thread: the signal count is looked at.
                if (Interlocked.Exchange(ref *(int*)(shared + 4), 0) == 0)
                {
                    Thread.Sleep(50);
                    continue;
                }
                Module1.NotifyHandOverState(dpm, 13u, 0);
                uint taken = 16u;
                if (Volatile.Read(ref *(int*)(shared + 8)) == 2)
                {
                    uint length = *(uint*)(shared + 12);
                    char* line = (char*)Module1.malloc((length + 1u) * 2u);
                    Module1.memmove(line, shared + 16, length * 2u);
                    line[length] = '\0';
                    Module1.free(*(void**)((nint)dpm + 24));
                    *(char**)((nint)dpm + 24) = line;
                    Volatile.Write(ref *(int*)(shared + 8), 0);
                    taken = 14u;
                }
                Module1.NotifyHandOverState(dpm, taken, 0);
            }
            Volatile.Write(ref *(int*)((nint)dpm + 20), 0);
        }
    }
}
