// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
namespace code_contracts
{
    internal struct ContractViolationException { }
    internal struct FailureInfo { }
    internal struct NonAssignable { }
    internal struct RequireViolationException { }
    internal struct SourceInfo { }
    internal struct bjt { }
    internal struct bky { }
}
