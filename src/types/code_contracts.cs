// The types that the first commit names and no file declares (shared/design.md: no fields, except values passed by value).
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
