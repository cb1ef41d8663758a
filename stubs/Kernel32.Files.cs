// Stand-in for kernel32's file calls: delete, move, copy, attributes, open, directory search and
// the module's image path, done on the Linux file system. A Windows path loses its drive prefix
// and its '\' become '/'; paths handed back are "C:" and the Linux path with '\'. Failures set the
// Win32 error codes; an empty name fails with 3 (path not found), as kernel32's do. A file
// handle holds a FileStream, a search its enumerator of entries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal partial class Module1
{
    internal static unsafe string LinuxPath(char* path)
    {
        string text = new string(path);
        if (text.Length >= 2 && text[1] == ':')
        {
            text = text.Substring(2);
        }
        return text.Replace('\\', '/');
    }

    internal static string WindowsPath(string path)
    {
        return "C:" + path.Replace('/', '\\');
    }

    private static bool PathExists(string path)
    {
        return File.Exists(path) || Directory.Exists(path);
    }

    /// <summary>
    /// Sets the error for a path that is not there: 3 (path not found) when its folder is missing
    /// too or the name is empty, else 2 (file not found). Returns 0, the failed result.
    /// </summary>
    private static int FailMissing(string path)
    {
        string folder = path.Length == 0 ? "" : Path.GetDirectoryName(Path.GetFullPath(path));
        SetLastError(folder == null || Directory.Exists(folder) ? 2u : 3u);
        return 0;
    }

    private static int FileFailure(uint error)
    {
        SetLastError(error);
        return 0;
    }

    internal static unsafe int DeleteFileW(char* fileName)
    {
        string path = LinuxPath(fileName);
        if (Directory.Exists(path))
        {
            return FileFailure(5u);
        }
        if (!File.Exists(path))
        {
            return FailMissing(path);
        }
        try
        {
            File.Delete(path);
            return 1;
        }
        catch (Exception)
        {
            return FileFailure(5u);
        }
    }

    internal static unsafe int MoveFileW(char* existingFileName, char* newFileName)
    {
        string from = LinuxPath(existingFileName);
        string to = LinuxPath(newFileName);
        if (!PathExists(from))
        {
            return FailMissing(from);
        }
        if (PathExists(to))
        {
            return FileFailure(183u);
        }
        if (to.Length == 0 || !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(to))))
        {
            return FileFailure(3u);
        }
        try
        {
            if (Directory.Exists(from))
            {
                Directory.Move(from, to);
            }
            else
            {
                File.Move(from, to);
            }
            return 1;
        }
        catch (Exception)
        {
            return FileFailure(5u);
        }
    }

    internal static unsafe int CopyFileW(char* existingFileName, char* newFileName, int failIfExists)
    {
        string from = LinuxPath(existingFileName);
        string to = LinuxPath(newFileName);
        if (Directory.Exists(from) || Directory.Exists(to))
        {
            return FileFailure(5u);
        }
        if (!File.Exists(from))
        {
            return FailMissing(from);
        }
        if (failIfExists != 0 && File.Exists(to))
        {
            return FileFailure(80u);
        }
        if (to.Length == 0 || !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(to))))
        {
            return FileFailure(3u);
        }
        try
        {
            File.Copy(from, to, true);
            return 1;
        }
        catch (Exception)
        {
            return FileFailure(5u);
        }
    }

    /// <summary>
    /// FileAttributes has the Win32 values (1 read-only, 0x10 directory, 0x80 normal, 0x400
    /// reparse point). A missing path gives INVALID_FILE_ATTRIBUTES.
    /// </summary>
    internal static unsafe uint GetFileAttributesW(char* fileName)
    {
        string path = LinuxPath(fileName);
        if (!PathExists(path))
        {
            FailMissing(path);
            return uint.MaxValue;
        }
        return (uint)File.GetAttributes(path);
    }

    /// <summary>
    /// Dispositions 1 CREATE_NEW to 5 TRUNCATE_EXISTING are FileMode 1 to 5 in the same order
    /// except 2 and 4 (CREATE_ALWAYS is Create, OPEN_ALWAYS OpenOrCreate). Share bits are
    /// FileShare's; the write-through and delete-on-close flags are FileOptions'.
    /// </summary>
    internal static unsafe void* CreateFileW(char* fileName, uint desiredAccess, uint shareMode, void* securityAttributes, uint creationDisposition, uint flagsAndAttributes, void* templateFile)
    {
        string path = LinuxPath(fileName);
        bool existed = File.Exists(path);
        if (Directory.Exists(path))
        {
            FileFailure(5u);
            return (void*)-1;
        }
        if (creationDisposition == 1u && existed)
        {
            FileFailure(80u);
            return (void*)-1;
        }
        if ((creationDisposition == 3u || creationDisposition == 5u) && !existed)
        {
            FailMissing(path);
            return (void*)-1;
        }
        if (path.Length == 0 || !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))))
        {
            FileFailure(3u);
            return (void*)-1;
        }
        FileMode[] modes = { FileMode.CreateNew, FileMode.Create, FileMode.Open, FileMode.OpenOrCreate, FileMode.Truncate };
        FileAccess access = (desiredAccess & 0x40000000u) == 0u ? FileAccess.Read
            : (desiredAccess & 0x80000000u) == 0u ? FileAccess.Write : FileAccess.ReadWrite;
        FileStream stream;
        try
        {
            stream = new FileStream(path, modes[creationDisposition - 1u], access, (FileShare)(shareMode & 7u), 4096, (FileOptions)(flagsAndAttributes & 0x84000000u));
        }
        catch (UnauthorizedAccessException)
        {
            FileFailure(5u);
            return (void*)-1;
        }
        catch (IOException)
        {
            // Another open that does not share what this one asks for: ERROR_SHARING_VIOLATION.
            FileFailure(32u);
            return (void*)-1;
        }
        // CREATE_ALWAYS and OPEN_ALWAYS report ERROR_ALREADY_EXISTS when the file was there.
        SetLastError(existed && (creationDisposition == 2u || creationDisposition == 4u) ? 183u : 0u);
        return AddHandle(stream);
    }

    /// <summary>
    /// The folder part of the pattern is searched for entries matching its name part; "*" and
    /// "*.*" also list "." and "..", as Windows does. No match gives error 2.
    /// </summary>
    internal static unsafe void* FindFirstFileW(char* fileName, _WIN32_FIND_DATAW* findFileData)
    {
        string path = LinuxPath(fileName);
        string folder = path.Length == 0 ? null : Path.GetDirectoryName(Path.GetFullPath(path));
        string pattern = Path.GetFileName(path);
        if (folder == null || !Directory.Exists(folder))
        {
            FileFailure(3u);
            return (void*)-1;
        }
        IEnumerable<string> entries = Directory.EnumerateFileSystemEntries(folder, pattern);
        if (pattern == "*" || pattern == "*.*")
        {
            entries = new[] { Path.Combine(folder, "."), Path.Combine(folder, "..") }.Concat(entries);
        }
        IEnumerator<string> search = entries.GetEnumerator();
        if (!search.MoveNext())
        {
            search.Dispose();
            FileFailure(2u);
            return (void*)-1;
        }
        FillFindData(search.Current, findFileData);
        return AddHandle(search);
    }

    internal static unsafe int FindNextFileW(int findFile, _WIN32_FIND_DATAW* findFileData)
    {
        IEnumerator<string> search = HandleObject<IEnumerator<string>>((void*)findFile);
        if (search == null)
        {
            return 0;
        }
        if (!search.MoveNext())
        {
            return FileFailure(18u);
        }
        FillFindData(search.Current, findFileData);
        return 1;
    }

    internal static unsafe int FindClose(uint findFile)
    {
        if (HandleObject<IEnumerator<string>>((void*)findFile) == null)
        {
            return 0;
        }
        return CloseHandle(findFile);
    }

    /// <summary>
    /// WIN32_FIND_DATAW (592 bytes): +0 attributes, +4 creation, +12 last access and +20 last
    /// write FILETIMEs, +28 size high, +32 size low, +36 and +40 reserved, +44 cFileName[260],
    /// +564 cAlternateFileName[14].
    /// </summary>
    private static unsafe void FillFindData(string entry, _WIN32_FIND_DATAW* data)
    {
        byte* record = (byte*)data;
        for (int index = 0; index < 592; index++)
        {
            record[index] = 0;
        }
        FileAttributes attributes = File.GetAttributes(entry);
        *(uint*)record = (uint)attributes;
        *(long*)(record + 4) = File.GetCreationTimeUtc(entry).ToFileTimeUtc();
        *(long*)(record + 12) = File.GetLastAccessTimeUtc(entry).ToFileTimeUtc();
        *(long*)(record + 20) = File.GetLastWriteTimeUtc(entry).ToFileTimeUtc();
        if ((attributes & FileAttributes.Directory) == 0)
        {
            long size = new FileInfo(entry).Length;
            *(uint*)(record + 28) = (uint)(size >> 32);
            *(uint*)(record + 32) = (uint)size;
        }
        string name = Path.GetFileName(entry);
        char* fileName = (char*)(record + 44);
        for (int index = 0; index < name.Length && index < 259; index++)
        {
            fileName[index] = name[index];
        }
    }

    /// <summary>
    /// The process image is the program the runtime was started with. A buffer too small gets
    /// size - 1 chars and a terminator, returns size and sets ERROR_INSUFFICIENT_BUFFER (122).
    /// </summary>
    internal static unsafe uint GetModuleFileNameW(void* module, char* fileName, uint size)
    {
        string image = WindowsPath(Path.GetFullPath(Environment.GetCommandLineArgs()[0]));
        uint length = (uint)image.Length;
        uint copied = length < size ? length : size - 1u;
        for (int index = 0; index < copied; index++)
        {
            fileName[index] = image[index];
        }
        fileName[copied] = '\0';
        if (length >= size)
        {
            FileFailure(122u);
            return size;
        }
        return length;
    }
}
