// Stand-in for the shell's folder lookup (shell32 SHGetKnownFolderPath / SHGetFolderPathW, and
// ole32's CoTaskMemFree for the text the first returns): the roaming and local application-data
// folders and the common application-data folder map to the Linux folders the runtime names for
// them, handed back as "C:" and the Linux path with '\'.
using System;

internal partial class Module1
{
    // FOLDERID_RoamingAppData / CSIDL_APPDATA, FOLDERID_LocalAppData / CSIDL_LOCAL_APPDATA,
    // FOLDERID_ProgramData / CSIDL_COMMON_APPDATA.
    private static readonly (Guid id, int csidl, Environment.SpecialFolder folder)[] shellFolders =
    {
        (new Guid("3EB685DB-65F9-4CF6-A03A-E3EF65729F3D"), 0x1A, Environment.SpecialFolder.ApplicationData),
        (new Guid("F1B32785-6FBA-4FCF-9D55-7B8E7F157091"), 0x1C, Environment.SpecialFolder.LocalApplicationData),
        (new Guid("62AB5D82-FDC1-4DC3-A9DD-070D1D495D97"), 0x23, Environment.SpecialFolder.CommonApplicationData),
    };

    private static string ShellFolder(Guid id, int csidl)
    {
        foreach (var entry in shellFolders)
        {
            if (entry.id == id || entry.csidl == csidl)
            {
                string path = Environment.GetFolderPath(entry.folder);
                return path.Length != 0 ? WindowsPath(path) : null;
            }
        }
        return null;
    }

    /// <summary>
    /// The path is a new C heap block the caller frees with CoTaskMemFree; null on failure. An
    /// unknown id gives HRESULT_FROM_WIN32(ERROR_FILE_NOT_FOUND).
    /// </summary>
    internal static unsafe int SHGetKnownFolderPath(_GUID* rfid, uint flags, void* token, char** path)
    {
        string folder = ShellFolder(*(Guid*)rfid, -1);
        if (folder == null)
        {
            *path = null;
            return -2147024894;
        }
        char* text = (char*)malloc((uint)(folder.Length + 1) * 2u);
        for (int index = 0; index < folder.Length; index++)
        {
            text[index] = folder[index];
        }
        text[folder.Length] = '\0';
        *path = text;
        return 0;
    }

    /// <summary>
    /// Writes into a MAX_PATH buffer; CSIDL_FLAG_CREATE and the other flag bits (0xFF00) are
    /// ignored. An unknown CSIDL gives E_INVALIDARG.
    /// </summary>
    internal static unsafe int SHGetFolderPathW(void* owner, int csidl, void* token, uint flags, char* path)
    {
        string folder = ShellFolder(Guid.Empty, csidl & 0xFF);
        if (folder == null || folder.Length >= 260)
        {
            return -2147024809;
        }
        for (int index = 0; index < folder.Length; index++)
        {
            path[index] = folder[index];
        }
        path[folder.Length] = '\0';
        return 0;
    }

    internal static unsafe void CoTaskMemFree(void* block)
    {
        free(block);
    }
}
