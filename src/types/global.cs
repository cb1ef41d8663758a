// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
internal struct HWND__ { }
internal struct HDC__ { }
internal struct HICON__ { }
internal struct HBITMAP__ { }
internal struct _GUID { }
internal struct _RTL_CRITICAL_SECTION { }
internal struct _WIN32_FIND_DATAW { }
internal struct type_info { }
internal struct __std_type_info_data { }
internal struct _Cvtvec { }
internal struct JSONNode { }
internal enum tag_TRACE_LEVEL { Undefined, Always, Fatal, Danger, Error, Important, Notify, Info, NotImportant, Detailed, Verbose, Debug, Spam }
internal struct bjr { }
