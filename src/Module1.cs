/*
 * Raw native memory is handled here through fixed byte offsets, and every pointer field is 4 bytes
 * wide. Wide strings keep their length at +16 and their capacity at +20; a capacity below 8 means
 * the characters sit inline at the start of the object. Vectors hold first, last and
 * end-of-storage pointers at +0, +4 and +8. Exception destructors, providers and holders cast to
 * the type that begins their layout and forward to its helper. The rest are append and copy
 * helpers, optional-value wrappers guarded by an engaged byte, stub interface methods with fixed
 * return codes, and trace-level mappings.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe licensing.agreements.AcceptanceFact* MoveAcceptanceFacts(licensing.agreements.AcceptanceFact* begin, licensing.agreements.AcceptanceFact* end, licensing.agreements.AcceptanceFact* @out)
    {
        licensing.agreements.AcceptanceFact* result = UninitializedCopyAcceptanceFacts(begin, end, @out);
        // The 48-byte stride must equal the element size, or the loop lands between elements and
        // may never meet end. For example, three elements span 144 bytes.
        for (licensing.agreements.AcceptanceFact* current = begin; current != end; current = (licensing.agreements.AcceptanceFact*)((nint)current + 48))
        {
            DestroyAcceptanceFact(current, 0u);
        }
        return result;
    }

    /// <summary>
    /// Points the iterator one past the last character: data plus the length read from +16. For
    /// example, a 5-character string gives data + 5.
    /// </summary>
    internal static unsafe std.wide_string_iterator* WStringEnd(std.basic_wstring* text, std.wide_string_iterator* iterator)
    {
        // A capacity of 8 or more means the characters are on the heap and +0 holds the pointer to
        // them. Otherwise +0 is the start of the inline character buffer itself. For example,
        // capacity 7 selects the inline buffer, which holds 7 characters plus the terminator.
        char* data = 8u <= *(uint*)((nint)text + 20) ? *(char**)text : (char*)text;
        *(char**)iterator = data + *(int*)((nint)text + 16);
        return iterator;
    }

    /// <summary>
    /// Uses the same inline-or-heap choice as WStringEnd, so a begin/end pair built from one string
    /// always refers to the same buffer.
    /// </summary>
    internal static unsafe std.wide_string_iterator* WStringBegin(std.basic_wstring* text, std.wide_string_iterator* iterator)
    {
        char* data = 8u <= *(uint*)((nint)text + 20) ? *(char**)text : (char*)text;
        *(char**)iterator = data;
        return iterator;
    }

    /// <summary>
    /// Finds how many characters to emit and hands that count to AppendPadded. A negative precision
    /// at options+8 means no limit, and that is the -1 InitFormatOptions sets by default.
    /// </summary>
    internal static unsafe uint WriteWideString(eka.types.basic_string_wchar* os, eka.stream.format_options_t* options, char* str)
    {
        int precision = *(int*)((nint)options + 8);
        uint length = (uint)precision;
        // Without a limit, the length is the full null-terminated length, and a null str counts as
        // length 0.
        if (precision < 0)
        {
            length = 0u;
            if (str != null)
            {
                while (str[length] != '\0')
                {
                    length++;
                }
            }
        }
        else
        {
            // With a limit, the length is the precision unless a terminator comes earlier. For
            // example, "hello" with precision 3 gives 3, and "hi" with precision 10 gives 2.
            for (uint index = 0u; index < (uint)precision; index++)
            {
                if (str[index] == '\0')
                {
                    length = index;
                    break;
                }
            }
        }
        return AppendPadded(os, options, str, length, 0, 0u);
    }

    /// <summary>
    /// Each exception destructor here relies on the common exception part starting at offset 0, so
    /// the pointer cast alone reaches it.
    /// </summary>
    internal static unsafe void DestroyGetInterfaceException(eka.GetInterfaceException* exception)
    {
        DestroyEkaException((eka.Exception*)exception);
    }

    internal static unsafe void DestroyMxException(eka.mx* exception)
    {
        DestroyEkaException((eka.Exception*)exception);
    }

    /// <summary>
    /// Copies _Count characters from _First2 to _First1 even when the two ranges overlap, and
    /// returns _First1 either way.
    /// </summary>
    internal static unsafe char* MoveChars(char* _First1, char* _First2, uint _Count)
    {
        // The backward copy is needed only when the destination starts inside the source range,
        // after its start. For example, with source p, destination p+2 and count 5, a forward copy
        // would overwrite p+2 before reading it. Going backward writes p+6 from p+4 first.
        if (_First2 < _First1 && _First1 < _First2 + _Count)
        {
            char* target = _First1 + _Count;
            char* source = _First2 + _Count;
            while (_Count > 0u)
            {
                *--target = *--source;
                _Count--;
            }
            return _First1;
        }
        // A forward copy is correct when the destination lies before the source or the ranges
        // don't overlap.
        char* output = _First1;
        while (_Count > 0u)
        {
            *output++ = *_First2++;
            _Count--;
        }
        return _First1;
    }

    internal static unsafe void DestroyWStringBuffer(std.mv._Bxty* buffer)
    {
    }

    internal static unsafe void DestroyForwardIteratorTag(std.kq* tag)
    {
    }

    /// <summary>
    /// Returns the string to inline storage, keeping its first _Newsize characters. Because the
    /// inline capacity becomes 7, _Newsize must be at most 7 for the final write to stay inside the
    /// object.
    /// </summary>
    internal static unsafe void TidyWString(std.basic_wstring* text, [MarshalAs(UnmanagedType.U1)] bool _Built, uint _Newsize)
    {
        if (_Built && 8u <= *(uint*)((nint)text + 20))
        {
            // The heap pointer is saved to a local first, because the inline buffer overlaps the
            // +0 pointer slot and the copy below overwrites it.
            char* heap = *(char**)text;
            char* buffer = (char*)text;
            for (uint index = 0u; index < _Newsize; index++)
            {
                buffer[index] = heap[index];
            }
            // Frees the heap block only after the copy, since it is the copy's source. The count
            // is capacity+1 characters of 2 bytes each. For example, capacity 15 frees 16
            // characters, or 32 bytes.
            Deallocate(heap, *(uint*)((nint)text + 20) + 1u, 2u);
        }
        *(int*)((nint)text + 20) = 7;
        *(int*)((nint)text + 16) = (int)_Newsize;
        ((char*)text)[_Newsize] = '\0';
    }

    /// <summary>
    /// Chooses the exchange primitive by memory order. Consume is treated as acquire, and acq_rel
    /// as sequentially consistent. An unrecognized order stores nothing and returns 0.
    /// </summary>
    internal static unsafe uint AtomicExchange(std._Atomic_uint* _Atom, uint _Value, std.memory_order _Order)
    {
        switch (_Order)
        {
            case std.memory_order.memory_order_relaxed:
                return ExchangeRelaxed((uint*)_Atom, _Value);
            case std.memory_order.memory_order_consume:
            case std.memory_order.memory_order_acquire:
                return ExchangeAcquire((uint*)_Atom, _Value);
            case std.memory_order.memory_order_release:
                return ExchangeRelease((uint*)_Atom, _Value);
            case std.memory_order.memory_order_acq_rel:
            case std.memory_order.memory_order_seq_cst:
                return ExchangeSeqCst((uint*)_Atom, _Value);
            default:
                return 0u;
        }
    }

    /// <summary>
    /// Sends the narrow string's data pointer at +0 and its length at +4 to the trace writer. It
    /// returns the stream so writes can be chained.
    /// </summary>
    internal static unsafe eka.detail.TraceStream2* WriteTraceString(eka.detail.TraceStream2* os, eka.types.basic_string_char* str)
    {
        WriteTraceChars(os, 0, 0u, *(sbyte**)str, *(uint*)((nint)str + 4));
        return os;
    }

    internal static unsafe void DestroyCheckResultFailedException(eka.CheckResultFailedException* exception)
    {
        DestroyEkaException((eka.Exception*)exception);
    }

    internal static unsafe void DestroyNuException(eka.nu* exception)
    {
        DestroyEkaException((eka.Exception*)exception);
    }

    /// <summary>
    /// Appends the characters in [first, last) to an eka wide string. An empty range changes
    /// nothing and reserves nothing.
    /// </summary>
    internal static unsafe void AppendChars(eka.types.basic_string_wchar* text, char* first, char* last, std.forward_iterator_tag tag)
    {
        // The pointer difference is a character count, not a byte count. For example, first+3
        // minus first gives 3.
        uint count = (uint)(last - first);
        if (count > 0u)
        {
            ReserveExtraChars(text, 0, count);
            // The write position is data plus the current length at +4. It is read only after
            // ReserveExtraChars returns, so it uses the buffer the string holds at that point.
            char* output = *(char**)text + *(int*)((nint)text + 4);
            while (first != last)
            {
                *output++ = *first++;
            }
            *output = '\0';
            *(int*)((nint)text + 4) += (int)count;
        }
    }

    /// <summary>
    /// Writes code point wc as UTF-16 into s and returns the number of units written. Values above
    /// 0x10FFFF write nothing and return 0, so s needs room for two units.
    /// </summary>
    internal static unsafe uint EncodeUtf16(uint wc, char* s)
    {
        if (wc <= 0xFFFFu)
        {
            s[0] = (char)wc;
            return 1u;
        }
        if (wc <= 0x10FFFFu)
        {
            // Worked example: 0x1F600 becomes 0xF600. The high unit is 0x3D + 0xD800 = 0xD83D, and
            // the low unit is 0x200 + 0xDC00 = 0xDE00.
            wc -= 0x10000u;
            s[0] = (char)((wc >> 10) + 0xD800u);
            s[1] = (char)((wc & 0x3FFu) + 0xDC00u);
            return 2u;
        }
        return 0u;
    }

    /// <summary>
    /// Fills the six format-option fields with their defaults and returns the same pointer. The -1
    /// at +8 is the "no precision" value that WriteWideString checks for.
    /// </summary>
    internal static unsafe eka.stream.format_options_t* InitFormatOptions(eka.stream.format_options_t* options)
    {
        *(int*)options = 0;
        *(int*)((nint)options + 4) = 10;
        *(int*)((nint)options + 8) = -1;
        *(int*)((nint)options + 12) = 1;
        *(int*)((nint)options + 16) = 32;
        *(sbyte*)((nint)options + 20) = 0;
        return options;
    }

    internal static unsafe void DestroyNtException(eka.nt* exception)
    {
        DestroyEkaException((eka.Exception*)exception);
    }

    internal static unsafe void DestroyResultCodeException(eka.ResultCodeException* exception)
    {
        DestroyEkaException((eka.Exception*)exception);
    }

    internal static unsafe void DestroyRuntimeError(eka.RuntimeError* exception)
    {
        DestroyEkaException((eka.Exception*)exception);
    }

    internal static unsafe void DestroyString(eka.types.basic_string_wchar* text)
    {
    }

    /// <summary>
    /// Releases whatever buffer the deleter currently owns.
    /// </summary>
    internal static unsafe void DestroyDeleter(eka.types.basic_string_wchar_deleter* deleter)
    {
        FreeDeleterBuffer(deleter);
    }

    /// <summary>
    /// Acts only when the buffer has content in storage outside the object; a data pointer equal to
    /// buffer+16 means the inline area is in use.
    /// </summary>
    internal static unsafe void ReleaseBuffer(eka.types.basic_string_wchar_buffer* buffer, eka.types.basic_string_wchar_deleter* deleter)
    {
        uint size = *(uint*)((nint)buffer + 8);
        char* data = *(char**)buffer;
        if (size > 0u && (nint)data != (nint)buffer + 16)
        {
            // With a deleter, ownership moves to it instead of freeing. The deleter's old buffer
            // is freed first, then it records the data pointer, the address of the allocator slot
            // at buffer+12, and size+1 so the terminator is counted. For example, size 5 records
            // 6.
            if (deleter != null)
            {
                FreeDeleterBuffer(deleter);
                *(char**)deleter = data;
                *(void**)((nint)deleter + 4) = (void*)((nint)buffer + 12);
                *(int*)((nint)deleter + 8) = (int)size + 1;
            }
            else
            {
                // Without a deleter, the data is freed at once through the allocator stored at
                // +12.
                FreeWithAllocator(*(void**)((nint)buffer + 12), data);
            }
        }
    }

    internal static unsafe void DestroyObException(eka.ob* exception)
    {
        DestroyEkaException((eka.Exception*)exception);
    }

    /// <summary>
    /// Neither RunNotImplemented overload does anything with its arguments; both only return this
    /// fixed failure code.
    /// </summary>
    internal static unsafe int RunNotImplemented(app_core.loader.IApplicationController* controller, app_core.loader.IApplicationStateReporter* applicationStateReporter)
    {
        return -2147483581;
    }

    internal static unsafe int RunNotImplemented(app_core.loader.IApplicationController* controller, app_core.loader.IApplicationInfrastructureLoader* applicationInfrastructureLoader, app_core.loader.IApplicationStateReporter* applicationStateReporter)
    {
        return -2147483581;
    }

    /// <summary>
    /// Creates an unnamed, initially non-signaled Win32 event. The manual-reset flag is the inverse
    /// of auto_reset.
    /// </summary>
    internal static unsafe int CreateWindowsEvent(eka.windows.Event* eventObject, [MarshalAs(UnmanagedType.U1)] bool auto_reset)
    {
        int manualReset = auto_reset ? 0 : 1;
        void* handle = CreateEventW(0, manualReset, 0, 0);
        // The previously held handle is closed before the new one is stored. This happens even
        // when creation failed, which leaves null in the holder.
        CloseEventHandle((eka.detail.WaitableHandleHolder*)eventObject);
        *(void**)eventObject = handle;
        // Success returns 0. Otherwise the Win32 last error is converted to an HRESULT.
        return handle != null ? 0 : HResultFromWin32(GetLastError());
    }

    internal static unsafe int CloseEvent(eka.Event* eventObject)
    {
        return CloseEventHandle((eka.detail.WaitableHandleHolder*)eventObject);
    }

    /// <summary>
    /// A null counter pointer means the shared pointer is empty, so no reference is released.
    /// </summary>
    internal static unsafe void ReleaseSharedCount(boost.detail.shared_count* count)
    {
        void* counter = *(void**)count;
        if (counter != null)
        {
            ReleaseUseReference(counter);
        }
    }

    /// <summary>
    /// Remaps a few specific codes, collapses 1 and 2 to 0, and turns 3 into 1. Every other value
    /// passes through unchanged.
    /// </summary>
    internal static int TranslateErrorCode(int error)
    {
        switch (error)
        {
            case -2147483439:
                return -2147417851;
            case -2147483454:
                return -2147483541;
            case -2147483451:
            case -2147430398:
                return -2147483572;
            case 1:
            case 2:
                return 0;
            case 3:
                return 1;
            default:
                return error;
        }
    }

    /// <summary>
    /// The mapping is many-to-one: Danger and Error both become Error, and NotImportant, Detailed
    /// and Verbose all become Detailed. Unknown values become None.
    /// </summary>
    internal static eka.ITracer.TraceLevel ConvertToTraceLevel(tag_TRACE_LEVEL level)
    {
        switch (level)
        {
            case tag_TRACE_LEVEL.Always:
                return eka.ITracer.TraceLevel.Always;
            case tag_TRACE_LEVEL.Fatal:
                return eka.ITracer.TraceLevel.Fatal;
            case tag_TRACE_LEVEL.Danger:
            case tag_TRACE_LEVEL.Error:
                return eka.ITracer.TraceLevel.Error;
            case tag_TRACE_LEVEL.Important:
                return eka.ITracer.TraceLevel.Important;
            case tag_TRACE_LEVEL.Notify:
                return eka.ITracer.TraceLevel.Notify;
            case tag_TRACE_LEVEL.Info:
                return eka.ITracer.TraceLevel.Info;
            case tag_TRACE_LEVEL.NotImportant:
            case tag_TRACE_LEVEL.Detailed:
            case tag_TRACE_LEVEL.Verbose:
                return eka.ITracer.TraceLevel.Detailed;
            case tag_TRACE_LEVEL.Debug:
                return eka.ITracer.TraceLevel.Debug;
            case tag_TRACE_LEVEL.Spam:
                return eka.ITracer.TraceLevel.Spam;
            default:
                return eka.ITracer.TraceLevel.None;
        }
    }

    /// <summary>
    /// This is not the inverse of ConvertToTraceLevel. None maps to Always, Warning maps to Error,
    /// and unknown values map to Undefined. For example, Verbose goes to Detailed and comes back as
    /// Detailed.
    /// </summary>
    internal static tag_TRACE_LEVEL ConvertToTagTraceLevel(eka.ITracer.TraceLevel level)
    {
        switch (level)
        {
            case eka.ITracer.TraceLevel.None:
            case eka.ITracer.TraceLevel.Always:
                return tag_TRACE_LEVEL.Always;
            case eka.ITracer.TraceLevel.Fatal:
                return tag_TRACE_LEVEL.Fatal;
            case eka.ITracer.TraceLevel.Error:
            case eka.ITracer.TraceLevel.Warning:
                return tag_TRACE_LEVEL.Error;
            case eka.ITracer.TraceLevel.Important:
                return tag_TRACE_LEVEL.Important;
            case eka.ITracer.TraceLevel.Notify:
                return tag_TRACE_LEVEL.Notify;
            case eka.ITracer.TraceLevel.Info:
                return tag_TRACE_LEVEL.Info;
            case eka.ITracer.TraceLevel.Detailed:
                return tag_TRACE_LEVEL.Detailed;
            case eka.ITracer.TraceLevel.Debug:
                return tag_TRACE_LEVEL.Debug;
            case eka.ITracer.TraceLevel.Spam:
                return tag_TRACE_LEVEL.Spam;
            default:
                return tag_TRACE_LEVEL.Undefined;
        }
    }

    internal static unsafe void DestroySpinLock(app_core.helpers.SpinLock* spinLock)
    {
    }

    internal static unsafe void DestroyDebugRefCounter(eka.detail.DebugRefCounter* counter)
    {
    }

    /// <summary>
    /// Each provider stores the wrapped value at offset 0, so destroying it means destroying that
    /// value.
    /// </summary>
    internal static unsafe void DestroyExtendEnvironment(kpm.ad.ServiceManagerInitializer.ExtendEnvironment* environment)
    {
        DestroyKeyValueVector((eka.types.vector_key_value_pair*)environment);
    }

    internal static unsafe void DestroyFacadeParametersProvider(kpm.ad.ServiceManagerInitializer.FacadeParametersProvider* provider)
    {
        DestroyFacadeParameters((ucp.facade.FacadeParameters*)provider);
    }

    internal static unsafe void DestroyKsnSettingsProvider(kpm.ad.ServiceManagerInitializer.KsnSettingsProvider* provider)
    {
        DestroyKsnSettings((ksn.KsnSettings*)provider);
    }

    internal static unsafe void DestroyReadBuffer(eka.ReadBuffer* buffer)
    {
        DestroyReadBufferImpl((eka.detail.ReadBufferImpl*)buffer);
    }

    internal static unsafe void ConstructEvent(eka.Event* eventObject)
    {
        CloseHeldHandle((eka.detail.WaitableHandleHolder*)eventObject);
    }

    /// <summary>
    /// A zero result becomes a fixed code. Any nonzero result keeps its own bits, with the fixed
    /// mask's bits set on top.
    /// </summary>
    internal static unsafe int RunApplication(kpm.Application* application, app_core.loader.IApplicationInfrastructureLoader* applicationInfrastructureLoader, app_core.loader.IApplicationStateReporter* applicationStateReporter)
    {
        int result = RunApplicationImpl(application, applicationInfrastructureLoader, applicationStateReporter);
        if (result == 0)
        {
            return 697761792;
        }
        return result | -1449721856;
    }

    /// <summary>
    /// Only the profile database configuration embedded at offset 8 needs destruction.
    /// </summary>
    internal static unsafe void DestroyTaskManagerConfiguration(app_core.task_manager.v2.TaskManagerConfiguration* configuration)
    {
        DestroyProfileDatabaseConfiguration((app_core.task_manager.v2.ProfileDatabaseConfiguration*)((nint)configuration + 8));
    }

    /// <summary>
    /// An empty holder, meaning a null interface pointer at +0, releases nothing.
    /// </summary>
    internal static unsafe void ReleaseLoaderFactory(app_core.loader.LoaderFactory* factory)
    {
        void* instance = *(void**)factory;
        if (instance != null)
        {
            ReleaseInterface(instance);
        }
    }

    internal static unsafe void ReleaseRlObject(eka.rl* holder)
    {
        void* instance = *(void**)holder;
        if (instance != null)
        {
            ReleaseInterface(instance);
        }
    }

    internal static unsafe int QueryInterfaceRt(app_core.detail.rt* instance, uint iid, void** @object)
    {
        return -2147483582;
    }

    internal static unsafe uint AddRefRt(app_core.detail.rt* instance)
    {
        return 0u;
    }

    internal static unsafe uint ReleaseRt(app_core.detail.rt* instance)
    {
        return 0u;
    }

    internal static unsafe int QueryInterfaceRs(app_core.detail.rs* instance, uint iid, void** @object)
    {
        return -2147483582;
    }

    internal static unsafe uint AddRefRs(app_core.detail.rs* instance)
    {
        return 0u;
    }

    internal static unsafe uint ReleaseRs(app_core.detail.rs* instance)
    {
        return 0u;
    }

    internal static unsafe int QueryInterfaceRr(app_core.detail.rr* instance, uint iid, void** @object)
    {
        return -2147483582;
    }

    internal static unsafe uint AddRefRr(app_core.detail.rr* instance)
    {
        return 0u;
    }

    internal static unsafe uint ReleaseRr(app_core.detail.rr* instance)
    {
        return 0u;
    }

    /// <summary>
    /// Appends a copy of _Val to a vector of 32-byte strings, growing the storage when it is full.
    /// </summary>
    internal static unsafe void PushBackCopy(std.eka_wstring_vector* vector, eka.types.basic_string_wchar* _Val)
    {
        eka.types.basic_string_wchar* last = *(eka.types.basic_string_wchar**)((nint)vector + 4);
        eka.types.basic_string_wchar* first = *(eka.types.basic_string_wchar**)vector;
        // If _Val lives inside the vector's own storage, growth could move it. Its index is
        // therefore saved first, and the source is recomputed from the new first pointer.
        if (_Val < last && first <= _Val)
        {
            // Shifting right by 5 divides by the 32-byte element size. For example, first 0x1000
            // and _Val 0x1040 give index 2.
            nint index = ((nint)_Val - (nint)first) >> 5;
            // The vector is full when last equals end-of-storage at +8.
            if (last == *(eka.types.basic_string_wchar**)((nint)vector + 8))
            {
                GrowStringVector(vector, 1u);
            }
            // The slot is re-read after growth because it is the possibly new last pointer.
            eka.types.basic_string_wchar* slot = *(eka.types.basic_string_wchar**)((nint)vector + 4);
            eka.types.basic_string_wchar* source = (eka.types.basic_string_wchar*)(index * 32 + (nint)(*(eka.types.basic_string_wchar**)vector));
            if (slot != null)
            {
                CopyConstructEkaString(slot, source);
            }
        }
        else
        {
            if (last == *(eka.types.basic_string_wchar**)((nint)vector + 8))
            {
                GrowStringVector(vector, 1u);
            }
            eka.types.basic_string_wchar* slot = *(eka.types.basic_string_wchar**)((nint)vector + 4);
            if (slot != null)
            {
                CopyConstructEkaString(slot, _Val);
            }
        }
        *(int*)((nint)vector + 4) += 32;
    }

    /// <summary>
    /// Copies the last pointer (+4) into the iterator as a 4-byte value.
    /// </summary>
    internal static unsafe std.eka_wstring_vector_iter_a* StringVectorEnd(std.eka_wstring_vector* vector, std.eka_wstring_vector_iter_a* iterator)
    {
        *(int*)iterator = *(int*)((nint)vector + 4);
        return iterator;
    }

    internal static unsafe std.eka_wstring_vector_iter_a* StringVectorBegin(std.eka_wstring_vector* vector, std.eka_wstring_vector_iter_a* iterator)
    {
        *(int*)iterator = *(int*)vector;
        return iterator;
    }

    internal static unsafe void DestroyStringVector(std.eka_wstring_vector* vector)
    {
        TidyStringVector(vector);
    }

    /// <summary>
    /// Same aliasing-safe append as PushBackCopy. The only difference is that AllocatorConstructEkaString builds the new
    /// element.
    /// </summary>
    internal static unsafe void PushBack(std.eka_wstring_vector* vector, eka.types.basic_string_wchar* _Val)
    {
        eka.types.basic_string_wchar* last = *(eka.types.basic_string_wchar**)((nint)vector + 4);
        eka.types.basic_string_wchar* first = *(eka.types.basic_string_wchar**)vector;
        if (_Val < last && first <= _Val)
        {
            // As in PushBackCopy, the index is taken before GrowStringVector, so the source
            // address is rebuilt from the current storage afterward.
            nint index = ((nint)_Val - (nint)first) >> 5;
            if (last == *(eka.types.basic_string_wchar**)((nint)vector + 8))
            {
                GrowStringVector(vector, 1u);
            }
            eka.types.basic_string_wchar* slot = *(eka.types.basic_string_wchar**)((nint)vector + 4);
            if (slot != null)
            {
                AllocatorConstructEkaString(slot, (eka.types.basic_string_wchar*)(index * 32 + (nint)(*(eka.types.basic_string_wchar**)vector)));
            }
        }
        else
        {
            if (last == *(eka.types.basic_string_wchar**)((nint)vector + 8))
            {
                GrowStringVector(vector, 1u);
            }
            eka.types.basic_string_wchar* slot = *(eka.types.basic_string_wchar**)((nint)vector + 4);
            if (slot != null)
            {
                AllocatorConstructEkaString(slot, _Val);
            }
        }
        *(int*)((nint)vector + 4) += 32;
    }

    /// <summary>
    /// Returns the stored interface pointer without adding a reference, so the holder keeps
    /// ownership.
    /// </summary>
    internal static unsafe kpm.IKeyValueStorage* GetKeyValueStorage(eka.key_value_storage_ptr* holder)
    {
        return *(kpm.IKeyValueStorage**)holder;
    }

    /// <summary>
    /// The byte at +112 records whether the settings at +8 were ever constructed. Only then are
    /// they destroyed.
    /// </summary>
    internal static unsafe void DestroyOptionalRotationSettings(eka.optional_rotation_settings* optional)
    {
        if (*(byte*)((nint)optional + 112) != 0)
        {
            DestroyRotationSettings((eka.tracer.RotationSettings*)((nint)optional + 8));
        }
    }

    internal static unsafe void DestroySr(eka.sr* value)
    {
    }

    /// <summary>
    /// The engaged flag at +80 decides the operation. An engaged optional is assigned in place; an
    /// empty one is copy-constructed and then marked engaged.
    /// </summary>
    internal static unsafe eka.optional_file_channel_config* AssignOptionalFileChannelConfig(eka.optional_file_channel_config* optional, app_core.tracer_controller.FileChannelConfig* other)
    {
        byte* engaged = (byte*)((nint)optional + 80);
        if (*engaged != 0)
        {
            AssignFileChannelConfig((app_core.tracer_controller.FileChannelConfig*)optional, other);
        }
        else
        {
            // The flag is set only after construction completes, so it is never on while the
            // storage is uninitialized.
            CopyConstructFileChannelConfig((app_core.tracer_controller.FileChannelConfig*)optional, other);
            *engaged = 1;
        }
        return optional;
    }

    internal static unsafe void DestroyOptionalFileChannelConfig(eka.optional_file_channel_config* optional)
    {
        if (*(byte*)((nint)optional + 80) != 0)
        {
            DestroyFileChannelConfig((app_core.tracer_controller.FileChannelConfig*)optional);
        }
    }

    internal static unsafe void DestroySw(eka.sw* value)
    {
    }

    /// <summary>
    /// Destroys the manager and then frees its 60-byte allocation. A null pointer does nothing.
    /// </summary>
    internal static unsafe void DestroyDuplicateProcessManagerPointer(std.duplicate_process_manager_ptr* pointer)
    {
        kpm.DuplicateProcessManager* manager = *(kpm.DuplicateProcessManager**)pointer;
        if (manager != null)
        {
            DestroyDuplicateProcessManager(manager);
            delete(manager, 60u);
        }
    }

    internal static unsafe std.tracked_object_iterator* TrackedObjectVectorEnd(std.tracked_object_vector* vector, std.tracked_object_iterator* iterator)
    {
        *(int*)iterator = *(int*)((nint)vector + 4);
        return iterator;
    }

    internal static unsafe std.tracked_object_iterator* TrackedObjectVectorBegin(std.tracked_object_vector* vector, std.tracked_object_iterator* iterator)
    {
        *(int*)iterator = *(int*)vector;
        return iterator;
    }

    /// <summary>
    /// Copies the provider's stored settings into the caller's structure and always reports success
    /// (0).
    /// </summary>
    internal static unsafe int GetKsnSettings(kpm.ad.ServiceManagerInitializer.KsnSettingsProvider* provider, ksn.KsnSettings* settings)
    {
        CopyKsnSettings(settings, (ksn.KsnSettings*)provider);
        return 0;
    }

    internal static unsafe int GetFacadeParameters(kpm.ad.ServiceManagerInitializer.FacadeParametersProvider* provider, ucp.facade.FacadeParameters* settings)
    {
        CopyFacadeParameters(settings, (ucp.facade.FacadeParameters*)provider);
        return 0;
    }

    /// <summary>
    /// Destroys every 32-byte element, frees the storage and zeroes all three pointers. A null
    /// first pointer means nothing was ever allocated.
    /// </summary>
    internal static unsafe void TidyStringVector(std.eka_wstring_vector* vector)
    {
        eka.types.basic_string_wchar* first = *(eka.types.basic_string_wchar**)vector;
        if (first != null)
        {
            eka.types.basic_string_wchar* last = *(eka.types.basic_string_wchar**)((nint)vector + 4);
            for (eka.types.basic_string_wchar* current = first; current != last; current = (eka.types.basic_string_wchar*)((nint)current + 32))
            {
                DestroyEkaString(current, 0u);
            }
            first = *(eka.types.basic_string_wchar**)vector;
            // Capacity is measured from end-of-storage, not last. For example, first 0x2000 and
            // end 0x2080 give capacity 4.
            uint capacity = (uint)(((nint)(*(eka.types.basic_string_wchar**)((nint)vector + 8)) - (nint)first) >> 5);
            Deallocate(first, capacity, 32u);
            *(int*)vector = 0;
            *(int*)((nint)vector + 4) = 0;
            *(int*)((nint)vector + 8) = 0;
        }
    }

    /// <summary>
    /// Each Free*Buffer keeps its data pointer at +0 and its allocator at +12. A null data pointer
    /// skips the free.
    /// </summary>
    internal static unsafe void FreeTuBuffer(eka.types.tu* buffer)
    {
        void* data = *(void**)buffer;
        if (data != null)
        {
            FreeWithAllocator(*(void**)((nint)buffer + 12), data);
        }
    }

    /// <summary>
    /// Each Clear* helper destroys elements at its type's stride and then sets last back to first.
    /// The storage stays allocated, so capacity is unchanged.
    /// </summary>
    internal static unsafe void ClearCryptoKeyInfos(eka.types.vector_crypto_key_info* vector)
    {
        ksn.secman.CryptoKeyInfo* last = *(ksn.secman.CryptoKeyInfo**)((nint)vector + 4);
        for (ksn.secman.CryptoKeyInfo* current = *(ksn.secman.CryptoKeyInfo**)vector; current != last; current = (ksn.secman.CryptoKeyInfo*)((nint)current + 48))
        {
            DestroyCryptoKeyInfo(current);
        }
        *(int*)((nint)vector + 4) = *(int*)vector;
    }

    internal static unsafe void FreeTwBuffer(eka.types.tw* buffer)
    {
        void* data = *(void**)buffer;
        if (data != null)
        {
            FreeWithAllocator(*(void**)((nint)buffer + 12), data);
        }
    }

    internal static unsafe void ClearServiceRoutes(eka.types.vector_service_route* vector)
    {
        ksn.ServiceRoute* last = *(ksn.ServiceRoute**)((nint)vector + 4);
        for (ksn.ServiceRoute* current = *(ksn.ServiceRoute**)vector; current != last; current = (ksn.ServiceRoute*)((nint)current + 104))
        {
            DestroyServiceRoute(current);
        }
        *(int*)((nint)vector + 4) = *(int*)vector;
    }

    internal static unsafe void FreeTyBuffer(eka.types.ty* buffer)
    {
        void* data = *(void**)buffer;
        if (data != null)
        {
            FreeWithAllocator(*(void**)((nint)buffer + 12), data);
        }
    }

    internal static unsafe void ClearUserAdditionalData(eka.types.vector_user_additional_data* vector)
    {
        ksn.UserAdditionalData* last = *(ksn.UserAdditionalData**)((nint)vector + 4);
        // Each 20-byte UserAdditionalData element owns only the byte vector at +4, so that is all
        // that gets destroyed.
        for (ksn.UserAdditionalData* current = *(ksn.UserAdditionalData**)vector; current != last; current = (ksn.UserAdditionalData*)((nint)current + 20))
        {
            DestroyByteVector((eka.types.vector_uint8*)((nint)current + 4));
        }
        *(int*)((nint)vector + 4) = *(int*)vector;
    }

    internal static unsafe void FreeUaBuffer(eka.types.ua* buffer)
    {
        void* data = *(void**)buffer;
        if (data != null)
        {
            FreeWithAllocator(*(void**)((nint)buffer + 12), data);
        }
    }

    internal static unsafe void ClearKeyValuePairs(eka.types.vector_key_value_pair* vector)
    {
        app_core.environment.KeyValuePair* last = *(app_core.environment.KeyValuePair**)((nint)vector + 4);
        for (app_core.environment.KeyValuePair* current = *(app_core.environment.KeyValuePair**)vector; current != last; current = (app_core.environment.KeyValuePair*)((nint)current + 64))
        {
            DestroyKeyValuePair(current);
        }
        *(int*)((nint)vector + 4) = *(int*)vector;
    }

    internal static unsafe void DestroyVb(boost.vb* value)
    {
    }

    internal static unsafe void FreeUfBuffer(eka.types.uf* buffer)
    {
        void* data = *(void**)buffer;
        if (data != null)
        {
            FreeWithAllocator(*(void**)((nint)buffer + 12), data);
        }
    }

    internal static unsafe void ClearConfigFiles(eka.types.vector_config_file* vector)
    {
        app_core.service_manager.ConfigFile* last = *(app_core.service_manager.ConfigFile**)((nint)vector + 4);
        // ConfigFile elements are 36 bytes apart, so with three elements last is first + 108.
        for (app_core.service_manager.ConfigFile* current = *(app_core.service_manager.ConfigFile**)vector; current != last; current = (app_core.service_manager.ConfigFile*)((nint)current + 36))
        {
            DestroyConfigFile(current, 0u);
        }
        *(int*)((nint)vector + 4) = *(int*)vector;
    }

    internal static unsafe void FreeKyBuffer(eka.types.ky* buffer)
    {
        void* data = *(void**)buffer;
        if (data != null)
        {
            FreeWithAllocator(*(void**)((nint)buffer + 12), data);
        }
    }

    /// <summary>
    /// Assigns every FacadeParameters field one by one at fixed offsets and returns target. Gaps
    /// such as 109 to 111 are padding and are skipped.
    /// </summary>
    internal static unsafe ucp.facade.FacadeParameters* CopyFacadeParameters(ucp.facade.FacadeParameters* target, ucp.facade.FacadeParameters* source)
    {
        nint to = (nint)target;
        nint from = (nint)source;

        // The local functions capture the two base addresses. Each CopyText and CopyData call
        // covers a 32-byte string object, which is why their offsets step by 32.
        void CopyInt(int offset) { *(int*)(to + offset) = *(int*)(from + offset); }
        void CopyByte(int offset) { *(byte*)(to + offset) = *(byte*)(from + offset); }
        void CopyText(int offset) { AssignEkaString((eka.types.basic_string_wchar*)(to + offset), (eka.types.basic_string_wchar*)(from + offset)); }
        void CopyData(int offset) { AssignNarrowString((eka.types.basic_string_char*)(to + offset), (eka.types.basic_string_char*)(from + offset)); }

        // A new field in the layout needs its own call at the matching offset and width, or it
        // stays unassigned in target.
        CopyInt(0);
        CopyInt(4);
        CopyText(8);
        CopyText(40);
        CopyText(72);
        CopyInt(104);
        CopyByte(108);
        CopyText(112);
        CopyText(144);
        CopyText(176);
        CopyText(208);
        CopyText(240);
        CopyData(272);
        CopyInt(304);
        CopyInt(308);
        CopyInt(312);
        CopyInt(316);
        CopyData(320);
        CopyData(352);
        CopyInt(384);
        CopyInt(388);
        CopyText(392);
        CopyText(424);
        CopyByte(456);
        CopyInt(460);
        CopyByte(464);
        CopyByte(465);
        CopyInt(468);
        CopyInt(472);
        CopyInt(476);
        CopyInt(480);
        CopyInt(484);
        CopyByte(488);
        CopyText(492);
        CopyText(524);
        CopyText(556);
        CopyData(588);
        CopyData(620);
        CopyData(652);
        CopyInt(684);
        CopyInt(688);
        CopyInt(692);
        CopyInt(696);
        return target;
    }
}
