// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
namespace app_core.detail
{
    internal struct bkc { }
    internal struct rr { }
    internal struct rs { }
    internal struct rt { }
}

namespace app_core.environment
{
    internal struct KeyValuePair { }
}

namespace app_core.helpers
{
    internal struct SpinLock { }
}

namespace app_core.loader
{
    internal struct IApplicationController { }
    internal struct IApplicationInfrastructureLoader { }
    internal struct IApplicationStateReporter { }
    internal struct LoaderFactory { }
}

namespace app_core.service_manager
{
    internal struct ConfigFile { }
}

namespace app_core.task_manager.v2
{
    internal struct ProfileDatabaseConfiguration { }
    internal struct TaskManagerConfiguration { }
}

namespace app_core.tracer_controller
{
    internal struct FileChannelConfig { }
}
