// The types that the first commit names and no file declares (shared/design.md: no fields, except values passed by value).
namespace ATL
{
    internal struct CComDynamicUnkArray { }
    internal struct CComObjectRootBase { }
    internal struct bjs { }
    internal struct CAtlExeModule { }
}
