// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
namespace eka
{
    /// <summary>
    /// These markers have no fields, so a value of one of these types holds nothing. Only pointers
    /// to them lead to data, and that data is reached by byte offsets.
    /// </summary>
    internal struct CheckFailedException { }
    internal struct CheckResultFailedException { }
    internal struct CriticalSection { }
    /// <summary>
    /// eka.Event here and eka.windows.Event are separate types. Inside namespace eka.windows the
    /// short name Event resolves to the inner one, so code there must write eka.Event to mean this
    /// one.
    /// </summary>
    internal struct Event { }
    internal struct Exception { }
    internal struct GetInterfaceException { }
    internal struct IServiceLocator { }
    internal struct ITracer
    {
        /// <summary>
        /// TraceLevel counts from None = 0 up to Spam = 10 in declared order, e.g. Warning = 4 and
        /// Debug = 9. The global tag_TRACE_LEVEL runs from Undefined = 0 to Spam = 12, so a cast
        /// keeps the number, not the name: Spam here (10) becomes Verbose there.
        /// </summary>
        internal enum TraceLevel { None, Always, Fatal, Error, Warning, Important, Notify, Info, Detailed, Debug, Spam }
    }
    internal struct Mutex { }
    internal struct ResultCodeException { }
    internal struct RuntimeError { }
    internal struct aem { }
    internal struct proxy_setting_controller_ptr { }
    internal struct ipm_client_ptr { }
    internal struct afa { }
    internal struct ipm_mode_holder { }
    internal struct basic_string_char_range { }
    internal struct agj { }
    internal struct aqo { }
    internal struct aqq { }
    internal struct bbm { }
    internal struct bbn { }
    internal struct web_account_entity_range { }
    internal struct bcs { }
    internal struct bcw { }
    internal struct bij { }
    internal struct allocator_holder_base { }
    internal struct guid_t { }
    internal struct allocator_holder { }
    internal struct mx { }
    internal struct nt { }
    internal struct nu { }
    internal struct ob { }
    internal struct qt { }
    internal struct rl { }
    internal struct ReadBuffer { }
    internal struct key_value_storage_ptr { }
    internal struct optional_rotation_settings { }
    internal struct sr { }
    internal struct optional_file_channel_config { }
    internal struct sw { }
    internal struct critical_section_guard { }
    internal struct crypto_key_info_allocator { }
    internal struct service_route_allocator { }
    internal struct user_additional_data_allocator { }
    internal struct key_value_pair_range { }
    internal struct config_file_range { }
    internal struct IObjectFactory { }
}

namespace eka.detail
{
    internal struct DebugRefCounter { }
    internal struct RefCounter { }
    internal struct TraceStream2 { }
    internal struct aex { }
    internal struct EkaObjectImpl { }
    internal struct FileHandleHolder { }
    internal struct WaitableHandleHolder { }
    internal struct ReadBufferImpl { }
}

namespace eka.filesystem
{
    /// <summary>
    /// eka.filesystem.FileFind and eka.windows.filesystem.FileFind are two types. From inside
    /// eka.windows.filesystem the short name FileFind means the latter.
    /// </summary>
    internal struct FileFind { }
    /// <summary>
    /// Stack and Entry are nested types, so code outside FileWalker must write
    /// FileWalker.Stack.Entry to reach Entry.
    /// </summary>
    internal struct FileWalker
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
    internal struct WStringRefLambda { }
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
    internal struct vector_key_data { }
    internal struct aal { }
    internal struct vector_basic_string_char { }
    internal struct afd { }
    internal struct aff { }
    internal struct vector_std_wstring { }
    internal struct vector_combined_criteria { }
    internal struct vector_http_header_item { }
    internal struct aoq { }
    internal struct aru { }
    internal struct arw { }
    internal struct vector_https_encryption_info { }
    internal struct bie { }
    internal struct basic_string_wchar { }
    internal struct basic_string_char { }
    internal struct basic_string_wchar_buffer { }
    internal struct basic_string_wchar_deleter { }
    internal struct vector_uint8 { }
    internal struct ky { }
    internal struct vector_agreement_info { }
    internal struct vector_crypto_key_info { }
    internal struct vector_service_route { }
    internal struct vector_user_additional_data { }
    internal struct vector_key_value_pair { }
    internal struct vector_config_file { }
    internal struct tu { }
    internal struct tw { }
    internal struct ty { }
    internal struct ua { }
    internal struct uf { }
    internal struct range_wchar { }
}

namespace eka.vector_detail
{
    internal struct wstring_range_inserter { }
    internal struct azv { }
    internal struct azw { }
    internal struct guid_range_inserter { }
    internal struct https_info_fill_inserter { }
    internal struct byte_range_inserter { }
    internal struct inserter_copy_config_file { }
    internal struct inserter_copy_key_value_pair { }
    internal struct inserter_fill_key_value_pair { }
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
    /// <summary>
    /// CreateDisposition numbers its names 0 to 4 in declared order, so CreateAlways = 0,
    /// OpenExisting = 3 and TruncateExisting = 4. The values are ordinals, so OR-ing them yields
    /// another name: Create | OpenAlways = 3 = OpenExisting.
    /// </summary>
    internal enum CreateDisposition { CreateAlways, Create, OpenAlways, OpenExisting, TruncateExisting }
    /// <summary>
    /// AccessMode values are single bits that combine with |, e.g. Read | ShareRead = 5 and Read |
    /// Write | ShareRead | ShareWrite = 15. The enum has no [Flags] attribute, so ToString on a
    /// combined value prints the number, not the names.
    /// </summary>
    internal enum AccessMode { Read = 1, Write = 2, ShareRead = 4, ShareWrite = 8, ShareDelete = 16 }
    /// <summary>
    /// FileFlags uses bits too, so WriteThrough | DeleteOnClose = 3, and 0 means neither flag.
    /// </summary>
    internal enum FileFlags { WriteThrough = 1, DeleteOnClose = 2 }
}
