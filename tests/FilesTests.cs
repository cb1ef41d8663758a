/*
 * Runs Module1's file helpers against a real temporary folder that holds a.txt. It covers copy,
 * rename, type query and removal with their HRESULT failures, the open rules on an eka File
 * handle, a find-first/find-next walk, and the file walker's stack of open searches. Paths go
 * through WindowsPath so the helpers get Windows-style paths. Each test instance makes its own
 * folder, and Dispose removes it with everything in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using eka.file_flags;
using Xunit;

namespace Module1Tests
{
    public unsafe class FilesTests : IDisposable
    {
        /// <summary>
        /// A new name for each instance, so tests that run side by side never share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "files_" + Guid.NewGuid().ToString("N"));

        public FilesTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.txt"), "alpha");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        // A path in the folder as an eka wide string.
        private eka.types.basic_string_wchar* EkaPath(string name) => Native.EkaWideString(Module1.WindowsPath(Path.Combine(folder, name)));

        // A search record as the walk keeps it: the handle, then WIN32_FIND_DATAW (596 bytes).
        private byte* StartSearch(string pattern)
        {
            byte* record = (byte*)Marshal.AllocHGlobal(596);
            fixed (char* chars = Module1.WindowsPath(Path.Combine(folder, pattern)))
            {
                *(int*)record = (int)Module1.FindFirstFileW(chars, (_WIN32_FIND_DATAW*)(record + 4));
            }
            return record;
        }

        /// <summary>
        /// cFileName sits at +44 in WIN32_FIND_DATAW, so at +48 in the record, after the 4-byte
        /// handle.
        /// </summary>
        private static string FoundName(byte* record) => new string((char*)(record + 48));

        [Fact]
        public void CopyMoveAttributesDelete()
        {
            // An empty name combines to the folder itself.
            eka.types.basic_string_wchar* a = EkaPath("a.txt"), b = EkaPath("b.txt"), c = EkaPath("c.txt"), dir = EkaPath("");
            // true means fail when the target exists: the first copy creates b.txt, the second
            // fails for that reason, and the third, with false, overwrites it.
            Assert.Equal(0, Module1.CopyFileTo(a, b, true));
            Assert.Equal(unchecked((int)0x80070050), Module1.CopyFileTo(a, b, true));
            Assert.Equal(0, Module1.CopyFileTo(a, b, false));
            Assert.Equal(0, Module1.RenameFile(b, c));
            Assert.False(File.Exists(Path.Combine(folder, "b.txt")));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(folder, "c.txt")));
            int type;
            // A rename leaves one file: b.txt is gone and c.txt holds the old text.
            Assert.Equal(0, Module1.QueryFileType(c, (eka.windows.filesystem.FileType*)&type));
            Assert.True(Module1.IsRegularFile((eka.windows.filesystem.FileType*)&type));
            Assert.False(Module1.IsDirectory((eka.windows.filesystem.FileType*)&type));
            Assert.Equal(0, Module1.QueryFileType(dir, (eka.windows.filesystem.FileType*)&type));
            Assert.True(Module1.IsDirectory((eka.windows.filesystem.FileType*)&type));
            Assert.Equal(0, Module1.RemoveFile(c));
            // A second remove finds no file. Renaming from the missing b.txt and querying c.txt
            // give that same code.
            Assert.Equal(unchecked((int)0x80070002), Module1.RemoveFile(c));
            Assert.Equal(unchecked((int)0x80070002), Module1.RenameFile(b, c));
            Assert.Equal(unchecked((int)0x80070002), Module1.QueryFileType(c, (eka.windows.filesystem.FileType*)&type));
            // A failed query leaves the type at -1.
            Assert.Equal(-1, type);
        }

        [Fact]
        public void MissingFolderIsPathNotFound()
        {
            eka.types.basic_string_wchar* a = EkaPath("a.txt"), nowhere = EkaPath(@"no\x.txt"), empty = Native.EkaWideString("");
            // A missing folder in the path gives a different code from a missing file, and an
            // empty path and a copy into that folder give it as well.
            Assert.Equal(unchecked((int)0x80070003), Module1.RemoveFile(nowhere));
            Assert.Equal(unchecked((int)0x80070003), Module1.RemoveFile(empty));
            Assert.Equal(unchecked((int)0x80070003), Module1.CopyFileTo(a, nowhere, false));
        }

        [Fact]
        public void OpenCreateFailsWhenTheFileExists()
        {
            eka.types.basic_string_wchar* path = EkaPath("new.bin");
            int file = -1;
            // OpenFileHandle takes a pointer to the path's character pointer, the eka string's
            // first word.
            char* name = *(char**)path;
            Assert.Equal(0, Module1.OpenFileHandle((eka.windows.File*)&file, &name, AccessMode.Read | AccessMode.Write, CreateDisposition.Create, 0));
            Assert.NotEqual(-1, file);
            Assert.True(File.Exists(Path.Combine(folder, "new.bin")));
            // The failed open releases the handle held before and leaves INVALID_HANDLE_VALUE.
            Assert.Equal(unchecked((int)0x80070050), Module1.OpenFileHandle((eka.windows.File*)&file, &name, AccessMode.Read, CreateDisposition.Create, 0));
            Assert.Equal(-1, file);
            // DeleteOnClose removes the file once the handle is closed.
            Assert.Equal(0, Module1.OpenFileHandle((eka.windows.File*)&file, &name, AccessMode.Write, CreateDisposition.OpenExisting, FileFlags.DeleteOnClose));
            Module1.CloseFileHandle((eka.detail.FileHandleHolder*)&file);
            // Closing also sets the holder back to -1.
            Assert.Equal(-1, file);
            Assert.False(File.Exists(Path.Combine(folder, "new.bin")));
            // TruncateExisting on a missing file fails instead of creating it.
            Assert.Equal(unchecked((int)0x80070002), Module1.OpenFileHandle((eka.windows.File*)&file, &name, AccessMode.Read, CreateDisposition.TruncateExisting, 0));
        }

        [Fact]
        public void SearchWalksEntriesUntilNoMoreFiles()
        {
            File.WriteAllText(Path.Combine(folder, "b.txt"), "beta");
            // The * pattern also matches . and .., as the sorted names show.
            byte* record = StartSearch("*");
            var names = new List<string> { FoundName(record) };
            int result;
            // FindNextEntry returns 0 for each further entry it finds and 1 once there are none
            // left.
            while ((result = Module1.FindNextEntry((eka.windows.filesystem.FileFind*)record)) == 0)
            {
                names.Add(FoundName(record));
            }
            Assert.Equal(1, result);
            names.Sort(StringComparer.Ordinal);
            Assert.Equal(new[] { ".", "..", "a.txt", "b.txt" }, names);
            // Closes the search and frees the record through the unique_ptr.
            Module1.DestroyFileFindPointer((std.unique_ptr_file_find*)&record);
        }

        [Fact]
        public void WalkStackClosesSearchesFromTheTop()
        {
            // The deque: +0 proxy, +4 map of 8 blocks, +8 map size, +12 offset, +16 count; a block
            // holds 4 pointers. Offset 3 puts the two searches in blocks 0 and 1.
            byte* walker = (byte*)Marshal.AllocHGlobal(24);
            int* map = (int*)Native.ZeroedBlock(32);
            map[0] = (int)Marshal.AllocHGlobal(16);
            map[1] = (int)Marshal.AllocHGlobal(16);
            // An element's index is the offset plus its position: 3 falls in block 0 at slot 3,
            // and 4 in block 1 at slot 0.
            byte* first = StartSearch("a.txt"), second = StartSearch("*.txt");
            ((int*)map[0])[3] = (int)first;
            ((int*)map[1])[0] = (int)second;
            *(int*)(walker + 4) = 0;
            *(int*)(walker + 8) = (int)map;
            *(int*)(walker + 12) = 8;
            *(int*)(walker + 16) = 3;
            *(int*)(walker + 20) = 2;
            var self = (eka.filesystem.FileWalker*)walker;
            var stack = (eka.filesystem.FileWalker.Stack*)(walker + 4);
            // The current search is the last element, the top of the stack.
            Assert.Equal((nint)second, (nint)Module1.GetCurrentSearch(self));
            // Pop removes the top search, taking the count from 2 to 1.
            Module1.PopSearch(stack);
            Assert.Equal(1, *(int*)(walker + 20));
            Assert.Equal((nint)first, (nint)Module1.GetCurrentSearch(self));
            // Destroying the walker empties the stack and clears the map pointer; with no elements
            // left, the current search is null.
            Module1.DestroyFileWalker(self);
            Assert.Equal(0, *(int*)(walker + 20));
            Assert.Equal(0, *(int*)(walker + 8));
            Assert.Equal((nint)0, (nint)Module1.GetCurrentSearch(self));
            Marshal.FreeHGlobal((IntPtr)walker);
        }
    }
}
