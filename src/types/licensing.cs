// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
namespace licensing.agreements
{
    internal struct AcceptanceFact { }
}
