// Stand-in for ole32's out-of-process server calls: the server process's reference count and the
// revocation of registered class objects.
using System.Threading;

internal partial class Module1
{
    private static int serverProcessReferences;

    /// <summary>
    /// Both return the count after the change.
    /// </summary>
    internal static uint CoAddRefServerProcess()
    {
        return (uint)Interlocked.Increment(ref serverProcessReferences);
    }

    internal static uint CoReleaseServerProcess()
    {
        return (uint)Interlocked.Decrement(ref serverProcessReferences);
    }

    /// <summary>
    /// Nothing here calls CoRegisterClassObject, so no cookie names a registration:
    /// CO_E_OBJNOTREG (0x800401FB).
    /// </summary>
    internal static int CoRevokeClassObject(uint dwRegister)
    {
        return -2147220997;
    }
}
