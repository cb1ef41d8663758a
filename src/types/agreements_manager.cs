// The types that the first commit names and no file declares (shared/design.md: no fields, except values passed by value).
namespace agreements_manager
{
    internal struct AgreementInfo { }
}
