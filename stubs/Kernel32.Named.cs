// Stand-in for kernel32's named file mappings, the kernel objects that two processes of the
// application share. A mapping backed by the paging file is a file under /tmp named after the
// object, mapped into memory, so what one process writes another reads. The process that makes the
// object locks the file's first byte while it holds it: a process that finds the lock opens the
// existing object (ERROR_ALREADY_EXISTS, 183); one that finds none makes it anew, zeroed as a new
// mapping is. In one process every handle to a name shares one object, as in the kernel (and one
// lock: a process's file locks end when it closes any stream on the file). The callers make named
// mappings of the paging file only, so the file handle argument is not read.
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;

internal partial class Module1
{
    private sealed class NamedMapping
    {
        internal string Name;
        internal FileStream File;
        internal MemoryMappedFile Mapping;
        internal int Handles;
    }

    // What a mapping handle is in the handle table: closing the process's last one lets the object go.
    private sealed class MappingHandle : System.IDisposable
    {
        internal NamedMapping Target;

        public void Dispose()
        {
            lock (namedMappings)
            {
                if (--Target.Handles == 0)
                {
                    namedMappings.Remove(Target.Name);
                    Target.Mapping.Dispose();
                    Target.File.Dispose();
                }
            }
        }
    }

    private static readonly Dictionary<string, NamedMapping> namedMappings = new Dictionary<string, NamedMapping>();
    private static readonly Dictionary<int, MemoryMappedViewAccessor> mappedViews = new Dictionary<int, MemoryMappedViewAccessor>();

    internal static unsafe void* CreateFileMappingW(void* hFile, void* lpFileMappingAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, char* lpName)
    {
        string name = new string(lpName);
        lock (namedMappings)
        {
            NamedMapping target;
            uint error = 183u;
            if (!namedMappings.TryGetValue(name, out target))
            {
                FileStream file = new FileStream("/tmp/" + name, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                try
                {
                    file.Lock(0L, 1L);
                    file.SetLength(0L);
                    file.SetLength((long)dwMaximumSizeHigh << 32 | dwMaximumSizeLow);
                    error = 0u;
                }
                catch (IOException)
                {
                    // Another process holds the object: its size stands.
                }
                target = new NamedMapping { Name = name, File = file };
                target.Mapping = MemoryMappedFile.CreateFromFile(file, null, file.Length, MemoryMappedFileAccess.ReadWrite, System.IO.HandleInheritability.None, true);
                namedMappings[name] = target;
            }
            target.Handles++;
            SetLastError(error);
            return AddHandle(new MappingHandle { Target = target });
        }
    }

    /// <summary>
    /// Maps the whole object when dwNumberOfBytesToMap is 0. The view stays valid after the mapping
    /// handle is closed, until UnmapViewOfFile.
    /// </summary>
    internal static unsafe void* MapViewOfFile(void* hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap)
    {
        MappingHandle handle = HandleObject<MappingHandle>(hFileMappingObject);
        if (handle == null)
        {
            return null;
        }
        long offset = (long)dwFileOffsetHigh << 32 | dwFileOffsetLow;
        MemoryMappedViewAccessor view = handle.Target.Mapping.CreateViewAccessor(offset, dwNumberOfBytesToMap);
        byte* address = null;
        view.SafeMemoryMappedViewHandle.AcquirePointer(ref address);
        address += view.PointerOffset;
        lock (mappedViews)
        {
            mappedViews[(int)address] = view;
        }
        return address;
    }

    /// <summary>
    /// An address that is no view fails with ERROR_INVALID_ADDRESS (487).
    /// </summary>
    internal static unsafe int UnmapViewOfFile(void* lpBaseAddress)
    {
        MemoryMappedViewAccessor view;
        lock (mappedViews)
        {
            if (!mappedViews.TryGetValue((int)lpBaseAddress, out view))
            {
                SetLastError(487u);
                return 0;
            }
            mappedViews.Remove((int)lpBaseAddress);
        }
        view.SafeMemoryMappedViewHandle.ReleasePointer();
        view.Dispose();
        return 1;
    }
}
