/*
 * Low-level helpers that work directly on raw 32-bit object layouts, reading and writing fields by
 * word or byte offset. Container helpers destroy element ranges and free tree nodes or string
 * buffers, using size and capacity words to decide what to release. Vector appends build new
 * elements in place when the spare capacity is large enough and otherwise hand off to a
 * reallocating routine. ATL executable-module routines manage the server lock count and shutdown,
 * with UnlockModule, MonitorShutdown and PostMessageLoop sharing one module's event handle, thread
 * id and delay fields. NormalizePath rewrites a wide path in place by letting NormalizeComponents
 * build the result backward at the tail of the same buffer, and a three-way partition plus an
 * insertion sort order arrays of 16-bit characters.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe void DestroyGuardedRange(eka.bbm* self)
    {
        // Word 0 is the guard's handle. DestroyBbmRange runs only when it is nonzero and receives
        // word 1 as its second argument; a zero handle means the guard holds nothing.
        uint handle = (uint)(*((int*)(self) + 0));
        if (handle != 0u)
        {
            DestroyBbmRange(handle, *((int*)(self) + 1));
        }
    }

    internal static unsafe void DestroyGuardedRange(eka.bbn* self)
    {
        // Same guard layout and zero rule as the bbm overload, with DestroyBbnRange as the release
        // step.
        uint handle = (uint)(*((int*)(self) + 0));
        if (handle != 0u)
        {
            DestroyBbnRange(handle, *((int*)(self) + 1));
        }
    }

    internal static unsafe void DestroyGuardedRange(eka.web_account_entity_range* self)
    {
        uint handle = (uint)(*((int*)(self) + 0));
        if (handle != 0u)
        {
            kpm.bl.entity.WebAccountEntity* first = (kpm.bl.entity.WebAccountEntity*)handle;
            // Word 0 is the first entity and word 1 the position just past the last one.
            kpm.bl.entity.WebAccountEntity* current = (kpm.bl.entity.WebAccountEntity*)(*((int*)(self) + 1));
            if (current != first)
            {
                // Steps back 172 bytes per entity, so entities are destroyed last to first. With
                // three entities, word 1 is first + 516 and the loop destroys first + 344, then
                // first + 172, then first. Equal words mean an empty range and no calls.
                do
                {
                    current = (kpm.bl.entity.WebAccountEntity*)((nint)current - 172);
                    DestroyWebAccountEntity(current);
                }
                while (current != first);
            }
        }
    }

    internal static unsafe void ConstructFromInserter(
        eka.vector_detail.guid_range_inserter* self,
        eka.guid_t* ptr,
        uint n)
    {
        // Word 0 of the inserter is the source start. Each GUID is 16 bytes, so n = 3 copies the
        // 48 bytes [first, first + 48) into ptr.
        int first = *((int*)(self) + 0);
        UninitializedCopyGuids(first, (int)(n * 16u) + first, ptr);
    }

    internal static unsafe void ConstructFromInserter(
        eka.vector_detail.azw* self,
        eka.aqo* ptr,
        uint n)
    {
        // Same as the GUID overload but with 4-byte elements, so n = 5 copies 20 bytes.
        int first = *((int*)(self) + 0);
        UninitializedCopyAqo(first, (int)(n * 4u) + first, ptr);
    }

    internal static unsafe void AppendElements(
        eka.types.aru* self,
        eka.vector_detail.azw* inserter,
        uint n)
    {
        // 1073741823 is the largest n for which n * 4 still fits in 32 bits (0xFFFFFFFC). Any
        // larger count skips the in-place path and goes straight to ReallocAppendAqo.
        if (n <= 1073741823u)
        {
            // The vector's words hold the begin (0), end (1) and capacity end (2), all as byte
            // addresses.
            uint end = (uint)(*((int*)(self) + 1));
            uint byteCount = n * 4u;
            // Free space is the capacity end minus the current end, in bytes. The elements are
            // built in place only when all n fit; otherwise ReallocAppendAqo takes over.
            if ((uint)(*((int*)(self) + 2) - (int)end) >= byteCount)
            {
                // The end word is advanced only after construction; for n = 5 it moves 20 bytes
                // forward.
                ConstructFromInserter(inserter, (eka.aqo*)end, n);
                *((int*)(self) + 1) = *((int*)(self) + 1) + (int)(byteCount);
            }
            else
            {
                ReallocAppendAqo(self, inserter, n);
            }
        }
        else
        {
            ReallocAppendAqo(self, inserter, n);
        }
    }

    internal static unsafe void ConstructFromInserter(
        eka.vector_detail.azv* self,
        eka.aqq* ptr,
        uint n)
    {
        int first = *((int*)(self) + 0);
        UninitializedCopyAqq(first, (int)(n * 4u) + first, ptr);
    }

    internal static unsafe void AppendElements(
        eka.types.arw* self,
        eka.vector_detail.azv* inserter,
        uint n)
    {
        // Same layout, bound and capacity test as the aqo overload, with ReallocAppendAqq taking
        // the slow path.
        if (n <= 1073741823u)
        {
            uint end = (uint)(*((int*)(self) + 1));
            uint byteCount = n * 4u;
            if ((uint)(*((int*)(self) + 2) - (int)end) >= byteCount)
            {
                ConstructFromInserter(inserter, (eka.aqq*)end, n);
                *((int*)(self) + 1) = *((int*)(self) + 1) + (int)(byteCount);
            }
            else
            {
                ReallocAppendAqq(self, inserter, n);
            }
        }
        else
        {
            ReallocAppendAqq(self, inserter, n);
        }
    }

    /// <summary>
    /// No members need teardown, so the body is empty; the other empty Destroy overloads below
    /// follow the same rule.
    /// </summary>
    internal static unsafe void Destroy(eka.bcs* self)
    {
    }

    internal static unsafe void Destroy(eka.bcw* self)
    {
    }

    internal static unsafe kpm.bl.entity.WebAccountEntity* MoveWebAccounts(
        kpm.bl.entity.WebAccountEntity* begin,
        kpm.bl.entity.WebAccountEntity* end,
        kpm.bl.entity.WebAccountEntity* @out)
    {
        // result tracks the next destination slot and is what the caller gets back: one past the
        // last moved entity, or @out itself when the source range is empty.
        kpm.bl.entity.WebAccountEntity* result = @out;
        kpm.bl.entity.WebAccountEntity* current;
        if (begin != end)
        {
            // distance is the constant byte offset from a destination slot to its source, so
            // distance + result addresses the source entity that matches result.
            nint distance = (nint)begin - (nint)@out;
            do
            {
                // A null destination skips the move, but result still advances by one 172-byte
                // slot.
                if (result != null)
                {
                    MoveWebAccountEntity(result, (kpm.bl.entity.WebAccountEntity*)(distance + (nint)result));
                }
                // The loop ends when the source position reaches end; with two entities, result
                // finishes at @out + 344.
                result = (kpm.bl.entity.WebAccountEntity*)((nint)result + 172);
            }
            while (distance + (nint)result != (nint)end);
        }
        // After all moves, each source entity in [begin, end) is destroyed in forward order.
        current = begin;
        if (begin != end)
        {
            do
            {
                DestroyWebAccountEntity(current);
                current = (kpm.bl.entity.WebAccountEntity*)((nint)current + 172);
            }
            while (current != end);
        }
        return result;
    }

    internal static unsafe void Destroy(eka.memory_detail.bdd* self)
    {
    }

    /// <summary>
    /// Passes straight through to QueryInterfaceObject with the same interface id and output slot.
    /// </summary>
    internal static unsafe int ForwardQueryInterface(
        eka.detail.EkaObjectImpl* self,
        uint iid,
        void** obj)
    {
        return QueryInterfaceObject(self, iid, obj);
    }

    internal static unsafe void FreeEkaStorage(eka.types.bie* self)
    {
        // Word 0 holds the storage pointer and word 3 the value passed to FreeWithAllocator. A
        // zero pointer means nothing was allocated, so no call is made.
        uint userFreeParam = (uint)(*((int*)(self) + 0));
        if (userFreeParam != 0u)
        {
            FreeWithAllocator(*((int*)(self) + 3), userFreeParam);
        }
    }

    internal static unsafe void FreeEkaStorage(eka.types.aoq* self)
    {
        // Same layout and zero rule as the bie overload.
        uint userFreeParam = (uint)(*((int*)(self) + 0));
        if (userFreeParam != 0u)
        {
            FreeWithAllocator(*((int*)(self) + 3), userFreeParam);
        }
    }

    internal static unsafe void ClearHttpHeaderItems(eka.types.vector_http_header_item* self)
    {
        network_services.HttpHeaderItem* current;
        network_services.HttpHeaderItem* last;
        // Words 0 and 1 are begin and end, and items are 64 bytes apart.
        last = (network_services.HttpHeaderItem*)(*((int*)(self) + 1));
        current = (network_services.HttpHeaderItem*)(*((int*)(self) + 0));
        // Each item is destroyed in order, and then end is set back to begin. This empties the
        // vector while the capacity word and its buffer stay as they are.
        if (current != last)
        {
            do
            {
                DestroyHttpHeaderItem(current);
                current = (network_services.HttpHeaderItem*)((nint)current + 64);
            }
            while (current != last);
        }
        *((int*)(self) + 1) = *((int*)(self) + 0);
    }

    internal static unsafe void AppendElements(
        eka.types.vector_https_encryption_info* self,
        eka.vector_detail.https_info_fill_inserter* inserter,
        uint n)
    {
        // Same 32-bit bound and capacity test as the other 4-byte appends.
        if (n <= 1073741823u)
        {
            uint end = (uint)(*((int*)(self) + 1));
            uint byteCount = n * 4u;
            if ((uint)(*((int*)(self) + 2) - (int)end) >= byteCount)
            {
                network_services.HttpsEncryptionInfo* destination = (network_services.HttpsEncryptionInfo*)end;
                // Word 0 of the inserter is the fill value, written into each of the n new 4-byte
                // slots starting at the old end.
                FillHttpsEncryptionInfos(destination, (network_services.HttpsEncryptionInfo*)((int)byteCount + (nint)destination), *((int*)inserter + 0));
                *((int*)(self) + 1) = *((int*)(self) + 1) + (int)(byteCount);
            }
            else
            {
                ReallocFillHttpsEncryptionInfos(self, inserter, n);
            }
        }
        else
        {
            ReallocFillHttpsEncryptionInfos(self, inserter, n);
        }
    }

    internal static unsafe void Destroy(eka.bij* self)
    {
    }

    internal static unsafe void Destroy(eka.memory_detail.bil* self)
    {
    }

    internal static unsafe void AppendElements(
        eka.types.vector_uint8* self,
        eka.vector_detail.byte_range_inserter* inserter,
        uint n)
    {
        // Elements are single bytes, so the free capacity in bytes is compared with n directly and
        // the end word advances by n.
        if (n <= uint.MaxValue)
        {
            uint end = (uint)(*((int*)(self) + 1));
            if ((uint)(*((int*)(self) + 2) - (int)end) >= n)
            {
                // Word 0 of the inserter is the source start; n bytes from there are copied to the
                // old end.
                int source = *((int*)inserter + 0);
                UninitializedCopyBytes(source, source + (int)(n), (char*)end);
                *((int*)(self) + 1) = *((int*)(self) + 1) + (int)(n);
            }
            else
            {
                ReallocAppendBytes(self, inserter, n);
            }
        }
        else
        {
            ReallocAppendBytes(self, inserter, n);
        }
    }

    internal static unsafe void Destroy(eka.memory_detail.bin* self)
    {
    }

    internal static unsafe void DestroyNonAssignable(code_contracts.NonAssignable* self)
    {
    }

    internal static unsafe void DestroySourceInfo(code_contracts.SourceInfo* self)
    {
    }

    internal static unsafe void DestroyFailureInfo(code_contracts.FailureInfo* self)
    {
    }

    internal static unsafe void DestroyRequireViolationException(code_contracts.RequireViolationException* self)
    {
        DestroyContractViolationException((code_contracts.ContractViolationException*)(self));
    }

    internal static unsafe void DestroyComObjectRootBase(ATL.CComObjectRootBase* self)
    {
    }

    internal static unsafe void DestroyDynamicUnkArray(ATL.CComDynamicUnkArray* self)
    {
        // Word 1 is the entry count. The array at word 0 is freed only when that count is
        // positive, so a zero or negative count releases nothing.
        if (*((int*)(self) + 1) > 0)
        {
            free(*((int*)self + 0));
        }
    }

    internal static unsafe void Destroy(bjr* self)
    {
        DestroyAtlBase((ATL.bjs*)(self));
    }

    internal static unsafe void DestroyMutex(eka.Mutex* self)
    {
        // The mutex begins with a handle holder, so closing that holder is its whole teardown.
        CloseHeldHandle((eka.detail.WaitableHandleHolder*)(self));
    }

    internal static unsafe void DestroyBjt(code_contracts.bjt* self)
    {
    }

    internal static unsafe void DestroyTokenizer(boost.tokenizer_escaped_list* self)
    {
        // The escaped-list separator sits 8 bytes into the tokenizer and is the only part torn
        // down here.
        DestroyEscapedListSeparator((boost.escaped_list_separator_wchar*)((nint)(self) + 8));
    }

    /// <summary>
    /// Writes the fixed value 3 into the first word of settings and returns 0 in every case.
    /// </summary>
    internal static unsafe int GetAccountAccessorSettings(
        o.__l107.AccountAccessorSettingsProvider* self,
        ucp.AccountAccessorSettings* settings)
    {
        *(uint*)(settings) = 3u;
        return 0;
    }

    internal static unsafe void ReleaseSharedCount(boost.bkb* self)
    {
        // Word 1 is the shared count block. An empty shared pointer has zero there and releases
        // nothing.
        uint userFreeParam = (uint)(*((int*)(self) + 1));
        if (userFreeParam != 0u)
        {
            ReleaseUseReference(userFreeParam);
        }
    }

    internal static unsafe void DestroyBkc(app_core.detail.bkc* self)
    {
    }

    internal static unsafe void ReleaseSharedCount(boost.shared_ptr_localizer* self)
    {
        uint userFreeParam = (uint)(*((int*)(self) + 1));
        if (userFreeParam != 0u)
        {
            ReleaseUseReference(userFreeParam);
        }
    }

    internal static unsafe void DestroyFileSignatureChecker(kpm.FileSignatureChecker* self)
    {
        // The wide string stream is embedded 104 bytes into the checker. Its stream part is torn
        // down first and its basic_ios base second.
        kpm.FileSignatureChecker* description = (kpm.FileSignatureChecker*)((nint)(self) + 104);
        DestroyWStringStreamAtIos((std.wstringstream*)(description));
        DestroyBasicIos((std.wios*)(description));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CheckPreconditions(boost.shared_ptr_localizer* localizer, std.wstring* fileSignatureCheckerDescription)
    {
        // && short-circuits, so CheckSignatures runs only when CheckAccess returns true, and false
        // from either check gives false.
        return CheckAccess(localizer) && CheckSignatures(localizer, fileSignatureCheckerDescription);
    }

    internal static unsafe void InitializeProductServices(
        eka.IServiceLocator* serviceLocator,
        kpm.ui.UiCore* uicore)
    {
        InitializeUiCore(uicore, false);
    }

    internal static unsafe int QueryInterfaceBkc(
        app_core.detail.bkc* self,
        uint iid,
        void** @object)
    {
        // Always returns the same fixed negative HRESULT, which signals failure, and never writes
        // to @object, so no interface is handed out.
        return -2147483582;
    }

    internal static unsafe uint AddRefBkc(app_core.detail.bkc* self)
    {
        // AddRef and ReleaseBkc both return 0 without counting, so no reference count governs this
        // object's lifetime.
        return 0u;
    }

    internal static unsafe uint ReleaseBkc(app_core.detail.bkc* self)
    {
        return 0u;
    }

    /// <summary>
    /// The tree's word 0 is its header node, which serves as the end position, so copying it into
    /// result yields end; the other GetEnd overloads and StringSetEnd work the same way.
    /// </summary>
    internal static unsafe std.bki* GetEnd(
        std.bkk* self,
        std.bki* result)
    {
        *((int*)(result) + 0) = *((int*)(self) + 0);
        return result;
    }

    internal static unsafe void DestroyIsAnyOfPredicate(boost.algorithm.detail.is_any_of_wchar* self)
    {
        // Word 4 is the character count. Word 0 is deleted as a heap array only when the count
        // exceeds 8, so smaller sets free nothing here.
        if ((uint)(*((int*)(self) + 4)) > 8u)
        {
            uint buffer = (uint)(*((int*)(self) + 0));
            if (buffer != 0u)
            {
                DeleteArray(buffer);
            }
        }
    }

    internal static unsafe std.set_iterator_basic_string_char* GetEnd(
        std.set_basic_string_char* self,
        std.set_iterator_basic_string_char* result)
    {
        *((int*)(result) + 0) = *((int*)(self) + 0);
        return result;
    }

    internal static unsafe int PostMessageLoop(ATL.CAtlExeModule* self)
    {
        uint registration;
        int result;
        // Word 17 is the class-object registration cookie. Zero means nothing was registered, and
        // result stays 0 instead of carrying CoRevokeClassObject's code.
        registration = (uint)(*((int*)(self) + 17));
        if (registration == 0u)
        {
            result = 0;
        }
        else
        {
            result = CoRevokeClassObject(registration);
        }
        // When the delay flag at byte 60 is set, the thread sleeps for the number of milliseconds
        // in word 14 before returning.
        if (*((byte*)(self) + 60) != 0)
        {
            Sleep((uint)(*((int*)(self) + 14)));
        }
        return result;
    }

    internal static unsafe int UnlockModule(ATL.CAtlExeModule* self)
    {
        int hr;
        hr = (int)(CoReleaseServerProcess());
        // CoReleaseServerProcess returns the remaining lock count, so hr is zero only when the
        // last lock goes, and that count is what the caller receives.
        if (hr == 0)
        {
            // With delayed shutdown, the flag at byte 61 is set and the event is signalled for the
            // waiting thread in MonitorShutdown. Otherwise WM_QUIT (18) is posted straight to the server's
            // message thread.
            if (*((byte*)(self) + 60) != 0)
            {
                *((sbyte*)(self) + 61) = 1;
                SetEvent(*((int*)(self) + 12));
            }
            else
            {
                PostThreadMessageW((uint)(*((int*)(self) + 11)), 18u, 0u, 0);
            }
        }
        return hr;
    }

    internal static unsafe int LockModule(ATL.CAtlExeModule* self)
    {
        // Returns the new server lock count from CoAddRefServerProcess; UnlockModule is the
        // matching decrement.
        return (int)(CoAddRefServerProcess());
    }

    internal static unsafe void DestroyUniquePointer(std.bko* self)
    {
        int ptr;
        ptr = *((int*)(self) + 0);
        // A null pointer is skipped; otherwise the 4-byte object is released with a sized delete.
        if (ptr != 0)
        {
            delete(ptr, 4u);
        }
    }

    internal static unsafe void Destroy(std.wstring_vector* self)
    {
        Tidy(self);
    }

    internal static unsafe void DestroyBkyException(code_contracts.bky* self)
    {
        DestroyContractViolationException((code_contracts.ContractViolationException*)(self));
    }

    internal static unsafe void FreeSentinel(std.blb* self)
    {
        // Releases only the header node, 64 bytes here and 48 for the string set; any other nodes
        // are not touched.
        Deallocate(*((int*)(self) + 0), 1u, 64u);
    }

    internal static unsafe void FreeSentinel(std.tree_base_basic_string_char* self)
    {
        Deallocate(*((int*)(self) + 0), 1u, 48u);
    }

    /// <summary>
    /// Zeroes the header and size words, then stores the header node from BuyHeadNode in word 0,
    /// giving an empty tree of size 0.
    /// </summary>
    internal static unsafe std.blb* Construct(
        std.blb* self,
        std.blc* _Parg)
    {
        *((int*)(self) + 0) = 0;
        *((int*)(self) + 1) = 0;
        *((int*)(self) + 0) = BuyHeadNode(self);
        return self;
    }

    /// <summary>
    /// The search runs only while no match is recorded. An empty search range yields no match
    /// without calling NextEscapedToken.
    /// </summary>
    internal static unsafe void InitTokenIterator(boost.token_iterator_escaped_list* self)
    {
        if (*((byte*)(self) + 84) == 0)
        {
            *((sbyte*)(self) + 72) = 0;
            bool found;
            boost.token_iterator_escaped_list* searchBegin;
            boost.token_iterator_escaped_list* searchEnd;
            searchEnd = (boost.token_iterator_escaped_list*)((nint)(self) + 80);
            searchBegin = (boost.token_iterator_escaped_list*)((nint)(self) + 76);
            // The words at byte offsets 76 and 80 are the current and end positions in the input.
            // NextEscapedToken receives the current one by pointer and the end by value, and
            // writes the token into the string at offset 88.
            if (*((int*)searchBegin) != *((int*)searchEnd))
            {
                found = NextEscapedToken((boost.escaped_list_separator_wchar*)(self), (std.wstring_const_iterator*)(searchBegin), *((std.wstring_const_iterator*)(searchEnd)), (std.wstring*)((nint)(self) + 88));
            }
            else
            {
                found = false;
            }
            *((byte*)(self) + 84) = (byte)(found ? 1 : 0);
        }
    }

    internal static unsafe std.tree_base_basic_string_char* Construct(
        std.tree_base_basic_string_char* self,
        std.less_basic_string_char* _Parg)
    {
        *((int*)(self) + 0) = 0;
        *((int*)(self) + 1) = 0;
        *((int*)(self) + 0) = BuyHeadNode(self);
        return self;
    }

    internal static unsafe std.set_iterator_basic_string_char* StringSetEnd(
        std.set_basic_string_char* self,
        std.set_iterator_basic_string_char* result)
    {
        *((int*)(result) + 0) = *((int*)(self) + 0);
        return result;
    }

    internal static unsafe uint ShutdownMonitorThread(void* pv)
    {
        // Thread entry that runs MonitorShutdown on the module passed as pv and then exits with 0.
        MonitorShutdown((ATL.CAtlExeModule*)(pv));
        return 0u;
    }

    internal static unsafe void MonitorShutdown(ATL.CAtlExeModule* self)
    {
        // Waits with no timeout (uint.MaxValue) on the event in word 12 that UnlockModule signals.
        // It then closes the event and zeroes the word, so the module keeps no stale handle.
        WaitForSingleObject(*((int*)(self) + 12), uint.MaxValue);
        CloseHandle(*((int*)(self) + 12));
        *((int*)(self) + 12) = 0;
        // Word 11 is the id of the thread that receives the quit message, the same field
        // UnlockModule uses.
        PostThreadMessageW((uint)(*((int*)(self) + 11)), 18u, 0u, 0);
    }

    /// <summary>
    /// Frees a tree without rebalancing. It recurses into the right child, destroys the value at
    /// offset 16, frees the node (64 bytes here, 48 in EraseSubtree), and then continues with the left
    /// child. The walk stops at sentinel nodes, which have a nonzero byte at offset 13.
    /// </summary>
    internal static unsafe void EraseSubtree(
        std.bkk* self,
        std.bla* _Rootnode)
    {
        std.bla* node = _Rootnode;
        if (*((sbyte*)(_Rootnode) + 13) == 0)
        {
            do
            {
                // Only right children recurse, while left children are followed by the loop, so
                // stack depth grows with right branches alone.
                EraseSubtree(self, (std.bla*)(*((int*)(node) + 2)));
                // The left link is read before Deallocate frees the node that holds it.
                node = (std.bla*)(*((int*)(node) + 0));
                // The stored value is destroyed before the node memory is released.
                DestroyTreeValue((std.bkj*)((nint)(_Rootnode) + 16), 0u);
                Deallocate(_Rootnode, 1u, 64u);
                _Rootnode = node;
            }
            while (*((sbyte*)(node) + 13) == 0);
        }
    }

    internal static unsafe void EraseSubtree(
        std.set_basic_string_char* self,
        std.tree_node_basic_string_char* _Rootnode)
    {
        std.tree_node_basic_string_char* node = _Rootnode;
        if (*((sbyte*)(_Rootnode) + 13) == 0)
        {
            do
            {
                // Same walk as the 64-byte overload, here destroying the narrow string held in
                // each node.
                EraseSubtree(self, (std.tree_node_basic_string_char*)(*((int*)(node) + 2)));
                node = (std.tree_node_basic_string_char*)(*((int*)(node) + 0));
                DestroyEkaString((eka.types.basic_string_char*)((nint)(_Rootnode) + 16), 0u);
                Deallocate(_Rootnode, 1u, 48u);
                _Rootnode = node;
            }
            while (*((sbyte*)(node) + 13) == 0);
        }
    }

    internal static unsafe std.insert_result_basic_string_char* InsertUniqueString(
        std.set_basic_string_char* self,
        std.insert_result_basic_string_char* result,
        eka.types.basic_string_char* _Val)
    {
        // Forwards _Val to InsertIntoStringSet with false and a default _Nil, then returns the
        // same result pointer.
        InsertIntoStringSet(self, result, false, _Val, default(std._Nil));
        return result;
    }

    internal static unsafe int CheckPathPresence(std.wstring* path)
    {
        return CheckPathExists(path);
    }

    internal static unsafe eka.detail.TraceStream2* WriteTraceString(
        eka.detail.TraceStream2* os,
        std.wstring* str)
    {
        char* buffer;
        // Word 4 is the length in characters and word 5 the capacity. A capacity of 8 or more
        // means word 0 points to heap storage; otherwise the characters sit inline at the start of
        // the object.
        uint size = (uint)(*((int*)(str) + 4));
        if ((uint)(*((int*)(str) + 5)) >= 8u)
        {
            buffer = (char*)(*((int*)(str) + 0));
        }
        else
        {
            buffer = (char*)str;
        }
        // The character count is passed explicitly, so the write does not rely on a terminating
        // zero.
        WriteTraceWideChars(os, 0, 0u, buffer, size);
        return os;
    }

    internal static unsafe void DestroyTokenFinder(boost.algorithm.detail.token_finder_any_of* self)
    {
        // Same rule as DestroyIsAnyOfPredicate: word 0 is deleted only when the count in word 4
        // exceeds 8.
        if ((uint)(*((int*)(self) + 4)) > 8u)
        {
            uint buffer = (uint)(*((int*)(self) + 0));
            if (buffer != 0u)
            {
                DeleteArray(buffer);
            }
        }
    }

    /// <summary>
    /// Recomputes the match unconditionally, unlike InitTokenIterator.
    /// </summary>
    internal static unsafe void AdvanceTokenIterator(boost.token_iterator_escaped_list* self)
    {
        *((byte*)(self) + 84) = (byte)(NextEscapedToken((boost.escaped_list_separator_wchar*)(self), (std.wstring_const_iterator*)((nint)(self) + 76), *((std.wstring_const_iterator*)((nint)(self) + 80)), (std.wstring*)((nint)(self) + 88)) ? 1 : 0);
    }

    internal static unsafe void ReserveWString(
        std.wstring* self,
        uint _Newcap)
    {
        char* buffer;
        uint oldSize;
        // Nothing happens when _Newcap is below the current length or already equals the capacity
        // word.
        uint size = (uint)(*((int*)(self) + 4));
        if (size <= _Newcap && *((int*)(self) + 5) != (int)(_Newcap))
        {
            oldSize = size;
            // GrowWString can change which buffer is active. The length is therefore restored
            // afterwards, and the buffer is chosen again from the new capacity before the
            // terminator is written.
            if (GrowWString(self, _Newcap, true))
            {
                *((int*)(self) + 4) = (int)(oldSize);
                // With length 5 and _Newcap 20, the zero lands at character 5, byte offset 10 of
                // the buffer now in use.
                if ((uint)(*((int*)(self) + 5)) >= 8u)
                {
                    buffer = (char*)(*((int*)(self) + 0));
                }
                else
                {
                    buffer = (char*)self;
                }
                *((short*)((int)(oldSize * 2u) + (nint)buffer)) = 0;
            }
        }
    }

    internal static unsafe void RegisterNoOpExitHandler()
    {
        // Registers the empty NoOpExitHandler, so exit-time processing calls a function that does
        // nothing.
        _atexit_m((delegate*<void>)&NoOpExitHandler);
    }

    internal static unsafe boost.iterator_range_wchar* MakeLiteralRange(
        boost.iterator_range_wchar* self,
        g.format_wchar_array* arr)
    {
        g.format_wchar_array* current;
        current = arr;
        // Scans to the terminating zero, and the range covers only the characters before it. For
        // "ab" the end is arr + 4 bytes; an empty string gives an empty range at arr.
        if (*((short*)(arr) + 0) != 0)
        {
            do
            {
                current = (g.format_wchar_array*)((nint)(current) + 2);
            }
            while (*((short*)(current) + 0) != 0);
        }
        *((int*)(self) + 0) = (int)arr;
        *((int*)(self) + 1) = (int)(((nint)(current) - (nint)arr >> 1) * 2 + (nint)arr);
        return self;
    }

    /// <summary>
    /// Stores only the address of source, so the referenced string must outlive the lambda;
    /// WrapWStringReference keeps a pointer the same way.
    /// </summary>
    internal static unsafe eka.filesystem.detail.z.__l2.WStringRefLambda* CaptureWStringReference(
        eka.filesystem.detail.z.__l2.WStringRefLambda* self,
        std.wstring* source)
    {
        *((int*)(self) + 0) = (int)source;
        return self;
    }

    internal static void NoOpExitHandler()
    {
    }

    internal static unsafe void DestroySplitIterator(boost.algorithm.split_iterator_wstring* self)
    {
        // The finder function at offset 0 is the only member cleaned up, and the transform and
        // find-iterator overloads below do the same.
        ClearFunction((boost.finder_function*)(self));
    }

    internal static unsafe void DestroyTransformIterator(boost.iterators.transform_split_iterator* self)
    {
        ClearFunction((boost.finder_function*)(self));
    }

    internal static unsafe void DestroyFindIteratorBase(boost.algorithm.detail.find_iterator_base_wstring* self)
    {
        ClearFunction((boost.finder_function*)(self));
    }

    internal static unsafe std.bjb* GetEnd(
        std.bkk* self,
        std.bjb* result)
    {
        *((int*)(result) + 0) = *((int*)(self) + 0);
        return result;
    }

    internal static unsafe void Swap(
        std.wstring_vector* self,
        std.wstring_vector* _Right)
    {
        // Swapping an object with itself is skipped. Otherwise the begin, end and capacity words
        // are exchanged, so no elements move and nothing is allocated.
        if (self != _Right)
        {
            int first;
            int last;
            int end;
            first = *((int*)(self) + 0);
            *((int*)(self) + 0) = *((int*)(_Right) + 0);
            *((int*)(_Right) + 0) = first;
            last = *((int*)(self) + 1);
            *((int*)(self) + 1) = *((int*)(_Right) + 1);
            *((int*)(_Right) + 1) = last;
            end = *((int*)(self) + 2);
            *((int*)(self) + 2) = *((int*)(_Right) + 2);
            *((int*)(_Right) + 2) = end;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreTokenIteratorsEqual(
        boost.token_iterator_escaped_list* other,
        boost.token_iterator_escaped_list* self)
    {
        bool equal;
        byte selfValid = *((byte*)(self) + 84);
        // Two valid iterators are equal when both their current and end positions (words 19 and
        // 20) match. Otherwise they are equal only if neither is valid, so any exhausted iterator
        // equals any other exhausted one, whatever its positions.
        if (selfValid != 0 && *((byte*)(other) + 84) != 0)
        {
            equal = *((int*)(self) + 19) == *((int*)(other) + 19)
                && *((int*)(self) + 20) == *((int*)(other) + 20);
        }
        else
        {
            equal = selfValid == *((byte*)(other) + 84);
        }
        return equal;
    }

    internal static unsafe std.wstring_reference* WrapWStringReference(std.wstring_reference* self, std.wstring* source)
    {
        *((int*)(self) + 0) = (int)source;
        return self;
    }

    /// <summary>
    /// No deleter is stored, so all three deleter queries return null; the bmv overloads below
    /// behave the same way.
    /// </summary>
    internal static unsafe void* GetUntypedDeleter(boost.detail.sp_counted_impl_localizer* self)
    {
        return null;
    }

    internal static unsafe void* GetDeleter(
        boost.detail.sp_counted_impl_localizer* self,
        type_info* requestedType)
    {
        return null;
    }

    internal static unsafe void* GetLocalDeleter(
        boost.detail.sp_counted_impl_localizer* self,
        type_info* requestedType)
    {
        return null;
    }

    internal static unsafe void Dispose(boost.detail.sp_counted_impl_localizer* self)
    {
        kpm.ui.tray.Localizer* localizer;
        // Word 3 holds the owned localizer. A null pointer skips destruction; otherwise
        // DestroyLocalizer is called with flag 1.
        localizer = (kpm.ui.tray.Localizer*)(*((int*)(self) + 3));
        if (localizer != null)
        {
            DestroyLocalizer(localizer, 1u);
        }
    }

    internal static unsafe void* GetUntypedDeleter(boost.detail.bmv* self)
    {
        return null;
    }

    internal static unsafe void* GetDeleter(
        boost.detail.bmv* self,
        type_info* requestedType)
    {
        return null;
    }

    internal static unsafe void* GetLocalDeleter(
        boost.detail.bmv* self,
        type_info* requestedType)
    {
        return null;
    }

    /// <summary>
    /// Word 1 is the end position; StringVectorBegin below reads word 0 for the begin position.
    /// </summary>
    internal static unsafe std.eka_wstring_vector_iter_b* StringVectorEnd(
        std.eka_wstring_vector* self,
        std.eka_wstring_vector_iter_b* result)
    {
        *((int*)(result) + 0) = *((int*)(self) + 1);
        return result;
    }

    internal static unsafe std.eka_wstring_vector_iter_b* StringVectorBegin(
        std.eka_wstring_vector* self,
        std.eka_wstring_vector_iter_b* result)
    {
        *((int*)(result) + 0) = *((int*)(self) + 0);
        return result;
    }

    internal static unsafe int CompareNarrow(
        eka.types.basic_string_char* self,
        eka.types.basic_string_char* other)
    {
        // Compares the whole of self, from index 0 for the length in word 1, against other's data
        // in word 0 and its length in word 1.
        return CompareNarrow(self, 0u, (uint)(*((int*)(self) + 1)), *((int*)(other) + 0), (uint)(*((int*)(other) + 1)));
    }

    internal static unsafe uint PathRangeSize(eka.types.range_wchar* path)
    {
        // Word 1 minus word 0 is a byte distance, and shifting right by one turns it into
        // characters, so 12 bytes give 6.
        return (uint)(*((int*)(path) + 1) - *((int*)(path) + 0) >> 1);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasDevicePrefix(
        char* begin,
        char* end)
    {
        // At least 4 characters (8 bytes) are required. The path must start with two backslashes
        // (92), then a dot (46) or question mark (63), then another backslash, so \\?\C:\x and
        // \\.\pipe match but \\server does not.
        if ((((nint)end - (nint)begin) & -2) >= 8 && *((ushort*)(begin) + 0) == 92 && *((ushort*)(begin) + 1) == 92)
        {
            ushort ch = *((ushort*)(begin) + 2);
            if ((ch == 46 || ch == 63) && *((ushort*)(begin) + 3) == 92)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rewrites the path in place. The normalized tail is produced by NormalizeComponents at the end of the buffer,
    /// and EraseChars then removes the gap between the kept prefix and that tail.
    /// </summary>
    internal static unsafe eka.types.basic_string_wchar* NormalizePath(eka.types.basic_string_wchar* path)
    {
        // Word 0 is the character data and word 1 its length in characters, so last points one
        // past the final character.
        int data = *((int*)(path) + 0);
        char* position = (char*)data;
        char* last = (char*)(*((int*)(path) + 1) * 2 + data);
        if (position != last)
        {
            char* normalizedBegin;
            if (HasNetworkRoot(path))
            {
                // For a network root, the server and share part stays in the prefix. If a
                // separator precedes the new position, the position steps back onto it so
                // NormalizeComponents sees a leading separator.
                position = SkipServerShare(position, last);
                if (!((nint)position == *((int*)(path) + 0)))
                {
                    char ch = (char)(*((ushort*)(position) - 1));
                    if (IsPathSeparator(ch))
                    {
                        position = (char*)((nint)(position) - 2);
                    }
                }
            }
            else
            {
                // A two-character path whose second character is a colon (58), such as C:, is
                // returned unchanged.
                if (((*((int*)(path) + 1) << 1) & -2) == 4 && *((ushort*)(position) + 1) == 58)
                {
                    return path;
                }
                if (IsAbsolutePath(path))
                {
                    // For an absolute path, the first two characters stay in the prefix and the
                    // rest is normalized.
                    position = (char*)((nint)(position) + 4);
                }
            }
            normalizedBegin = NormalizeComponents(position, last);
            // Both arguments are character counts: the index where the kept prefix ends, and the
            // gap length from there to where the normalized tail begins.
            EraseChars(path, (uint)(int)((nint)(position) - *((int*)(path) + 0) >> 1), (uint)(int)((nint)normalizedBegin - (nint)position >> 1));
        }
        return path;
    }

    internal static unsafe char* NormalizeComponents(
        char* begin,
        char* end)
    {
        // result marks the start of the rebuilt tail, which grows leftward from end; for an empty
        // range, end itself is returned.
        char* result = end;
        uint level = 0u;
        if (begin != end)
        {
            // Whether the range starts with a separator decides, after the scan, whether a root
            // separator is written or leftover .. levels are emitted.
            bool startsWithSeparator = IsPathSeparator((char)(*((ushort*)(begin) + 0)));
            char* position = end;
            while (true)
            {
                char* componentEnd = position;
                // Components are visited from last to first. One with no characters has position
                // equal to componentEnd and adds nothing.
                position = FindLastComponent(begin, position);
                if (position != componentEnd)
                {
                    int length = (int)((nint)componentEnd - (nint)position >> 1);
                    // A single dot is dropped unless it is the very first character of the range.
                    if (!(length == 1 && *((ushort*)(position) + 0) == 46 && position != begin))
                    {
                        // Each .. raises level, and each other component met while level is
                        // positive is dropped and lowers it. For components a, .., b scanned as b,
                        // .., a: b is kept, .. sets level 1, and a is discarded, leaving b.
                        if (length == 2 && *((ushort*)(position) + 0) == 46 && *((ushort*)(position) + 1) == 46)
                        {
                            level = level + 1u;
                        }
                        else if (level != 0u)
                        {
                            level = level - 1u;
                        }
                        else
                        {
                            // Every kept component after the first is joined to the tail with a
                            // backslash written just before it.
                            if (result != end)
                            {
                                result = (char*)((nint)result - 2);
                                *((short*)(result)) = 92;
                            }
                            // If the tail already begins exactly where this component ends, the
                            // text is in place and only result moves. Otherwise the component is
                            // copied rightward to sit before the tail.
                            if (result != componentEnd)
                            {
                                // CopyBackward copies with memmove because source and destination can
                                // overlap within the same buffer.
                                CopyBackward(position, componentEnd, result);
                                // result moves left by the component length; for example, 3
                                // characters is 6 bytes.
                                result = (char*)(length * -2 + (nint)result);
                            }
                            else
                            {
                                result = position;
                            }
                        }
                    }
                }
                // The scan ends at begin; otherwise it steps left over the separator in front of
                // the component just handled.
                if (position == begin)
                {
                    break;
                }
                position = (char*)((nint)position - 2);
            }
            // A range starting with a separator gets a single leading backslash, and any remaining
            // level is discarded.
            if (startsWithSeparator)
            {
                result = (char*)((nint)result - 2);
                *((short*)(result)) = 92;
            }
            else if (level != 0u)
            {
                // A relative range emits one .. per unmatched level, separated by backslashes, so
                // the components .., .., x become ..\..\x.
                do
                {
                    level = level - 1u;
                    if (result != end)
                    {
                        result = (char*)((nint)result - 2);
                        *((short*)(result)) = 92;
                    }
                    result = (char*)((nint)result - 2);
                    *((short*)(result)) = 46;
                    result = (char*)((nint)result - 2);
                    *((short*)(result)) = 46;
                }
                while (level != 0u);
            }
        }
        return result;
    }

    internal static unsafe char* FindArrayStringEnd(g.wchar_array_37* path)
    {
        // The array holds at most 37 characters. The first zero ends the string, and with no zero
        // the result is the array end at byte 74.
        uint remaining = 37u;
        char* current = (char*)path;
        do
        {
            if (*((ushort*)(current)) == 0)
            {
                return current;
            }
            remaining = remaining - 1u;
            current = (char*)((nint)current + 2);
        }
        while (0u < remaining);
        return (char*)((nint)path + 74);
    }

    internal static unsafe boost.iterator_range_wstring* InvokeTokenFinder(
        boost.iterator_range_wstring* self,
        boost.detail.function.function_buffer* function_obj_ptr,
        std.wstring_const_iterator a0,
        std.wstring_const_iterator a1)
    {
        // Adapter that runs the any-of finder stored in the function buffer on [a0, a1) and
        // returns the found range through self.
        FindAnyOfToken((boost.algorithm.detail.token_finder_any_of*)(function_obj_ptr), self, a0, a1);
        return self;
    }

    internal static unsafe void* DeleteTokenFinder(
        boost.algorithm.detail.token_finder_any_of* self,
        uint flags)
    {
        // Frees the heap character array under the same over-8 rule as DestroyTokenFinder, then
        // also frees the 24-byte object itself when bit 1 of flags is set.
        if ((uint)(*((int*)(self) + 4)) > 8u)
        {
            uint buffer = (uint)(*((int*)(self) + 0));
            if (buffer != 0u)
            {
                DeleteArray(buffer);
            }
        }
        if ((flags & 1u) != 0u)
        {
            delete(self, 24u);
        }
        return self;
    }

    internal static unsafe std.pair_wchar_ptr* PartitionByMedian(
        std.pair_wchar_ptr* self,
        char* _First,
        char* _Last,
        std.wchar_sort_predicate* _Pred)
    {
        // mid is the element at half the count, rounded down: a 7-character range puts it at index
        // 3 and an 8-character range at index 4.
        char* mid = (char*)(((nint)_Last - (nint)_First >> 1) / 2 * 2 + (nint)_First);
        // GuessMedian receives _Pred, but every comparison below uses the raw 16-bit values with
        // <.
        GuessMedian(_First, mid, (char*)((nint)_Last - 2), _Pred);
        char* pivotFirst = mid;
        char* pivotLast = (char*)((nint)mid + 2);
        // The equal block [pivotFirst, pivotLast) starts as mid alone and is widened over
        // neighbours equal to the pivot, first leftward and then rightward.
        while (_First < pivotFirst)
        {
            ushort previous = *((ushort*)(pivotFirst) - 1);
            ushort current = *((ushort*)(pivotFirst) + 0);
            if (previous < current || current < previous)
            {
                break;
            }
            pivotFirst = (char*)((nint)pivotFirst - 2);
        }
        while (pivotLast < _Last)
        {
            ushort value = *((ushort*)(pivotLast) + 0);
            ushort pivot = *((ushort*)(pivotFirst) + 0);
            if (value < pivot || pivot < value)
            {
                break;
            }
            pivotLast = (char*)((nint)pivotLast + 2);
        }
        // greaterFirst scans right for an element less than the pivot, and greaterLast scans left
        // for one greater. Elements equal to the pivot met on the way are swapped onto the block's
        // edges.
        char* greaterFirst = pivotLast;
        char* greaterLast = pivotFirst;
        while (true)
        {
            char swapped;
            for (; greaterFirst < _Last; greaterFirst = (char*)((nint)greaterFirst + 2))
            {
                ushort pivot = *((ushort*)(pivotFirst) + 0);
                ushort value = *((ushort*)(greaterFirst) + 0);
                if (!(pivot < value))
                {
                    if (value < pivot)
                    {
                        break;
                    }
                    char* target = pivotLast;
                    pivotLast = (char*)((nint)pivotLast + 2);
                    if (target != greaterFirst)
                    {
                        swapped = *target;
                        *((ushort*)(target)) = value;
                        *greaterFirst = swapped;
                    }
                }
            }
            for (; _First < greaterLast; greaterLast = (char*)((nint)greaterLast - 2))
            {
                char* candidate = (char*)((nint)greaterLast - 2);
                ushort value = *((ushort*)(candidate) + 0);
                ushort pivot = *((ushort*)(pivotFirst) + 0);
                if (!(value < pivot))
                {
                    if (pivot < value)
                    {
                        break;
                    }
                    pivotFirst = (char*)((nint)pivotFirst - 2);
                    if (pivotFirst != candidate)
                    {
                        swapped = *pivotFirst;
                        *((ushort*)(pivotFirst)) = value;
                        *candidate = swapped;
                    }
                }
            }
            // The left scan is exhausted; if the right one is too, every less element precedes the
            // block and every greater one follows it.
            if (greaterLast == _First)
            {
                if (greaterFirst == _Last)
                {
                    break;
                }
                // Otherwise the smaller element at greaterFirst is rotated into the front of the
                // block, shifting the block one slot right.
                if (pivotLast != greaterFirst)
                {
                    swapped = *pivotFirst;
                    *pivotFirst = *pivotLast;
                    *pivotLast = swapped;
                }
                pivotLast = (char*)((nint)pivotLast + 2);
                swapped = *pivotFirst;
                *pivotFirst = *greaterFirst;
                *greaterFirst = swapped;
                pivotFirst = (char*)((nint)pivotFirst + 2);
                greaterFirst = (char*)((nint)greaterFirst + 2);
            }
            else if (greaterFirst == _Last)
            {
                // Right scan exhausted: the mirror case, which moves the larger element to the
                // back of the block and shifts the block one slot left.
                greaterLast = (char*)((nint)greaterLast - 2);
                pivotFirst = (char*)((nint)pivotFirst - 2);
                if (greaterLast != pivotFirst)
                {
                    swapped = *greaterLast;
                    *greaterLast = *pivotFirst;
                    *pivotFirst = swapped;
                }
                pivotLast = (char*)((nint)pivotLast - 2);
                swapped = *pivotFirst;
                *pivotFirst = *pivotLast;
                *pivotLast = swapped;
            }
            else
            {
                // Both scans stopped on misplaced elements, so the two are swapped and the right
                // scan resumes past the swapped slot.
                greaterLast = (char*)((nint)greaterLast - 2);
                swapped = *greaterFirst;
                *greaterFirst = *greaterLast;
                *greaterLast = swapped;
                greaterFirst = (char*)((nint)greaterFirst + 2);
            }
        }
        *((int*)(self) + 0) = (int)pivotFirst;
        *((int*)(self) + 1) = (int)pivotLast;
        // self receives the bounds of the equal block, which already sits in its final sorted
        // position.
        return self;
    }

    internal static unsafe void InsertionSort(
        char* _First,
        char* _Last,
        std.wchar_sort_predicate* _Pred)
    {
        // Each element from the second on is inserted into the sorted prefix before it.
        if ((nint)_First != (nint)_Last)
        {
            char* next = (char*)((nint)_First + 2);
            if ((nint)next != (nint)_Last)
            {
                do
                {
                    char* hole = next;
                    char value = (char)(*((ushort*)(next) + 0));
                    // An element smaller than the first goes to the front, with the whole prefix
                    // shifted right one slot by a single memmove to _First + 2.
                    if (value < *((ushort*)(_First) + 0))
                    {
                        uint byteCount = (uint)(int)((nint)next - (nint)_First);
                        memmove((void*)((nint)next - (int)byteCount + 2), _First, byteCount);
                        *_First = value;
                    }
                    else
                    {
                        // Otherwise the first element is not greater than value, so the backward
                        // walk stops at it at the latest and needs no bounds check. For example,
                        // [3, 1, 2] becomes [1, 3, 2] via the front path, then [1, 2, 3] here.
                        char* previous = next;
                        while (true)
                        {
                            previous = (char*)((nint)previous - 2);
                            ushort previousValue = *((ushort*)(previous) + 0);
                            if (!(value < previousValue))
                            {
                                break;
                            }
                            *((ushort*)(hole) + 0) = previousValue;
                            hole = previous;
                        }
                        *hole = value;
                    }
                    next = (char*)((nint)(next) + 2);
                }
                while ((nint)next != (nint)_Last);
            }
        }
    }

    internal static unsafe char* FindLastComponent(
        char* begin,
        char* end)
    {
        char* separatorPos;
        separatorPos = FindAfterLastSeparator(begin, end, default(eka.filesystem.detail.bz.NameSeparatorCompare));
        if ((nint)(begin) != (nint)(separatorPos))
        {
            return separatorPos;
        }
        // When the search returns begin and the range has fewer than two characters, the whole
        // range is the component.
        if (!((((nint)(end) - (nint)(begin)) & -2) >= 4))
        {
            return begin;
        }
        char* second = (char*)((nint)(begin) + 2);
        // A colon (58) as the second character makes the first two characters a drive prefix, so
        // the component starts after them: C:file yields the position of f.
        if (*((ushort*)(second) + 0) == 58)
        {
            return (char*)((nint)(second) + 2);
        }
        return begin;
    }

    internal static unsafe char* CopyBackward(
        char* _First,
        char* _Last,
        char* _Dest)
    {
        uint size;
        // size is in bytes. The destination starts size bytes before _Dest, so the copy ends
        // exactly at _Dest, and that start is returned.
        size = (uint)(int)((nint)(_Last) - (nint)(_First));
        return (char*)memmove((void*)((nint)(_Dest) - (int)(size)), _First, size);
    }
}
