using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    // The localizer's shared count block (boost.detail.sp_counted_impl_localizer, +12 the localizer): dtor, dispose,
    // destroy, get_deleter, get_local_deleter, get_untyped_deleter. ReleaseUseReference frees the block itself, so
    // no dtor or destroy is called.
    private static unsafe int* localizerCountTable;

    /// <summary>
    /// The application's run. A copy started while another instance runs hands its command line
    /// over and ends. The running instance takes hand-overs, checks its preconditions, starts the
    /// product services and the tray icon with its popup menu, runs the message loop until WM_QUIT
    /// and shuts the UI down. Returns 0 or the first failing code. The loader and reporter are the
    /// host's, and no first-commit line calls on them, so the run leaves them be.
    /// </summary>
    internal static unsafe int RunApplicationImpl(kpm.Application* application, app_core.loader.IApplicationInfrastructureLoader* applicationInfrastructureLoader, app_core.loader.IApplicationStateReporter* applicationStateReporter)
    {
        HWND__* window;
        fixed (char* className = "STATIC")
        {
            // A message-only window (parent HWND_MESSAGE) for the manager's messages.
            window = CreateWindowExW(0u, className, null, 0u, 0, 0, 0, 0, (HWND__*)(-3), null, null, null);
        }
        if (window == null)
        {
            return HResultFromWin32(GetLastError());
        }
        kpm.DuplicateProcessManager* dpm = (kpm.DuplicateProcessManager*)malloc(60u);
        ConstructDuplicateProcessManager(dpm, window);
        int result = 0;
        if (IsAnotherInstanceRunning(dpm))
        {
            byte* cmdLine = stackalloc byte[24];
            string line = Environment.CommandLine;
            fixed (char* chars = line)
            {
                AssignWString((std.wstring*)cmdLine, chars, (uint)line.Length);
            }
            HandOverCommandLine(dpm, (std.wstring*)cmdLine);
            TidyWString((std.basic_wstring*)cmdLine, true, 0u);
        }
        else
        {
            StartAsRunningInstance(dpm);
            // boost::shared_ptr<Localizer>: +0 the localizer, +4 its count block. No file shows the
            // localizer's members: one zeroed word.
            int* localizer = stackalloc int[2];
            localizer[0] = (int)calloc(1u, 4u);
            if (localizerCountTable == null)
            {
                localizerCountTable = (int*)calloc(6u, 4u);
                localizerCountTable[1] = (int)(delegate*<boost.detail.sp_counted_impl_localizer*, void>)&Dispose;
                localizerCountTable[3] = (int)(delegate*<boost.detail.sp_counted_impl_localizer*, type_info*, void*>)&GetDeleter;
                localizerCountTable[4] = (int)(delegate*<boost.detail.sp_counted_impl_localizer*, type_info*, void*>)&GetLocalDeleter;
                localizerCountTable[5] = (int)(delegate*<boost.detail.sp_counted_impl_localizer*, void*>)&GetUntypedDeleter;
            }
            localizer[1] = (int)NewSharedCount(localizerCountTable, (void*)localizer[0]);
            // The description names the files whose signatures are checked, one a line: the
            // program's own image.
            byte* image = stackalloc byte[32];
            InitText((eka.types.basic_string_wchar*)image);
            byte* description = stackalloc byte[24];
            TidyWString((std.basic_wstring*)description, false, 0u);
            result = GetStartImagePath((eka.types.basic_string_wchar*)image);
            if (result == 0)
            {
                AssignWString((std.wstring*)description, *(char**)image, *(uint*)(image + 4) & int.MaxValue);
                if (!CheckPreconditions((boost.shared_ptr_localizer*)localizer, (std.wstring*)description))
                {
                    // E_FAIL: the checks tell no more than that one failed.
                    result = -2147467259;
                }
            }
            if (result == 0)
            {
                // No file shows the members of the UI core or the message loop.
                byte uiCore = 0;
                byte loop = 0;
                // The service locator would come from the loader, which the run leaves be.
                InitializeProductServices(null, (kpm.ui.UiCore*)&uiCore);
                // The tray icon: +80 its icon (none is loaded here), +84 and +85 its flags.
                byte* trayIcon = stackalloc byte[88];
                for (int offset = 0; offset < 88; offset += 4)
                {
                    *(int*)(trayIcon + offset) = 0;
                }
                byte* menu = stackalloc byte[44];
                ConstructPopupMenu((kpm.ui.tray.PopupMenu*)menu, (kpm.ui.tray.Localizer*)localizer[0]);
                if (CanShowMenu((kpm.ui.tray.TrayIcon*)trayIcon))
                {
                    FillMenu((kpm.ui.tray.TrayIcon*)trayIcon, (kpm.ui.tray.Submenu*)menu);
                }
                AddTrayIcon((kpm.ui.tray.TrayIcon*)trayIcon);
                RunMessageLoop((kpm.ui.MessageLoop*)&loop);
                RemoveTrayIcon((kpm.ui.tray.TrayIcon*)trayIcon);
                DestroySubmenu((kpm.ui.tray.Submenu*)menu, 0u);
                result = Shutdown((kpm.ui.NewUiProviderImpl*)&uiCore);
                if (result == 0)
                {
                    // The loop may have ended while a hand-over was being taken.
                    result = GetHandOverStatus(dpm);
                }
            }
            TidyWString((std.basic_wstring*)description, true, 0u);
            DestroyEkaString((eka.types.basic_string_wchar*)image, 0u);
            ReleaseSharedCount((boost.shared_ptr_localizer*)localizer);
        }
        DestroyDuplicateProcessManagerPointer((std.duplicate_process_manager_ptr*)&dpm);
        return result;
    }

    // A fresh eka wide string: its data is its inline buffer, empty, 7 chars of room.
    private static unsafe void InitText(eka.types.basic_string_wchar* text)
    {
        *(char**)text = (char*)((nint)text + 16);
        *(int*)((nint)text + 4) = 0;
        *(int*)((nint)text + 8) = 7;
        *(int*)((nint)text + 12) = 0;
        *(char*)((nint)text + 16) = '\0';
    }

    // Builds a std wide string of length chars in a raw slot.
    private static unsafe void AssignWString(std.wstring* text, char* chars, uint length)
    {
        TidyWString((std.basic_wstring*)text, false, 0u);
        std.wchar_append_iterator first;
        std.wchar_append_iterator last;
        *(char**)&first = chars;
        *(char**)&last = chars + length;
        AppendRange(text, first, last, default(std.forward_iterator_tag));
    }

    /// <summary>
    /// The product's folder, where it starts from, has to be there and be a folder for the product
    /// to reach its files.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CheckAccess(boost.shared_ptr_localizer* localizer)
    {
        byte* folder = stackalloc byte[32];
        InitText((eka.types.basic_string_wchar*)folder);
        int attributes = 0;
        // FILE_ATTRIBUTE_DIRECTORY is 16.
        bool access = GetStartDirectory((eka.types.basic_string_wchar*)folder) == 0 && QueryFileType((eka.types.basic_string_wchar*)folder, (eka.windows.filesystem.FileType*)&attributes) == 0 && (attributes & 16) != 0;
        DestroyEkaString((eka.types.basic_string_wchar*)folder, 0u);
        return access;
    }

    /// <summary>
    /// Every file the description names, one a line, has to pass the trust check. The description
    /// is read through the file signature checker, a wide string stream (ConstructFileSignatureChecker): the description
    /// becomes the text of its string buffer at +24. No file reads the stream past that buffer, so
    /// its first 104 bytes are all it is given here.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CheckSignatures(boost.shared_ptr_localizer* localizer, std.wstring* fileSignatureCheckerDescription)
    {
        byte* checker = stackalloc byte[104];
        ConstructFileSignatureChecker((kpm.FileSignatureChecker*)checker);
        std.wstringbuf* buffer = (std.wstringbuf*)(checker + 24);
        SetStringBufferText(buffer, fileSignatureCheckerDescription);
        // The read area: +20 the read position; GetReadEnd gives its end.
        char* next = *(char**)((nint)buffer + 20);
        char* end = GetReadEnd((std.wstreambuf*)buffer);
        bool trusted = true;
        while (trusted && next < end)
        {
            char* name = next;
            while (next < end && *next != '\n')
            {
                next++;
            }
            if (next != name)
            {
                trusted = IsFileTrusted(name, (uint)(next - name));
            }
            next++;
        }
        DestroyFileSignatureChecker((kpm.FileSignatureChecker*)checker);
        return trusted;
    }

    private static unsafe bool IsFileTrusted(char* name, uint length)
    {
        byte* path = stackalloc byte[32];
        InitText((eka.types.basic_string_wchar*)path);
        AssignChars((eka.types.basic_string_wchar*)path, name, length);
        // WINTRUST_FILE_INFO: +0 its size, +4 the path, +8 no open handle, +12 no known subject.
        int* file = stackalloc int[4];
        file[0] = 16;
        file[1] = *(int*)path;
        file[2] = 0;
        file[3] = 0;
        // WINTRUST_DATA (48 bytes): +0 its size, +12 no UI (2), +20 a file (1), +24 the file info;
        // the other words are 0.
        int* data = stackalloc int[12];
        for (int index = 0; index < 12; index++)
        {
            data[index] = 0;
        }
        data[0] = 48;
        data[3] = 2;
        data[5] = 1;
        data[6] = (int)file;
        // WINTRUST_ACTION_GENERIC_VERIFY_V2, {00AAC56B-CD44-11D0-8CC2-00C04FC295EE}.
        int* action = stackalloc int[] { 0x00AAC56B, 0x11D0CD44, unchecked((int)0xC000C28C), unchecked((int)0xEE95C24F) };
        // INVALID_HANDLE_VALUE as the window: no one to ask.
        int status = WinVerifyTrust((HWND__*)(-1), (_GUID*)action, data);
        DestroyEkaString((eka.types.basic_string_wchar*)path, 0u);
        return status == 0;
    }

    /// <summary>
    /// Builds the file signature checker, a wide string stream: the input and output parts from +0,
    /// the string buffer at +24 (64 bytes), basic_ios at +104 (Module1.Text.cs, DestroyWStringStreamAtIos). No file shows
    /// the parts around the buffer, so they start zeroed, and the basic_ios part, built when the last
    /// argument is 1, has nothing to set. The buffer starts empty, in the state that mode gives.
    /// </summary>
    internal static unsafe void ConstructWStringStream(std.wstringstream* self, int mode, int constructVirtualBases)
    {
        for (int offset = 0; offset < 104; offset += 4)
        {
            *(int*)((nint)self + offset) = 0;
        }
        std.wstringbuf* buffer = (std.wstringbuf*)((nint)self + 24);
        InitStringBuffer(buffer, null, 0u, GetStringBufferState(buffer, mode));
    }

    /// <summary>
    /// Initialises the UI core: the UI is handed its tracer. No file shows the UI core's members,
    /// and the module has no managed tracer to give, so the UI gets none, with tracing or without.
    /// </summary>
    internal static unsafe void InitializeUiCore(kpm.ui.UiCore* uicore, [MarshalAs(UnmanagedType.U1)] bool trace)
    {
        ConfigureTracer((kpm.ui.NewUiProviderImpl*)uicore, null);
    }

    // The settings records. FacadeParameters (700 bytes) is laid out as CopyFacadeParameters shows:
    // eka wide strings at these offsets, narrow ones at those, numbers and flags elsewhere.
    private static readonly int[] facadeTexts = { 8, 40, 72, 112, 144, 176, 208, 240, 392, 424, 492, 524, 556 };
    private static readonly int[] facadeData = { 272, 320, 352, 588, 620, 652 };

    internal static unsafe void DestroyFacadeParameters(ucp.facade.FacadeParameters* parameters)
    {
        foreach (int offset in facadeTexts)
        {
            DestroyEkaString((eka.types.basic_string_wchar*)((nint)parameters + offset), 0u);
        }
        foreach (int offset in facadeData)
        {
            DestroyEkaString((eka.types.basic_string_char*)((nint)parameters + offset), 0u);
        }
    }

    /// <summary>
    /// The extended environment, an eka vector of 64-byte key/value pairs (+12 its allocator): the
    /// pairs are destroyed, then the storage is freed.
    /// </summary>
    internal static unsafe void DestroyKeyValueVector(eka.types.vector_key_value_pair* vector)
    {
        ClearKeyValuePairs(vector);
        void* first = *(void**)vector;
        if (first != null)
        {
            FreeWithAllocator(*(void**)((nint)vector + 12), first);
        }
    }

    // No file shows the members of the KSN settings, the file channel config, the rotation
    // settings, the profile database config or the read buffer: they are plain bytes, and their
    // destroys have nothing to free. A file channel config is 80 bytes (its optional's flag is at
    // +80). Nothing shows the KSN settings' size, so its copy has no bytes it can move.
    internal static unsafe void CopyKsnSettings(ksn.KsnSettings* target, ksn.KsnSettings* source)
    {
    }

    internal static unsafe void DestroyKsnSettings(ksn.KsnSettings* settings)
    {
    }

    internal static unsafe void CopyConstructFileChannelConfig(app_core.tracer_controller.FileChannelConfig* target, app_core.tracer_controller.FileChannelConfig* source)
    {
        memmove(target, source, 80u);
    }

    internal static unsafe void AssignFileChannelConfig(app_core.tracer_controller.FileChannelConfig* target, app_core.tracer_controller.FileChannelConfig* source)
    {
        memmove(target, source, 80u);
    }

    internal static unsafe void DestroyFileChannelConfig(app_core.tracer_controller.FileChannelConfig* config)
    {
    }

    internal static unsafe void DestroyRotationSettings(eka.tracer.RotationSettings* settings)
    {
    }

    internal static unsafe void DestroyProfileDatabaseConfiguration(app_core.task_manager.v2.ProfileDatabaseConfiguration* configuration)
    {
    }

    internal static unsafe void DestroyReadBufferImpl(eka.detail.ReadBufferImpl* buffer)
    {
    }
}
