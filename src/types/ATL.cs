// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
namespace ATL
{
    internal struct CComDynamicUnkArray { }
    internal struct CComObjectRootBase { }
    internal struct bjs { }
    internal struct CAtlExeModule { }
}
