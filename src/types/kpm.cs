// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
namespace kpm
{
    internal struct Application { }
    internal struct CustomConfig { }
    /// <summary>
    /// DuplicateChecker reads this by byte offsets. At +4 is a pointer to the block shared with
    /// copies. At +20 is the checking flag, 1 while the loop runs and set back to 0 when it ends.
    /// At +24 is the latest handed-over command line: a malloc block of UTF-16 units ending in a
    /// zero, freed and replaced by each new handover.
    /// </summary>
    internal struct DuplicateProcessManager { }
    internal struct EkaModuleLoader { }
    internal struct FileSignatureChecker { }
    internal struct IKeyValueStorage { }
    /// <summary>
    /// GetIgnoredUrlPrefixes turns the word at +4 into a GCHandle and casts its target to
    /// List&lt;string&gt;. A target of any other type makes that cast throw InvalidCastException.
    /// </summary>
    internal struct WebAccountProviderImpl { }
    internal struct PermanentSettings { }
    internal struct SettingsExporter { }
    internal struct OperateByCurrentUserImpl { }
    internal struct OperateByCurrentUserObject { }
    internal struct SettingsExporterObject { }
    internal struct PermanentSettingsBase { }
    internal struct SettingsExporterBase { }
    internal struct OperateByCurrentUserBase { }
    internal struct Factory57A877EA { }
    internal struct Factory5A0799A5 { }
    internal struct Factory6BE03AB1 { }
    internal struct Factory8F1C4AAE { }
    internal struct FactoryAED10B24 { }
    internal struct Factory169FF144 { }
    internal struct FactoryD5210374 { }
    internal struct Factory3A9229EF { }
    internal struct FactoryC08B1063 { }
    internal struct FactoryC4A7809B { }
    internal struct Factory4AE442D0 { }
    internal struct FactoryF9B93ECF { }
    internal struct FactoryE0A2701B { }
    internal struct Factory4484BDE4 { }
    internal struct Factory2AB93D26 { }
    internal struct Factory87061D2D { }
    internal struct FactoryBA1493ED { }
    internal struct Factory23CDD925 { }
    internal struct Factory518211D6 { }
    internal struct FactoryF5B71C85 { }
    internal struct Factory09EF287D { }
    internal struct FactoryEFEAE6BD { }
    internal struct FactoryEE9DF7AD { }
    internal struct Factory3CB57CE9 { }
    internal struct Factory68C2A068 { }
    internal struct Factory21C7CE88 { }
    internal struct Factory3D462017 { }
    internal struct Factory5A0D0FF7 { }
    internal struct FactoryD7CC0F55 { }
    internal struct Factory4207A954 { }
    internal struct FactoryDF95A2F4 { }
}

namespace kpm.ad.ServiceManagerInitializer
{
    internal struct ExtendEnvironment { }
    internal struct FacadeParametersProvider { }
    internal struct KsnSettingsProvider { }
}

namespace kpm.ad.af.__l5
{
    internal struct ToUpperLambda { }
}

namespace kpm.ah.__l2
{
    internal struct ContainsPatternLambda { }
}

namespace kpm.bl.entity
{
    /// <summary>
    /// MoveWebAccountEntity copies a fixed 172 bytes with memmove and returns the destination. The
    /// size is written into that call, because sizeof of this empty struct is 1.
    /// </summary>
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
    /// <summary>
    /// This enum is empty. Its underlying type is int and any int can be cast to it, but no value,
    /// not even 0, has a name, so ToString prints the number.
    /// </summary>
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
    internal struct PermanentSettingsObject { }
}
