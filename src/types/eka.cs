// The types that the first commit names and no file declares (shared/design.md: no fields, except values passed by value).
namespace eka
{
    internal struct CheckFailedException { }
    internal struct CheckResultFailedException { }
    internal struct CriticalSection { }
    internal struct Event { }
    internal struct Exception { }
    internal struct GetInterfaceException { }
    internal struct IServiceLocator { }
    internal struct ITracer
    {
        internal enum TraceLevel { None, Always, Fatal, Error, Warning, Important, Notify, Info, Detailed, Debug, Spam }
    }
    internal struct Mutex { }
    internal struct ResultCodeException { }
    internal struct RuntimeError { }
    internal struct aem { }
    internal struct aen { }
    internal struct aeo { }
    internal struct afa { }
    internal struct afb { }
    internal struct aga { }
    internal struct agj { }
    internal struct aqo { }
    internal struct aqq { }
    internal struct bbm { }
    internal struct bbn { }
    internal struct bbo { }
    internal struct bcs { }
    internal struct bcw { }
    internal struct bij { }
    internal struct dp { }
    internal struct guid_t { }
    internal struct he { }
    internal struct mx { }
    internal struct nt { }
    internal struct nu { }
    internal struct ob { }
    internal struct qt { }
    internal struct rl { }
    internal struct ru { }
    internal struct sj { }
    internal struct sq { }
    internal struct sr { }
    internal struct ss { }
    internal struct sw { }
    internal struct tk { }
    internal struct tv { }
    internal struct tx { }
    internal struct tz { }
    internal struct yz { }
    internal struct zc { }
    internal struct IObjectFactory { }
}

namespace eka.detail
{
    internal struct DebugRefCounter { }
    internal struct RefCounter { }
    internal struct TraceStream2 { }
    internal struct aex { }
    internal struct alv { }
    internal struct gl { }
    internal struct qs { }
    internal struct td { }
}

namespace eka.filesystem
{
    internal struct FileFind { }
    internal struct ahk
    {
        internal struct Stack
        {
            internal struct Entry { }
        }
    }
}

namespace eka.filesystem.detail.bz
{
    internal struct NameSeparatorCompare { }
}

namespace eka.filesystem.detail.z.__l2
{
    internal struct bmj { }
}

namespace eka.memory_detail
{
    internal struct bdd { }
    internal struct bil { }
    internal struct bin { }
}

namespace eka.stream
{
    internal struct format_options_t { }
}

namespace eka.tracer
{
    internal struct RotationSettings { }
}

namespace eka.types
{
    internal struct aak { }
    internal struct aal { }
    internal struct afc { }
    internal struct afd { }
    internal struct aff { }
    internal struct ags { }
    internal struct agw { }
    internal struct aob { }
    internal struct aoq { }
    internal struct aru { }
    internal struct arw { }
    internal struct bid { }
    internal struct bie { }
    internal struct cr { }
    internal struct da { }
    internal struct hc { }
    internal struct hd { }
    internal struct jj { }
    internal struct ky { }
    internal struct od { }
    internal struct sm { }
    internal struct sn { }
    internal struct so { }
    internal struct su { }
    internal struct tq { }
    internal struct tu { }
    internal struct tw { }
    internal struct ty { }
    internal struct ua { }
    internal struct uf { }
    internal struct xx { }
}

namespace eka.vector_detail
{
    internal struct agy { }
    internal struct azv { }
    internal struct azw { }
    internal struct azx { }
    internal struct bih { }
    internal struct bim { }
    internal struct uq { }
    internal struct ur { }
    internal struct yf { }
}

namespace eka.windows
{
    internal struct Event { }
    internal struct File { }
    internal struct qu { }
}

namespace eka.windows.filesystem
{
    internal struct FileFind { }
    internal struct FileType { }
}

namespace eka.windows.filesystem.detail
{
    internal struct GetStartDirectoryImpl { }
    internal struct GetStartImagePathImpl { }
}

namespace eka.file_flags
{
    internal enum CreateDisposition { CreateAlways, Create, OpenAlways, OpenExisting, TruncateExisting }
    internal enum AccessMode { Read = 1, Write = 2, ShareRead = 4, ShareWrite = 8, ShareDelete = 16 }
    internal enum FileFlags { WriteThrough = 1, DeleteOnClose = 2 }
}
