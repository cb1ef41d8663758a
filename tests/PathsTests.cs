/*
 * Tests the path helpers on eka wide strings made from managed text. Each helper rewrites or scans
 * its string in place, and the test reads it back and frees it with FreeEkaWideString. The
 * normalisation cases cover collapsing "..", keeping a leading "..", dropping "." and a trailing
 * separator, UNC shares, climbing above a root and a bare drive. The root tests compare the
 * returned pointers with known offsets into pinned strings. The folder tests compare the results
 * with the running process and the current user's profile.
 */
using System;
using System.IO;
using Xunit;

namespace Module1Tests
{
    public unsafe class PathsTests
    {
        [Theory]
        [InlineData(@"music\jazz\..\blues", @"music\blues")]
        [InlineData(@"..\..\x", @"..\..\x")]
        [InlineData(@"D:\data\.\logs\", @"D:\data\logs")]
        [InlineData(@"\\server\share\x\..\y", @"\\server\share\y")]
        [InlineData(@"\a\..\..\b", @"\b")]
        [InlineData(@"C:", @"C:")]
        public void NormalizeRewritesInPlace(string path, string expected)
        {
            eka.types.basic_string_wchar* text = Native.EkaWideString(path);
            Module1.NormalizePath(text);
            Assert.Equal(expected, Native.ReadEkaWideString(text));
            // The terminator must sit right after the shorter text, so the stored length and the
            // terminator agree.
            Assert.Equal('\0', (*(char**)text)[expected.Length]);
            Native.FreeEkaWideString(text);
        }

        [Fact]
        public void RootEndsAfterDriveOrShare()
        {
            fixed (char* drive = "C:foo", share = @"\\server\share\x", plain = @"\x", device = @"\\?\C:", dot = @"\\.\pipe", bad = @"\\a\b")
            {
                // The root name of "C:foo" is its first two chars, although the end passed is the
                // full length of 5.
                Assert.Equal((nint)(drive + 2), (nint)Module1.FindRootNameEnd(drive, drive + 5));
                // "\\server\share" is 2+6+1+5 = 14 chars, so the result points at the separator
                // before "x".
                Assert.Equal((nint)(share + 14), (nint)Module1.SkipRootName(share, share + 16));
                // A path that starts with one separator has no root name, so the end equals the
                // start.
                Assert.Equal((nint)plain, (nint)Module1.FindRootNameEnd(plain, plain + 2));
                Assert.True(Module1.HasDevicePrefix(device, device + 6));
                Assert.True(Module1.HasDevicePrefix(dot, dot + 8));
                // "\\a\b" must not count as a device prefix, because its third char is neither '?'
                // nor '.'.
                Assert.False(Module1.HasDevicePrefix(bad, bad + 5));
            }
        }

        [Fact]
        public void RemoveTrailingSeparatorDropsOne()
        {
            eka.types.basic_string_wchar* text = Native.EkaWideString(@"C:\a\\");
            Module1.RemoveTrailingSeparator(text);
            Assert.Equal(@"C:\a\", Native.ReadEkaWideString(text));
            // The returned string is fed straight back in. The first call takes "C:\a\" to "C:\a",
            // so the second must leave a path without a trailing separator as it is.
            Module1.RemoveTrailingSeparator(Module1.RemoveTrailingSeparator(text));
            Assert.Equal(@"C:\a", Native.ReadEkaWideString(text));
            Native.FreeEkaWideString(text);
        }

        [Fact]
        public void KnownFolderEndsWithSeparator()
        {
            // FOLDERID_RoamingAppData; the same folder by CSIDL_APPDATA (0x1A).
            Guid id = new Guid("3EB685DB-65F9-4CF6-A03A-E3EF65729F3D");
            eka.types.basic_string_wchar* byId = Native.EkaWideString("");
            eka.types.basic_string_wchar* byCsidl = Native.EkaWideString("");
            // When the id pointer is non-null it picks the folder. With a null pointer the CSIDL
            // picks it, and both must succeed with 0.
            Assert.Equal(0, Module1.GetKnownFolderPath((_GUID*)&id, 0, byId));
            Assert.Equal(0, Module1.GetKnownFolderPath(null, 0x1A, byCsidl));
            string path = Native.ReadEkaWideString(byId);
            Assert.StartsWith(@"C:\", path);
            Assert.EndsWith(@"\", path);
            // Checks the char before the last, so the path ends in exactly one separator.
            Assert.NotEqual(@"\", path.Substring(path.Length - 2, 1));
            Assert.Equal(path, Native.ReadEkaWideString(byCsidl));
            // An unknown CSIDL fails with E_INVALIDARG and the path is left as it was.
            Assert.Equal(unchecked((int)0x80070057), Module1.GetKnownFolderPath(null, 0x7F, byCsidl));
            // The failed call must not touch the earlier content.
            Assert.Equal(path, Native.ReadEkaWideString(byCsidl));
            Native.FreeEkaWideString(byId);
            Native.FreeEkaWideString(byCsidl);
        }

        [Fact]
        public void StartPathsNameTheProgramAndItsFolder()
        {
            eka.types.basic_string_wchar* image = Native.EkaWideString("");
            eka.types.basic_string_wchar* folder = Native.EkaWideString("");
            Assert.Equal(0, Module1.GetStartImagePath(image));
            Assert.Equal(0, Module1.GetStartDirectory(folder));
            string imagePath = Native.ReadEkaWideString(image);
            string program = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
            // The image path is the full path of argv[0], converted by WindowsPath.
            Assert.Equal(Module1.WindowsPath(Path.GetFullPath(Environment.GetCommandLineArgs()[0])), imagePath);
            // The start folder is the image path with the file name cut off, so it keeps its
            // trailing separator.
            Assert.Equal(imagePath.Substring(0, imagePath.Length - program.Length), Native.ReadEkaWideString(folder));
            Assert.EndsWith(@"\", Native.ReadEkaWideString(folder));
            Native.FreeEkaWideString(image);
            Native.FreeEkaWideString(folder);
        }
    }
}
