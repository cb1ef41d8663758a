// Stand-in for user32's message queues, and kernel32's GetCurrentThreadId, the id a queue is
// known by. A thread gets its queue at its first queue call (making a window, peeking, waiting),
// as in Win32. A window is a handle in the handle table (Kernel32.cs) whose object is the queue
// of the thread that made it. A queued message is the seven words of an MSG: +0 hwnd, +4 message,
// +8 wParam, +12 lParam, +16 time, +20 and +24 the cursor point (0 here: there is no cursor).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
    private static readonly Dictionary<uint, List<int[]>> threadQueues = new Dictionary<uint, List<int[]>>();

    [ThreadStatic]
    private static List<int[]> threadQueue;

    internal static uint GetCurrentThreadId()
    {
        return (uint)Thread.CurrentThread.ManagedThreadId;
    }

    private static List<int[]> CurrentQueue()
    {
        if (threadQueue == null)
        {
            threadQueue = new List<int[]>();
            lock (threadQueues)
            {
                threadQueues[GetCurrentThreadId()] = threadQueue;
            }
        }
        return threadQueue;
    }

    private static void PostToQueue(List<int[]> queue, int hwnd, uint message, uint wParam, int lParam)
    {
        lock (queue)
        {
            queue.Add(new int[] { hwnd, (int)message, (int)wParam, lParam, Environment.TickCount, 0, 0 });
            Monitor.PulseAll(queue);
        }
    }

    /// <summary>
    /// No window here is shown or drawn, so class, name, style, place, size, parent, menu and
    /// creation data have nothing to act on: the window is its handle, bound to the calling
    /// thread's queue.
    /// </summary>
    internal static unsafe HWND__* CreateWindowExW(uint dwExStyle, char* lpClassName, char* lpWindowName, uint dwStyle, int X, int Y, int nWidth, int nHeight, HWND__* hWndParent, void* hMenu, void* hInstance, void* lpParam)
    {
        return (HWND__*)AddHandle(CurrentQueue());
    }

    /// <summary>
    /// Queues the message for the window's thread and returns at once. A handle that is no window
    /// fails with ERROR_INVALID_WINDOW_HANDLE (1400).
    /// </summary>
    internal static unsafe int PostMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam)
    {
        List<int[]> queue = HandleObject<List<int[]>>(hWnd);
        if (queue == null)
        {
            SetLastError(1400u);
            return 0;
        }
        PostToQueue(queue, (int)hWnd, Msg, wParam, lParam);
        return 1;
    }

    internal static unsafe int PostMessageW(int hWnd, uint Msg, uint wParam, int lParam)
    {
        return PostMessageW((HWND__*)hWnd, Msg, wParam, lParam);
    }

    /// <summary>
    /// Queues a message with no window for the thread. A thread that has no queue yet fails with
    /// ERROR_INVALID_THREAD_ID (1444).
    /// </summary>
    internal static int PostThreadMessageW(uint idThread, uint Msg, uint wParam, int lParam)
    {
        List<int[]> queue;
        lock (threadQueues)
        {
            threadQueues.TryGetValue(idThread, out queue);
        }
        if (queue == null)
        {
            SetLastError(1444u);
            return 0;
        }
        PostToQueue(queue, 0, Msg, wParam, lParam);
        return 1;
    }

    /// <summary>
    /// The callers pass no handles, so the wait is on the calling thread's queue alone:
    /// WAIT_OBJECT_0 + nCount once a message is queued, WAIT_TIMEOUT (258) when the time runs out.
    /// Every message here is a posted one, which each wake mask the callers pass includes.
    /// </summary>
    internal static unsafe uint MsgWaitForMultipleObjects(uint nCount, void* pHandles, int fWaitAll, uint dwMilliseconds, uint dwWakeMask)
    {
        List<int[]> queue = CurrentQueue();
        lock (queue)
        {
            while (queue.Count == 0)
            {
                if (!Monitor.Wait(queue, (int)dwMilliseconds))
                {
                    return 258u;
                }
            }
        }
        return nCount;
    }

    /// <summary>
    /// Copies the first message of the calling thread's queue that is for hWnd (any, when null)
    /// and within [wMsgFilterMin, wMsgFilterMax] (any, when both are 0) into the MSG at lpMsg, and
    /// takes it out of the queue with PM_REMOVE (1). 0 when there is none.
    /// </summary>
    internal static unsafe int PeekMessageW(void* lpMsg, HWND__* hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg)
    {
        List<int[]> queue = CurrentQueue();
        lock (queue)
        {
            for (int index = 0; index < queue.Count; index++)
            {
                int[] message = queue[index];
                if ((hWnd == null || message[0] == (int)hWnd)
                    && (wMsgFilterMin == 0u && wMsgFilterMax == 0u || (uint)message[1] >= wMsgFilterMin && (uint)message[1] <= wMsgFilterMax))
                {
                    if ((wRemoveMsg & 1u) != 0u)
                    {
                        queue.RemoveAt(index);
                    }
                    Marshal.Copy(message, 0, (IntPtr)lpMsg, 7);
                    return 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Nothing here registers a window class, so every window has the default window procedure,
    /// which does nothing with the application's posted messages and returns 0.
    /// </summary>
    internal static unsafe int DispatchMessageW(void* lpMsg)
    {
        return 0;
    }
}
