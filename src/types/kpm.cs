// The types that the first commit names and no file declares (shared/design.md: no fields, except values passed by value).
namespace kpm
{
    internal struct Application { }
    internal struct CustomConfig { }
    internal struct DuplicateProcessManager { }
    internal struct EkaModuleLoader { }
    internal struct FileSignatureChecker { }
    internal struct IKeyValueStorage { }
    internal struct WebAccountProviderImpl { }
    internal struct PermanentSettings { }
    internal struct SettingsExporter { }
    internal struct OperateByCurrentUserImpl { }
    internal struct aje { }
    internal struct ajf { }
    internal struct amb { }
    internal struct alu { }
    internal struct alw { }
    internal struct ajh { }
    internal struct ajj { }
    internal struct ajl { }
    internal struct ajn { }
    internal struct ajp { }
    internal struct ajr { }
    internal struct ajt { }
    internal struct ajv { }
    internal struct ajx { }
    internal struct ajz { }
    internal struct akb { }
    internal struct akd { }
    internal struct akf { }
    internal struct akh { }
    internal struct akj { }
    internal struct akl { }
    internal struct akn { }
    internal struct akp { }
    internal struct akr { }
    internal struct akt { }
    internal struct akv { }
    internal struct akx { }
    internal struct akz { }
    internal struct alb { }
    internal struct ald { }
    internal struct alf { }
    internal struct alh { }
    internal struct alj { }
    internal struct all { }
    internal struct aln { }
    internal struct alp { }
}

namespace kpm.ad.ServiceManagerInitializer
{
    internal struct ExtendEnvironment { }
    internal struct rn { }
    internal struct ro { }
}

namespace kpm.ad.af.__l5
{
    internal struct oy { }
}

namespace kpm.ah.__l2
{
    internal struct agm { }
}

namespace kpm.bl.entity
{
    internal struct WebAccountEntity { }
    internal struct Entity { }
    internal struct GroupableEntity { }
}

namespace kpm.ipm
{
    internal struct IClient { }
}

namespace kpm.ipm.mode
{
    internal enum Enum { }
}

namespace kpm.product_helper
{
    internal struct DuplicateProcessGuard { }
}

namespace kpm.ui
{
    internal struct InterprocessMessaging { }
    internal struct MessageLoop { }
    internal struct NativeDatabaseEventPublisher { }
    internal struct NativeProcessEventPublisher { }
    internal struct NewUiProviderImpl { }
    internal struct UiCore { }
}

namespace kpm.ui.proxy
{
    internal struct IProxySettingController { }
}

namespace kpm.ui.tray
{
    internal struct Localizer { }
    internal struct PopupMenu { }
    internal struct RecentAccountData { }
    internal struct Submenu { }
    internal struct TrayIcon { }
}

namespace kpm.bl.entity.validation
{
    internal struct LoginValidationResult { }
}

namespace kpm.trace
{
    internal struct aiw { }
}
