/*
 * Calls Module1's eka module exports and the object factory they hand out, going through raw
 * vtable slots. A served class id yields a factory whose instances answer QueryInterface. An
 * unknown class id yields no factory, and registering module classes with zero ids adds nothing.
 * The first test checks that once the holders are released, ModuleLockCount is back where it
 * started.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Module1Tests
{
    public unsafe class FactoriesTests
    {
        // Slot 0 QueryInterface (self, iid, out), slot 3 CreateInstance (self, locator, iid, out).
        private static int QueryInterface(void* instance, uint iid, void** result)
        {
            // The vtable is the object's first word; QueryInterface is its slot 0.
            return ((delegate*<void*, uint, void**, int>)*(int*)*(int*)instance)(instance, iid, result);
        }

        private static int CreateInstance(void* factory, uint iid, void** result)
        {
            // CreateInstance is slot 3 at +12, called with a null locator.
            return ((delegate*<void*, eka.IServiceLocator*, uint, void**, int>)*(int*)(*(int*)factory + 12))(factory, null, iid, result);
        }

        [Fact]
        public void ServedClassGivesFactoryThatCreatesObjects()
        {
            uint locksBefore = Module1.ModuleLockCount;
            void* factory;
            Assert.Equal(0, Module1.ekaGetObjectFactory(null, 1470658538u, (eka.IObjectFactory**)&factory));
            void* instance;
            Assert.Equal(0, CreateInstance(factory, 7u, &instance));
            Assert.True(instance != null);
            Assert.Equal(1, Module1.ekaCanUnloadModule());

            void* same;
            Assert.Equal(0, QueryInterface(instance, 7u, &same));
            Assert.True(same == instance);
            // Releases the reference this QueryInterface call added.
            Module1.ReleaseInterface(same);
            void* other = (void*)1;
            // An unsupported iid fails and clears the out pointer, even though it was nonzero
            // before the call.
            Assert.Equal(-2147483582, QueryInterface(instance, 8u, &other));
            Assert.True(other == null);

            // The holders release what they hold; the module's locks go with the last reference.
            Module1.ReleaseRlObject((eka.rl*)&instance);
            Module1.ReleaseLoaderFactory((app_core.loader.LoaderFactory*)&factory);
            Assert.Equal(locksBefore, Module1.ModuleLockCount);
        }

        [Fact]
        public void UnservedClassGivesNoFactory()
        {
            void* factory = (void*)1;
            Assert.Equal(-2147483581, Module1.ekaGetObjectFactory(null, 12345u, (eka.IObjectFactory**)&factory));
            // The failure also writes null over the out pointer's nonzero value.
            Assert.True(factory == null);
        }

        [Fact]
        public void ZeroClassIdsRegisterNothing()
        {
            IntPtr loader = Marshal.AllocHGlobal(4);
            eka.types.basic_string_wchar* name = Native.EkaWideString("proxies");
            // With both ids 0, nothing is stored under this loader.
            Module1.RegisterModuleClasses((kpm.EkaModuleLoader*)loader, name, 0u, 0u);
            lock (Module1.ModuleClasses)
            {
                Assert.DoesNotContain(Module1.ModuleClasses.Keys, key => key.Loader == (int)loader);
            }
            // Only the nonzero id is registered, keyed by (loader, flag, id).
            Module1.RegisterModuleClasses((kpm.EkaModuleLoader*)loader, name, 11u, 0u);
            lock (Module1.ModuleClasses)
            {
                Assert.Equal("proxies", Module1.ModuleClasses[((int)loader, false, 11u)]);
                Assert.False(Module1.ModuleClasses.ContainsKey(((int)loader, true, 0u)));
            }
            Native.FreeEkaWideString(name);
            Marshal.FreeHGlobal(loader);
        }
    }
}
