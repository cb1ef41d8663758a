// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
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
