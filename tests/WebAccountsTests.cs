using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

namespace Module1Tests
{
    public unsafe class WebAccountsTests
    {
        private static eka.types.cr* Text(string value)
        {
            byte* text = (byte*)Marshal.AllocHGlobal(32);
            *(int*)text = (int)(text + 16);
            *(int*)(text + 4) = 0;
            *(int*)(text + 8) = 7;
            *(int*)(text + 12) = 0;
            *(char*)(text + 16) = '\0';
            fixed (char* chars = value)
            {
                Module1.maa((eka.types.cr*)text, chars);
            }
            return (eka.types.cr*)text;
        }

        [Fact]
        public void AccountsUnderAnIgnoredPrefixAreIgnored()
        {
            // The provider holds its ignored prefixes through a GCHandle at +4.
            kpm.WebAccountProviderImpl* provider = (kpm.WebAccountProviderImpl*)Marshal.AllocHGlobal(8);
            GCHandle list = GCHandle.Alloc(new List<string> { "", "example.com/login" });
            *(System.IntPtr*)((nint)provider + 4) = GCHandle.ToIntPtr(list);
            Assert.True(Module1.net(provider, Text("https://www.Example.com/login/")));
            Assert.False(Module1.net(provider, Text("example.org")));
            Assert.False(Module1.net(provider, Text("")));
            list.Free();
        }

        [Fact]
        public void NeuDropsWwwAndTrailingSlash()
        {
            Assert.Equal("site.com/a", Module1.neu(null, "www.site.com/a/"));
        }

        [Fact]
        public void PaqMovesEntitiesByTheirBytes()
        {
            byte* from = (byte*)Marshal.AllocHGlobal(344);
            byte* to = (byte*)Marshal.AllocHGlobal(344);
            for (int index = 0; index < 344; index++)
            {
                from[index] = (byte)(index * 7);
                to[index] = 0;
            }
            kpm.bl.entity.WebAccountEntity* end = Module1.paq((kpm.bl.entity.WebAccountEntity*)from, (kpm.bl.entity.WebAccountEntity*)(from + 344), (kpm.bl.entity.WebAccountEntity*)to);
            Assert.Equal((nint)(to + 344), (nint)end);
            for (int index = 0; index < 344; index++)
            {
                Assert.Equal((byte)(index * 7), to[index]);
            }
        }
    }
}
