// Stand-in for the product's WPF UI assembly: the managed entry point that the native glue calls,
// and the tracer interface it is handed. It remembers what it was told, and reports unsaved changes
// as a test set them.
namespace NorveVia.UI.Common.Eka
{
    public interface ITracer
    {
    }
}

namespace NorveVia.Kpm.UI
{
    public static class EntryPoint
    {
        internal static int ShutdownCount;
        internal static NorveVia.UI.Common.Eka.ITracer Tracer;
        internal static bool UnsavedChanges;

        public static void Shutdown()
        {
            ShutdownCount++;
        }

        public static void ConfigureTracer(NorveVia.UI.Common.Eka.ITracer tracer)
        {
            Tracer = tracer;
        }

        public static bool HasUnsavedChanges()
        {
            return UnsavedChanges;
        }
    }
}
