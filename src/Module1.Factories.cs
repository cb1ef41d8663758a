/*
 * Hands out reference-counted factories and objects to the module's callers, and records the
 * module names that module loaders register against class ids. Each GetFactory entry point passes
 * a fixed table index and a CreateInstance pointer to CreateFactory. CreateFactory builds that
 * index's four-slot vtable on first use and wraps it in a block from NewObject. Every
 * CreateInstance and CreateObject entry leads to CreateObject, which builds one shared three-slot
 * vtable on first use. Both paths share the factoryTables lock. Each live factory or object holds
 * one count in ModuleLockCount until its last ReleaseObject.
 */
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
    /// <summary>
    /// Zero until the first CreateObject call, then the address of the shared 12-byte object
    /// vtable. It is written only under the factoryTables lock and is never freed.
    /// </summary>
    private static int objectTable;

    /// <summary>
    /// Which module name serves a class id, per module loader: no file shows the loader's members,
    /// so what it records is kept here, by loader, kind (false: proxy/stub, true: structs) and id.
    /// </summary>
    internal static readonly Dictionary<(int Loader, bool Structs, uint ClassId), string> ModuleClasses = new Dictionary<(int Loader, bool Structs, uint ClassId), string>();

    /// <summary>
    /// The service locator is ignored. The index picks the factoryTables slot, and the
    /// CreateInstance pointer is stored only by the call that first fills that slot. Later calls
    /// reuse the table that already exists there. Each index, from 0 here to 32, has exactly one
    /// GetFactory entry, so no two factory classes share a table.
    /// </summary>
    internal static unsafe int GetFactory57A877EA(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(0, (int)(delegate*<Factory57A877EA*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory5A0799A5(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(1, (int)(delegate*<Factory5A0799A5*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory6BE03AB1(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(2, (int)(delegate*<Factory6BE03AB1*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory8F1C4AAE(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(3, (int)(delegate*<Factory8F1C4AAE*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryAED10B24(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(4, (int)(delegate*<FactoryAED10B24*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory169FF144(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(5, (int)(delegate*<Factory169FF144*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryD5210374(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(6, (int)(delegate*<FactoryD5210374*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory3A9229EF(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(7, (int)(delegate*<Factory3A9229EF*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryC08B1063(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(8, (int)(delegate*<FactoryC08B1063*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryC4A7809B(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(9, (int)(delegate*<FactoryC4A7809B*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory4AE442D0(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(10, (int)(delegate*<Factory4AE442D0*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryF9B93ECF(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(11, (int)(delegate*<FactoryF9B93ECF*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryE0A2701B(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(12, (int)(delegate*<FactoryE0A2701B*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory4484BDE4(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(13, (int)(delegate*<Factory4484BDE4*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory2AB93D26(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(14, (int)(delegate*<Factory2AB93D26*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory87061D2D(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(15, (int)(delegate*<Factory87061D2D*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryBA1493ED(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(16, (int)(delegate*<FactoryBA1493ED*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory23CDD925(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(17, (int)(delegate*<Factory23CDD925*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory518211D6(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(18, (int)(delegate*<Factory518211D6*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryF5B71C85(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(19, (int)(delegate*<FactoryF5B71C85*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory09EF287D(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(20, (int)(delegate*<Factory09EF287D*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryEFEAE6BD(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(21, (int)(delegate*<FactoryEFEAE6BD*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryEE9DF7AD(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(22, (int)(delegate*<FactoryEE9DF7AD*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory3CB57CE9(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(23, (int)(delegate*<Factory3CB57CE9*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory68C2A068(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(24, (int)(delegate*<Factory68C2A068*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory21C7CE88(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(25, (int)(delegate*<Factory21C7CE88*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory3D462017(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(26, (int)(delegate*<Factory3D462017*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory5A0D0FF7(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(27, (int)(delegate*<Factory5A0D0FF7*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryD7CC0F55(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(28, (int)(delegate*<FactoryD7CC0F55*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactory4207A954(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(29, (int)(delegate*<Factory4207A954*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    internal static unsafe int GetFactoryDF95A2F4(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(30, (int)(delegate*<FactoryDF95A2F4*, IServiceLocator*, uint, void**, int>)&CreateInstance, iid, factory);
    // The last two factory classes' own CreateInstance is not in this module; they create
    // their object the way the others do.
    internal static unsafe int GetFactory9070C876(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(31, (int)(delegate*<void*, IServiceLocator*, uint, void**, int>)&CreateClassInstance, iid, factory);
    /// <summary>
    /// Index 32 is the last of the 33 factoryTables slots, so a new factory class needs the array
    /// to grow as well.
    /// </summary>
    internal static unsafe int GetFactoryF96F24D6(IServiceLocator* sl, uint iid, void** factory) => CreateFactory(32, (int)(delegate*<void*, IServiceLocator*, uint, void**, int>)&CreateClassInstance, iid, factory);

    /// <summary>
    /// Neither the service locator nor the class name is used: whatever the class, the result is a
    /// plain object answering iid, with a count of 1.
    /// </summary>
    internal static unsafe int CreateObject57A877EA(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject5A0799A5(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject6BE03AB1(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject8F1C4AAE(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectAED10B24(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject169FF144(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectD5210374(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject3A9229EF(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectC08B1063(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectC4A7809B(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject4AE442D0(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectF9B93ECF(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectE0A2701B(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject4484BDE4(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject2AB93D26(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject87061D2D(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectBA1493ED(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject23CDD925(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject518211D6(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectF5B71C85(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject09EF287D(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectEFEAE6BD(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectEE9DF7AD(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject3CB57CE9(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject68C2A068(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject21C7CE88(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject3D462017(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject5A0D0FF7(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectD7CC0F55(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObject4207A954(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);
    internal static unsafe int CreateObjectDF95A2F4(IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);

    /// <summary>
    /// Sits in slot 3 of the tables for indexes 31 and 32. The factory pointer (self) is ignored,
    /// so the object it creates does not depend on which factory was asked.
    /// </summary>
    internal static unsafe int CreateClassInstance(void* self, IServiceLocator* sl, uint iid, void** @out) => CreateObject(iid, @out);

    /// <summary>
    /// Hands out a new factory when asked for the factory interface (0x80077A33); any other
    /// interface id gives -2147483582 (no interface) and a null factory.
    /// </summary>
    private static unsafe int CreateFactory(int index, int createInstance, uint iid, void** factory)
    {
        // The id check runs before any table or block is allocated, so a wrong id leaves
        // factoryTables and ModuleLockCount untouched.
        if (iid != 2147973683u)
        {
            *factory = null;
            return -2147483582;
        }
        // The lock stops two threads that ask for the same index at once from each building a
        // table. The slot is written only after all four entries are set, so a reader never sees a
        // half-filled table.
        lock (factoryTables)
        {
            if (factoryTables[index] == 0)
            {
                // Four 4-byte slots: QueryInterface, AddRef, Release and CreateInstance. The host
                // reaches CreateInstance at +12. This table is never freed, so it outlives every
                // factory that points to it.
                int* table = (int*)malloc(16u);
                table[0] = (int)(delegate*<eka.detail.EkaObjectImpl*, uint, void**, int>)&QueryInterfaceObject;
                table[1] = (int)(delegate*<void*, uint>)&AddRefObject;
                table[2] = (int)(delegate*<void*, uint>)&ReleaseObject;
                table[3] = createInstance;
                factoryTables[index] = (int)table;
            }
        }
        *factory = NewObject(factoryTables[index], iid);
        // The caller owns the single reference in the new factory and gives it back with
        // ReleaseInterface.
        return 0;
    }

    /// <summary>
    /// One object of a factory's class: the classes' own members are not in this module, so
    /// the object answers the interface id it was created for and nothing else.
    /// </summary>
    private static unsafe int CreateObject(uint iid, void** @out)
    {
        // The object table shares the factoryTables lock, so building either kind of table is
        // serialised with the other.
        lock (factoryTables)
        {
            if (objectTable == 0)
            {
                // Only three slots, so an object's vtable has no CreateInstance entry at +12.
                int* table = (int*)malloc(12u);
                table[0] = (int)(delegate*<eka.detail.EkaObjectImpl*, uint, void**, int>)&QueryInterfaceObject;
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
    /// it lives it holds one of the module's locks (ModuleLockCount), so ekaCanUnloadModule says no.
    /// </summary>
    private static unsafe void* NewObject(int table, uint iid)
    {
        // The block layout is vtable, count, interface id, as the header above describes. Nothing
        // here checks whether malloc returned null.
        int* instance = (int*)malloc(12u);
        instance[0] = table;
        // The count starts at 1 for the reference the caller receives.
        instance[1] = 1;
        // QueryInterfaceObject compares against this stored id. For a factory it is always
        // 0x80077A33. For an object it is whatever id CreateInstance was given, for example 1 when
        // the host calls it.
        instance[2] = (int)iid;
        fixed (uint* lockCount = &ModuleLockCount)
        {
            // ModuleLockCount is a uint, so it is reinterpreted as an int for Interlocked.
            // Example: with one factory and one object alive the count is 2, and it drops to 0
            // only once both are released.
            Interlocked.Increment(ref *(int*)lockCount);
        }
        return instance;
    }

    /// <summary>
    /// QueryInterface of the module's factories and objects: the id they answer adds a reference
    /// and gives the object itself; another gives -2147483582 and null.
    /// </summary>
    internal static unsafe int QueryInterfaceObject(eka.detail.EkaObjectImpl* self, uint iid, void** obj)
    {
        // Example: an object made for id 1 queried with 1 gets another reference, so its count
        // goes from 1 to 2, and returns itself. Queried with 5, it returns null and the
        // no-interface code, and its count stays 1.
        if (iid != *(uint*)((nint)self + 8))
        {
            *obj = null;
            return -2147483582;
        }
        // The reference is added before the pointer is handed out, so the caller owns a reference
        // of its own and must release it separately.
        AddRefObject(self);
        *obj = self;
        return 0;
    }

    private static unsafe uint AddRefObject(void* self)
    {
        // Returns the count after the increment, read atomically at offset +4.
        return (uint)Interlocked.Increment(ref *(int*)((nint)self + 4));
    }

    /// <summary>
    /// The last reference frees the object and gives back its module lock.
    /// </summary>
    private static unsafe uint ReleaseObject(void* self)
    {
        // Only the call that brings the count to exactly 0 frees the block. Each other caller sees
        // a positive value and leaves it alone.
        int count = Interlocked.Decrement(ref *(int*)((nint)self + 4));
        if (count == 0)
        {
            // The count is already in a local, so nothing in the freed block is read again. The
            // block is freed before the module lock is given back.
            free(self);
            fixed (uint* lockCount = &ModuleLockCount)
            {
                // Gives back the lock that NewObject took when this block was made.
                Interlocked.Decrement(ref *(int*)lockCount);
            }
        }
        // The count after the release, so 0 means the block has been freed.
        return (uint)count;
    }

    /// <summary>
    /// Release through the vtable (slot 2).
    /// </summary>
    internal static unsafe void ReleaseInterface(void* instance)
    {
        ((delegate*<void*, uint>)*(int*)(*(int*)instance + 8))(instance);
    }

    /// <summary>
    /// Records the name under the proxy/stub kind (false), so a structs registration with the same
    /// loader and class id is kept apart.
    /// </summary>
    internal static unsafe void RegisterProxyStubClass(EkaModuleLoader* loader, uint proxyStubClsId, eka.types.basic_string_wchar* name)
    {
        RecordModuleClass(loader, false, proxyStubClsId, name);
    }

    /// <summary>
    /// The same as for proxy/stubs, but under the structs kind (true).
    /// </summary>
    internal static unsafe void RegisterStructsClass(EkaModuleLoader* loader, uint structsClsId, eka.types.basic_string_wchar* name)
    {
        RecordModuleClass(loader, true, structsClsId, name);
    }

    private static unsafe void RecordModuleClass(EkaModuleLoader* loader, bool structs, uint clsid, eka.types.basic_string_wchar* name)
    {
        // The length's top bit is reserved (RemoveTrailingSeparator).
        string module = new string(*(char**)name, 0, *(int*)((nint)name + 4) & int.MaxValue);
        // The dictionary is shared by every loader, so access is serialised. Registering the same
        // loader, kind and id again replaces the name stored before.
        lock (ModuleClasses)
        {
            // The key holds the loader's address, not the loader itself. A later loader at the
            // same address would find the earlier loader's entries.
            ModuleClasses[((int)loader, structs, clsid)] = module;
        }
    }
}
