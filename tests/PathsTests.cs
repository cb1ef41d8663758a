using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace Module1Tests
{
    public unsafe class PathsTests
    {
        // A fresh eka wide string (+0 data = +16, +4 length, +8 capacity 7, +12 allocator 0), then maa.
        private static eka.types.cr* EkaString(string text)
        {
            byte* self = (byte*)Marshal.AllocHGlobal(32);
            *(byte**)self = self + 16;
            *(int*)(self + 4) = 0;
            *(int*)(self + 8) = 7;
            *(int*)(self + 12) = 0;
            *(char*)(self + 16) = '\0';
            fixed (char* chars = text)
            {
                Module1.maa((eka.types.cr*)self, chars);
            }
            return (eka.types.cr*)self;
        }

        private static string Read(eka.types.cr* text) => new string(*(char**)text, 0, *(int*)((byte*)text + 4));

        private static void Free(eka.types.cr* text)
        {
            Module1.lwe(text, 0u);
            Marshal.FreeHGlobal((IntPtr)text);
        }

        [Theory]
        [InlineData(@"a\b\..\c", @"a\c")]
        [InlineData(@"..\..\x", @"..\..\x")]
        [InlineData(@"C:\a\.\b\", @"C:\a\b\")]
        [InlineData(@"\\server\share\x\..\y", @"\\server\share\y")]
        [InlineData(@"\a\..\..\b", @"\b")]
        [InlineData(@"C:", @"C:")]
        public void NormalizeRewritesInPlace(string path, string expected)
        {
            eka.types.cr* text = EkaString(path);
            Module1.pqk(text);
            Assert.Equal(expected, Read(text));
            Assert.Equal('\0', (*(char**)text)[expected.Length]);
            Free(text);
        }

        [Fact]
        public void RootEndsAfterDriveOrShare()
        {
            fixed (char* drive = "C:foo", share = @"\\server\share\x", plain = @"\x", device = @"\\?\C:", dot = @"\\.\pipe", bad = @"\\a\b")
            {
                Assert.Equal((nint)(drive + 2), (nint)Module1.lxx(drive, drive + 5));
                Assert.Equal((nint)(share + 14), (nint)Module1.lzn(share, share + 16));
                Assert.Equal((nint)plain, (nint)Module1.lxx(plain, plain + 2));
                Assert.True(Module1.ppn(device, device + 6));
                Assert.True(Module1.ppn(dot, dot + 8));
                Assert.False(Module1.ppn(bad, bad + 5));
            }
        }

        [Fact]
        public void RemoveTrailingSeparatorDropsOne()
        {
            eka.types.cr* text = EkaString(@"C:\a\\");
            Module1.RemoveTrailingSeparator(text);
            Assert.Equal(@"C:\a\", Read(text));
            Module1.RemoveTrailingSeparator(Module1.RemoveTrailingSeparator(text));
            Assert.Equal(@"C:\a", Read(text));
            Free(text);
        }

        [Fact]
        public void KnownFolderEndsWithSeparator()
        {
            // FOLDERID_RoamingAppData; the same folder by CSIDL_APPDATA (0x1A).
            Guid id = new Guid("3EB685DB-65F9-4CF6-A03A-E3EF65729F3D");
            eka.types.cr* byId = EkaString("");
            eka.types.cr* byCsidl = EkaString("");
            Assert.Equal(0, Module1.GetKnownFolderPath((_GUID*)&id, 0, byId));
            Assert.Equal(0, Module1.GetKnownFolderPath(null, 0x1A, byCsidl));
            string path = Read(byId);
            Assert.StartsWith(@"C:\", path);
            Assert.EndsWith(@"\", path);
            Assert.NotEqual(@"\", path.Substring(path.Length - 2, 1));
            Assert.Equal(path, Read(byCsidl));
            // An unknown CSIDL fails with E_INVALIDARG and the path is left as it was.
            Assert.Equal(unchecked((int)0x80070057), Module1.GetKnownFolderPath(null, 0x7F, byCsidl));
            Assert.Equal(path, Read(byCsidl));
            Free(byId);
            Free(byCsidl);
        }

        [Fact]
        public void StartPathsNameTheProgramAndItsFolder()
        {
            eka.types.cr* image = EkaString("");
            eka.types.cr* folder = EkaString("");
            Assert.Equal(0, Module1.GetStartImagePath(image));
            Assert.Equal(0, Module1.GetStartDirectory(folder));
            string imagePath = Read(image);
            string program = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
            Assert.Equal(@"C:" + Path.GetFullPath(Environment.GetCommandLineArgs()[0]).Replace('/', '\\'), imagePath);
            Assert.Equal(imagePath.Substring(0, imagePath.Length - program.Length), Read(folder));
            Assert.EndsWith(@"\", Read(folder));
            Free(image);
            Free(folder);
        }
    }
}
