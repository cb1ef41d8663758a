/*
 * Tests the web account helpers: URL prefix matching against a managed list, URL normalizing, and
 * moving entity ranges.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

namespace Module1Tests
{
    public unsafe class WebAccountsTests
    {
        [Fact]
        public void AccountsUnderAnIgnoredPrefixAreIgnored()
        {
            // The provider holds its ignored prefixes through a GCHandle at +4.
            kpm.WebAccountProviderImpl* provider = (kpm.WebAccountProviderImpl*)Marshal.AllocHGlobal(8);
            // The empty prefix must not match everything: example.org below is still not ignored.
            GCHandle list = GCHandle.Alloc(new List<string> { "", "example.com/login" });
            *(System.IntPtr*)((nint)provider + 4) = GCHandle.ToIntPtr(list);
            eka.types.basic_string_wchar* url = Native.EkaWideString("https://www.Example.com/login/");
            // The length's top bit is reserved and is no part of the length.
            *(uint*)((byte*)url + 4) |= 0x80000000u;
            // The match ignores scheme, the www prefix, letter case and the trailing slash, and it
            // still matches when the length's top bit is set.
            Assert.True(Module1.IsUrlIgnored(provider, url));
            Assert.False(Module1.IsUrlIgnored(provider, Native.EkaWideString("example.org")));
            // An empty URL is not ignored, even with an empty prefix in the list.
            Assert.False(Module1.IsUrlIgnored(provider, Native.EkaWideString("")));
            list.Free();
        }

        [Fact]
        public void NeuDropsWwwAndTrailingSlash()
        {
            Assert.Equal("site.com/a", Module1.NormalizeUrl(null, "www.site.com/a/"));
        }

        [Fact]
        public void PaqMovesEntitiesByTheirBytes()
        {
            byte* from = (byte*)Marshal.AllocHGlobal(344);
            byte* to = Native.ZeroedBlock(344);
            for (int index = 0; index < 344; index++)
            {
                from[index] = (byte)(index * 7);
            }
            // The result is the end of the destination range, which is the destination start plus
            // the 344 bytes moved.
            kpm.bl.entity.WebAccountEntity* end = Module1.MoveWebAccounts((kpm.bl.entity.WebAccountEntity*)from, (kpm.bl.entity.WebAccountEntity*)(from + 344), (kpm.bl.entity.WebAccountEntity*)to);
            Assert.Equal((nint)(to + 344), (nint)end);
            for (int index = 0; index < 344; index++)
            {
                // Every byte matches the source pattern, so the move copies the raw bytes
                // unchanged.
                Assert.Equal((byte)(index * 7), to[index]);
            }
        }
    }
}
