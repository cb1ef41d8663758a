// The types that the first commit names and no file declares (shared/design.md: no fields, except values passed by value).
namespace ksn
{
    internal struct KsnSettings { }
    internal struct ServiceRoute { }
    internal struct UserAdditionalData { }
}

namespace ksn.secman
{
    internal struct CryptoKeyInfo { }
}
