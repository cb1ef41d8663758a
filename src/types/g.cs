// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
namespace g
{
    internal struct format_wchar_array { }
    internal struct search_wchar_array { }
    internal struct wchar_array_13 { }
    internal struct wchar_array_37 { }
}
