// The types that the first commit names and no file declares (shared/design.md: no fields, except values passed by value).
namespace g
{
    internal struct format_wchar_array { }
    internal struct search_wchar_array { }
    internal struct wchar_array_13 { }
    internal struct wchar_array_37 { }
}
