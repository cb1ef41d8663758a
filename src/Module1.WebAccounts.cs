using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// The provider's ignored URL prefixes. The native provider holds the managed List&lt;string&gt;
    /// through a GCHandle at +4 (its vtable is at +0).
    /// </summary>
    internal static unsafe List<string> GetIgnoredUrlPrefixes(kpm.WebAccountProviderImpl* self)
    {
        return (List<string>)GCHandle.FromIntPtr(*(System.IntPtr*)((nint)self + 4)).Target;
    }

    // No file shows the members of a web account entity (172 bytes), an entity, the settings
    // records or the exporters: they are plain bytes, so destroying one frees nothing and a move
    // copies its bytes.
    internal static unsafe void DestroyWebAccountEntity(kpm.bl.entity.WebAccountEntity* self)
    {
    }

    internal static unsafe kpm.bl.entity.WebAccountEntity* MoveWebAccountEntity(kpm.bl.entity.WebAccountEntity* self, kpm.bl.entity.WebAccountEntity* other)
    {
        memmove(self, other, 172u);
        return self;
    }

    internal static unsafe void DestroyEntity(kpm.bl.entity.Entity* self)
    {
    }

    internal static unsafe void DestroyPermanentSettingsBase(kpm.PermanentSettingsBase* self)
    {
    }

    internal static unsafe void DestroyOperateByCurrentUserBase(kpm.OperateByCurrentUserBase* self)
    {
    }

    internal static unsafe void DestroySettingsExporterBase(kpm.SettingsExporterBase* self)
    {
    }
}
