// Stand-in for kernel32's events, waits, critical sections and Sleep. An event is a
// ManualResetEvent or AutoResetEvent in the handle table (Kernel32.cs); a critical section is a
// Monitor on an object kept per address of the section, made at its first use.
using System.Collections.Generic;
using System.Threading;

internal partial class Module1
{
    private static readonly Dictionary<int, object> criticalSections = new Dictionary<int, object>();

    /// <summary>
    /// The callers make unnamed events without security attributes.
    /// </summary>
    internal static unsafe void* CreateEventW(int eventAttributes, int manualReset, int initialState, int name)
    {
        if (manualReset != 0)
        {
            return AddHandle(new ManualResetEvent(initialState != 0));
        }
        return AddHandle(new AutoResetEvent(initialState != 0));
    }

    internal static unsafe int SetEvent(int handle)
    {
        EventWaitHandle target = HandleObject<EventWaitHandle>((void*)handle);
        if (target == null)
        {
            return 0;
        }
        target.Set();
        return 1;
    }

    internal static unsafe uint WaitForSingleObject(int handle, uint milliseconds)
    {
        return WaitForSingleObjectEx((void*)handle, milliseconds, 0);
    }

    internal static unsafe uint WaitForSingleObjectEx(int handle, uint milliseconds, int alertable)
    {
        return WaitForSingleObjectEx((void*)handle, milliseconds, alertable);
    }

    /// <summary>
    /// WAIT_OBJECT_0 (0) once signalled, WAIT_TIMEOUT (258) when the time runs out, WAIT_FAILED
    /// (uint.MaxValue) with ERROR_INVALID_HANDLE for a handle that is no waitable object. INFINITE
    /// (uint.MaxValue) is -1 as an int, which WaitOne also takes as no timeout. No APC is ever
    /// queued here, so an alertable wait is an ordinary one.
    /// </summary>
    internal static unsafe uint WaitForSingleObjectEx(void* handle, uint milliseconds, int alertable)
    {
        WaitHandle target = HandleObject<WaitHandle>(handle);
        if (target == null)
        {
            return uint.MaxValue;
        }
        return target.WaitOne((int)milliseconds) ? 0u : 258u;
    }

    private static unsafe object CriticalSectionLock(_RTL_CRITICAL_SECTION* section)
    {
        lock (criticalSections)
        {
            object target;
            if (!criticalSections.TryGetValue((int)section, out target))
            {
                target = new object();
                criticalSections[(int)section] = target;
            }
            return target;
        }
    }

    /// <summary>
    /// A critical section may be entered again by the thread that holds it; so may a Monitor.
    /// </summary>
    internal static unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* section)
    {
        Monitor.Enter(CriticalSectionLock(section));
    }

    internal static unsafe void EnterCriticalSection(int section)
    {
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)section);
    }

    internal static unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* section)
    {
        Monitor.Exit(CriticalSectionLock(section));
    }

    internal static unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* section)
    {
        lock (criticalSections)
        {
            criticalSections.Remove((int)section);
        }
    }

    internal static unsafe void DeleteCriticalSection(boost.signals2.critical_section* section)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)section);
    }

    internal static void Sleep(uint milliseconds)
    {
        Thread.Sleep((int)milliseconds);
    }
}
