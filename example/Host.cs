// A host does what the product's loader does with the module: it asks for class factories, then
// runs the application on its thread, and ends the run by posting WM_QUIT to that thread.
using System;
using System.Threading;

internal static class Host
{
    private static unsafe int Main()
    {
        void* factory;
        int result = Module1.ekaGetObjectFactory(null, 1470658538u, (eka.IObjectFactory**)&factory);
        Console.WriteLine("ekaGetObjectFactory(1470658538): " + result);
        if (result == 0)
        {
            // CreateInstance is the factory's fourth slot: (self, service locator, interface id, out).
            void* instance;
            result = ((delegate*<void*, eka.IServiceLocator*, uint, void**, int>)*(int*)(*(int*)factory + 12))(factory, null, 1u, &instance);
            Console.WriteLine("CreateInstance: " + result);
            if (result == 0)
            {
                Module1.ReleaseInterface(instance);
            }
            Module1.ReleaseInterface(factory);
        }
        Console.WriteLine("ekaGetObjectFactory(12345): " + Module1.ekaGetObjectFactory(null, 12345u, (eka.IObjectFactory**)&factory));

        // WM_QUIT (18) can be posted once the run has made its thread's message queue: until then
        // the post fails, and the timer tries again.
        uint thread = Module1.GetCurrentThreadId();
        Timer timer = null;
        timer = new Timer(state =>
        {
            if (Module1.PostThreadMessageW(thread, 18u, 0u, 0) != 0)
            {
                timer.Dispose();
            }
        }, null, 1000, 500);
        Console.WriteLine("RunApplication: " + Module1.RunApplication(null, null, null));
        return 0;
    }
}
