// Stand-in for the four sub-modules the module links statically (the machine id provider, the
// packet header filter, the common classes, the hardware id provider): other libraries of the
// product. None of them is here, so none serves a class id: each answers -2147483581
// (0x80000043, class not served) and ekaGetObjectFactory goes on to the module's own ids.
internal partial class Module1
{
    internal static unsafe int ekaGetObjectFactory_kpm_machine_id_provider(eka.IServiceLocator* sl, uint clsid, eka.IObjectFactory** factory)
    {
        return -2147483581;
    }

    internal static unsafe int ekaGetObjectFactory_kpm_packet_header_filter(eka.IServiceLocator* sl, uint clsid, eka.IObjectFactory** factory)
    {
        return -2147483581;
    }

    internal static unsafe int ekaGetObjectFactory_common(eka.IServiceLocator* sl, uint clsid, eka.IObjectFactory** factory)
    {
        return -2147483581;
    }

    internal static unsafe int ekaGetObjectFactory_gt_hardware_id_provider(eka.IServiceLocator* sl, uint clsid, eka.IObjectFactory** factory)
    {
        return -2147483581;
    }
}
