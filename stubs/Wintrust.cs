// Stand-in for wintrust's WinVerifyTrust: there is no Authenticode here, so a file passes when it
// is there and can be read through, as the trust provider has to read it to hash it.
using System.IO;

internal partial class Module1
{
    /// <summary>
    /// WINTRUST_DATA (x86): +20 the union choice (the callers pass 1, a file), +24 the
    /// WINTRUST_FILE_INFO, whose +4 is the file's path. 0 when the file is trusted;
    /// CRYPT_E_FILE_ERROR (0x80092003) when it can't be opened or read.
    /// </summary>
    internal static unsafe int WinVerifyTrust(HWND__* hwnd, _GUID* pgActionID, void* pWVTData)
    {
        char* path = *(char**)(*(int*)((nint)pWVTData + 24) + 4);
        try
        {
            using (FileStream file = new FileStream(LinuxPath(path), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                file.CopyTo(Stream.Null);
            }
            return 0;
        }
        catch (IOException)
        {
            return -2146885629;
        }
        catch (System.UnauthorizedAccessException)
        {
            return -2146885629;
        }
    }
}
