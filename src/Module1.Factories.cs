using System.Collections.Generic;
using System.Threading;
using eka;
using kpm;

internal partial class Module1
{
    /// <summary>
    /// The vtables, each filled once: a factory's is QueryInterface, AddRef, Release,
    /// CreateInstance (one table per factory class), an object's the first three.
    /// </summary>
    private static readonly int[] factoryTables = new int[33];
    private static int objectTable;

    /// <summary>
    /// Which module name serves a class id, per module loader: no file shows the loader's members,
    /// so what it records is kept here, by loader, kind (false: proxy/stub, true: structs) and id.
    /// </summary>
    internal static readonly Dictionary<(int Loader, bool Structs, uint ClassId), string> ModuleClasses = new Dictionary<(int Loader, bool Structs, uint ClassId), string>();

    internal static unsafe int oos(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(0, (int)(delegate*<ajh*, IServiceLocator*, uint, void**, int>)&nfs, iid, factory);
    internal static unsafe int oot(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(1, (int)(delegate*<ajj*, IServiceLocator*, uint, void**, int>)&nfw, iid, factory);
    internal static unsafe int oou(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(2, (int)(delegate*<ajl*, IServiceLocator*, uint, void**, int>)&nga, iid, factory);
    internal static unsafe int oov(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(3, (int)(delegate*<ajn*, IServiceLocator*, uint, void**, int>)&nge, iid, factory);
    internal static unsafe int oow(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(4, (int)(delegate*<ajp*, IServiceLocator*, uint, void**, int>)&ngi, iid, factory);
    internal static unsafe int oox(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(5, (int)(delegate*<ajr*, IServiceLocator*, uint, void**, int>)&ngm, iid, factory);
    internal static unsafe int ooy(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(6, (int)(delegate*<ajt*, IServiceLocator*, uint, void**, int>)&ngq, iid, factory);
    internal static unsafe int ooz(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(7, (int)(delegate*<ajv*, IServiceLocator*, uint, void**, int>)&ngu, iid, factory);
    internal static unsafe int opa(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(8, (int)(delegate*<ajx*, IServiceLocator*, uint, void**, int>)&ngy, iid, factory);
    internal static unsafe int opb(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(9, (int)(delegate*<ajz*, IServiceLocator*, uint, void**, int>)&nhc, iid, factory);
    internal static unsafe int opc(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(10, (int)(delegate*<akb*, IServiceLocator*, uint, void**, int>)&nhg, iid, factory);
    internal static unsafe int opd(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(11, (int)(delegate*<akd*, IServiceLocator*, uint, void**, int>)&nhk, iid, factory);
    internal static unsafe int ope(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(12, (int)(delegate*<akf*, IServiceLocator*, uint, void**, int>)&nho, iid, factory);
    internal static unsafe int opf(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(13, (int)(delegate*<akh*, IServiceLocator*, uint, void**, int>)&nhs, iid, factory);
    internal static unsafe int opg(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(14, (int)(delegate*<akj*, IServiceLocator*, uint, void**, int>)&nhw, iid, factory);
    internal static unsafe int oph(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(15, (int)(delegate*<akl*, IServiceLocator*, uint, void**, int>)&nia, iid, factory);
    internal static unsafe int opi(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(16, (int)(delegate*<akn*, IServiceLocator*, uint, void**, int>)&nie, iid, factory);
    internal static unsafe int opj(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(17, (int)(delegate*<akp*, IServiceLocator*, uint, void**, int>)&nii, iid, factory);
    internal static unsafe int opk(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(18, (int)(delegate*<akr*, IServiceLocator*, uint, void**, int>)&nim, iid, factory);
    internal static unsafe int opl(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(19, (int)(delegate*<akt*, IServiceLocator*, uint, void**, int>)&niq, iid, factory);
    internal static unsafe int opm(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(20, (int)(delegate*<akv*, IServiceLocator*, uint, void**, int>)&niu, iid, factory);
    internal static unsafe int opn(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(21, (int)(delegate*<akx*, IServiceLocator*, uint, void**, int>)&niy, iid, factory);
    internal static unsafe int opo(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(22, (int)(delegate*<akz*, IServiceLocator*, uint, void**, int>)&njc, iid, factory);
    internal static unsafe int opp(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(23, (int)(delegate*<alb*, IServiceLocator*, uint, void**, int>)&njg, iid, factory);
    internal static unsafe int opq(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(24, (int)(delegate*<ald*, IServiceLocator*, uint, void**, int>)&njk, iid, factory);
    internal static unsafe int opr(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(25, (int)(delegate*<alf*, IServiceLocator*, uint, void**, int>)&njo, iid, factory);
    internal static unsafe int ops(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(26, (int)(delegate*<alh*, IServiceLocator*, uint, void**, int>)&njs, iid, factory);
    internal static unsafe int opt(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(27, (int)(delegate*<alj*, IServiceLocator*, uint, void**, int>)&njw, iid, factory);
    internal static unsafe int opu(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(28, (int)(delegate*<all*, IServiceLocator*, uint, void**, int>)&nka, iid, factory);
    internal static unsafe int opv(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(29, (int)(delegate*<aln*, IServiceLocator*, uint, void**, int>)&nke, iid, factory);
    internal static unsafe int opw(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(30, (int)(delegate*<alp*, IServiceLocator*, uint, void**, int>)&nki, iid, factory);
    // The last two factory classes' own CreateInstance is outside the first commit; they create
    // their object the way the others do.
    internal static unsafe int opx(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(31, (int)(delegate*<void*, IServiceLocator*, uint, void**, int>)&CreateClassInstance, iid, factory);
    internal static unsafe int opy(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(32, (int)(delegate*<void*, IServiceLocator*, uint, void**, int>)&CreateClassInstance, iid, factory);

    internal static unsafe int nwc(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nwe(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nwh(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nwk(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nwn(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nwq(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nws(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nwv(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nwy(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxa(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxc(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxe(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxg(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxi(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxk(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxm(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxo(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxq(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxs(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxu(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxw(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nxy(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nya(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nyd(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nyf(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nyh(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nyj(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nyl(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nyn(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nyp(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int nys(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);

    internal static unsafe int CreateClassInstance(void* self, IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);

    /// <summary>
    /// Hands out a new factory when asked for the factory interface (0x80077A33); any other
    /// interface id gives -2147483582 (no interface) and a null factory.
    /// </summary>
    private static unsafe int CreateFactory(int index, int createInstance, uint iid, void** factory)
    {
        if (iid != 2147973683u)
        {
            *factory = null;
            return -2147483582;
        }
        lock (factoryTables)
        {
            if (factoryTables[index] == 0)
            {
                int* table = (int*)malloc(16u);
                table[0] = (int)(delegate*<eka.detail.alv*, uint, void**, int>)&pem;
                table[1] = (int)(delegate*<void*, uint>)&AddRefObject;
                table[2] = (int)(delegate*<void*, uint>)&ReleaseObject;
                table[3] = createInstance;
                factoryTables[index] = (int)table;
            }
        }
        *factory = NewObject(factoryTables[index], iid);
        return 0;
    }

    /// <summary>
    /// One object of a factory's class: the classes' own members are outside the first commit, so
    /// the object answers the interface id it was created for and nothing else.
    /// </summary>
    private static unsafe int CreateObject(uint iid, void** @out)
    {
        lock (factoryTables)
        {
            if (objectTable == 0)
            {
                int* table = (int*)malloc(12u);
                table[0] = (int)(delegate*<eka.detail.alv*, uint, void**, int>)&pem;
                table[1] = (int)(delegate*<void*, uint>)&AddRefObject;
                table[2] = (int)(delegate*<void*, uint>)&ReleaseObject;
                objectTable = (int)table;
            }
        }
        *@out = NewObject(objectTable, iid);
        return 0;
    }

    /// <summary>
    /// A factory or object: +0 vtable, +4 reference count, +8 the interface id it answers. While
    /// it lives it holds one of the module's locks (crl), so ekaCanUnloadModule says no.
    /// </summary>
    private static unsafe void* NewObject(int table, uint iid)
    {
        int* instance = (int*)malloc(12u);
        instance[0] = table;
        instance[1] = 1;
        instance[2] = (int)iid;
        fixed (uint* lockCount = &crl)
        {
            Interlocked.Increment(ref *(int*)lockCount);
        }
        return instance;
    }

    /// <summary>
    /// QueryInterface of the module's factories and objects: the id they answer adds a reference
    /// and gives the object itself; another gives -2147483582 and null.
    /// </summary>
    internal static unsafe int pem(eka.detail.alv* self, uint iid, void** obj)
    {
        if (iid != *(uint*)((nint)self + 8))
        {
            *obj = null;
            return -2147483582;
        }
        AddRefObject(self);
        *obj = self;
        return 0;
    }

    private static unsafe uint AddRefObject(void* self)
    {
        return (uint)Interlocked.Increment(ref *(int*)((nint)self + 4));
    }

    /// <summary>
    /// The last reference frees the object and gives back its module lock.
    /// </summary>
    private static unsafe uint ReleaseObject(void* self)
    {
        int count = Interlocked.Decrement(ref *(int*)((nint)self + 4));
        if (count == 0)
        {
            free(self);
            fixed (uint* lockCount = &crl)
            {
                Interlocked.Decrement(ref *(int*)lockCount);
            }
        }
        return (uint)count;
    }

    /// <summary>
    /// Release through the vtable (slot 2).
    /// </summary>
    internal static unsafe void lou(void* instance)
    {
        ((delegate*<void*, uint>)*(int*)(*(int*)instance + 8))(instance);
    }

    internal static unsafe void rry(EkaModuleLoader* loader, uint proxyStubClsId, eka.types.cr* name)
    {
        RecordModuleClass(loader, false, proxyStubClsId, name);
    }

    internal static unsafe void rrz(EkaModuleLoader* loader, uint structsClsId, eka.types.cr* name)
    {
        RecordModuleClass(loader, true, structsClsId, name);
    }

    private static unsafe void RecordModuleClass(EkaModuleLoader* loader, bool structs, uint clsid, eka.types.cr* name)
    {
        // The length's top bit is reserved (RemoveTrailingSeparator).
        string module = new string(*(char**)name, 0, *(int*)((nint)name + 4) & int.MaxValue);
        lock (ModuleClasses)
        {
            ModuleClasses[((int)loader, structs, clsid)] = module;
        }
    }
}
