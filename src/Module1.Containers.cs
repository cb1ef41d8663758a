internal partial class Module1
{
    // The records below (AcceptanceFact 48 bytes, KeyValuePair 64, ConfigFile 36, CryptoKeyInfo 48,
    // ServiceRoute 104, HttpHeaderItem 64, AgreementInfo 104, HttpsEncryptionInfo 4, guid_t 16, aqo
    // and aqq 4) show their members in no file. They are plain bytes: a copy or move takes as many
    // bytes as their callers step by, and a destroy has nothing to free.

    internal static unsafe licensing.agreements.AcceptanceFact* UninitializedCopyAcceptanceFacts(licensing.agreements.AcceptanceFact* begin, licensing.agreements.AcceptanceFact* end, licensing.agreements.AcceptanceFact* @out)
    {
        uint bytes = (uint)((nint)end - (nint)begin);
        memmove(@out, begin, bytes);
        return (licensing.agreements.AcceptanceFact*)((nint)@out + (nint)bytes);
    }

    /// <summary>
    /// Bit 0 of flags also frees the 48-byte object itself.
    /// </summary>
    internal static unsafe void DestroyAcceptanceFact(licensing.agreements.AcceptanceFact* fact, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            delete(fact, 48u);
        }
    }

    internal static unsafe void CopyKeyValuePair(app_core.environment.KeyValuePair* slot, app_core.environment.KeyValuePair* source)
    {
        memmove(slot, source, 64u);
    }

    /// <summary>
    /// Fills [first, last) with copies of the pair that value points at.
    /// </summary>
    internal static unsafe void FillKeyValuePairs(app_core.environment.KeyValuePair* first, app_core.environment.KeyValuePair* last, int value)
    {
        for (nint current = (nint)first; current != (nint)last; current += 64)
        {
            memmove((void*)current, (void*)value, 64u);
        }
    }

    internal static unsafe void DestroyKeyValuePair(app_core.environment.KeyValuePair* pair)
    {
    }

    internal static unsafe void CopyConfigFile(app_core.service_manager.ConfigFile* slot, app_core.service_manager.ConfigFile* source)
    {
        memmove(slot, source, 36u);
    }

    internal static unsafe void DestroyConfigFile(app_core.service_manager.ConfigFile* file, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            delete(file, 36u);
        }
    }

    internal static unsafe void DestroyCryptoKeyInfo(ksn.secman.CryptoKeyInfo* info)
    {
    }

    internal static unsafe void DestroyServiceRoute(ksn.ServiceRoute* route)
    {
    }

    internal static unsafe void DestroyHttpHeaderItem(network_services.HttpHeaderItem* item)
    {
    }

    internal static unsafe void DestroyAgreementInfo(agreements_manager.AgreementInfo* info)
    {
    }

    internal static unsafe void UninitializedCopyGuids(int first, int last, eka.guid_t* ptr)
    {
        memmove(ptr, (void*)first, (uint)(last - first));
    }

    internal static unsafe void UninitializedCopyAqo(int first, int last, eka.aqo* ptr)
    {
        memmove(ptr, (void*)first, (uint)(last - first));
    }

    internal static unsafe void UninitializedCopyAqq(int first, int last, eka.aqq* ptr)
    {
        memmove(ptr, (void*)first, (uint)(last - first));
    }

    /// <summary>
    /// Fills [first, last) with the 4-byte value that value points at.
    /// </summary>
    internal static unsafe void FillHttpsEncryptionInfos(network_services.HttpsEncryptionInfo* first, network_services.HttpsEncryptionInfo* last, int value)
    {
        for (int* current = (int*)first; current != (int*)last; current++)
        {
            *current = *(int*)value;
        }
    }

    /// <summary>
    /// Destroy [first, last) for the guards DestroyRangeGuard, DestroyGuardedRange and DestroyGuardedRange. What these ranges hold shows in no
    /// file: plain bytes, nothing to destroy.
    /// </summary>
    internal static unsafe void DestroyAgzRange(uint first, int last)
    {
    }

    internal static unsafe void DestroyBbmRange(uint first, int last)
    {
    }

    internal static unsafe void DestroyBbnRange(uint first, int last)
    {
    }

    /// <summary>
    /// An eka byte vector: +0 first, +12 allocator. Its storage goes back through that allocator.
    /// </summary>
    internal static unsafe void DestroyByteVector(eka.types.vector_uint8* vector)
    {
        int data = *(int*)vector;
        if (data != 0)
        {
            FreeWithAllocator(*(int*)((nint)vector + 12), data);
        }
    }

    /// <summary>
    /// The allocator holder of an eka vector is one pointer, swapped as SwapAllocator swaps it.
    /// </summary>
    internal static unsafe void SwapAllocator(eka.crypto_key_info_allocator* self, eka.crypto_key_info_allocator* other)
    {
        SwapAllocator((eka.allocator_holder*)self, (eka.allocator_holder*)other);
    }

    internal static unsafe void SwapAllocator(eka.service_route_allocator* self, eka.service_route_allocator* other)
    {
        SwapAllocator((eka.allocator_holder*)self, (eka.allocator_holder*)other);
    }

    internal static unsafe void SwapAllocator(eka.user_additional_data_allocator* self, eka.user_additional_data_allocator* other)
    {
        SwapAllocator((eka.allocator_holder*)self, (eka.allocator_holder*)other);
    }

    /// <summary>
    /// A string buffer's deleter: +0 the buffer, +4 a pointer to the owner's allocator (+12 of the
    /// string), +8 the count. A held buffer goes back through that allocator.
    /// </summary>
    internal static unsafe void FreeDeleterBuffer(eka.types.basic_string_wchar_deleter* deleter)
    {
        void* data = *(void**)deleter;
        if (data != null)
        {
            FreeWithAllocator(**(void***)((nint)deleter + 4), data);
        }
    }

    internal static unsafe void FreeDeleterBuffer(std.eka_wide_string_deleter* deleter)
    {
        FreeDeleterBuffer((eka.types.basic_string_wchar_deleter*)deleter);
    }

    /// <summary>
    /// The node's internal node (+0) shows its members, its count among them, in no file: the node
    /// is taken as its one holder, so the block is freed.
    /// </summary>
    internal static unsafe void ReleaseJsonNodeData(JSONNode* node)
    {
        free(*(void**)node);
    }

    /// <summary>
    /// The object pointer holder drops its reference as ReleaseRlObject does.
    /// </summary>
    internal static unsafe void ReleaseHeldObject(eka.detail.aex* holder)
    {
        void* instance = *(void**)holder;
        if (instance != null)
        {
            ReleaseInterface(instance);
        }
    }

    /// <summary>
    /// checked_delete of an object whose members show in no file: nothing inside to destroy, the
    /// block itself is freed.
    /// </summary>
    internal static unsafe void CheckedDelete(int x)
    {
        free(x);
    }

    /// <summary>
    /// New storage for an eka vector (+0 first, +4 last, +8 end of storage, +12 allocator) that n
    /// more elements outgrow. It grows as std::vector does: by half its capacity, or to size + n
    /// when that is more. A size past what 32 bits hold goes to the allocation failure handler. The
    /// end of the new storage goes to *storageEnd.
    /// </summary>
    internal static unsafe nint GrowEkaVector(void* vector, uint n, uint elementSize, nint* storageEnd)
    {
        uint first = *(uint*)vector;
        uint size = (*(uint*)((nint)vector + 4) - first) / elementSize;
        uint capacity = (*(uint*)((nint)vector + 8) - first) / elementSize;
        if (n > uint.MaxValue / elementSize - size)
        {
            ThrowBadAlloc();
        }
        uint grown = capacity + capacity / 2u;
        if (grown < size + n)
        {
            grown = size + n;
        }
        nint storage = (nint)Allocate(grown, elementSize, false);
        *storageEnd = storage + (nint)(grown * elementSize);
        return storage;
    }

    /// <summary>
    /// Once the old elements have moved out, their storage goes back through the allocator at +12
    /// and the vector takes the new one.
    /// </summary>
    internal static unsafe void TakeEkaStorage(void* vector, nint storage, nint last, nint storageEnd)
    {
        int first = *(int*)vector;
        if (first != 0)
        {
            FreeWithAllocator(*(int*)((nint)vector + 12), first);
        }
        *(int*)vector = (int)storage;
        *(int*)((nint)vector + 4) = (int)last;
        *(int*)((nint)vector + 8) = (int)storageEnd;
    }

    // The insert-n slow paths below build the new elements in the new storage first, as their fast
    // paths do at the end, and only then move the old ones: the inserter's source may be an element
    // of the vector itself.

    internal static unsafe void ReallocAppendKeyValuePair(eka.types.vector_key_value_pair* vector, eka.vector_detail.inserter_copy_key_value_pair* inserter, uint n)
    {
        nint storageEnd;
        nint storage = GrowEkaVector(vector, n, 64u, &storageEnd);
        nint slot = storage + *(int*)((nint)vector + 4) - *(int*)vector;
        for (uint index = 0u; index < n; index++)
        {
            CopyKeyValuePair((app_core.environment.KeyValuePair*)(slot + (nint)(index * 64u)), (app_core.environment.KeyValuePair*)*(int*)inserter);
        }
        RelocateKeyValuePairs(*(app_core.environment.KeyValuePair**)vector, *(app_core.environment.KeyValuePair**)((nint)vector + 4), (app_core.environment.KeyValuePair*)storage);
        TakeEkaStorage(vector, storage, slot + (nint)(n * 64u), storageEnd);
    }

    internal static unsafe void ReallocFillKeyValuePairs(eka.types.vector_key_value_pair* vector, eka.vector_detail.inserter_fill_key_value_pair* inserter, uint n)
    {
        nint storageEnd;
        nint storage = GrowEkaVector(vector, n, 64u, &storageEnd);
        nint slot = storage + *(int*)((nint)vector + 4) - *(int*)vector;
        nint last = slot + (nint)(n * 64u);
        FillKeyValuePairs((app_core.environment.KeyValuePair*)slot, (app_core.environment.KeyValuePair*)last, *(int*)inserter);
        RelocateKeyValuePairs(*(app_core.environment.KeyValuePair**)vector, *(app_core.environment.KeyValuePair**)((nint)vector + 4), (app_core.environment.KeyValuePair*)storage);
        TakeEkaStorage(vector, storage, last, storageEnd);
    }

    internal static unsafe void ReallocAppendConfigFile(eka.types.vector_config_file* vector, eka.vector_detail.inserter_copy_config_file* inserter, uint n)
    {
        nint storageEnd;
        nint storage = GrowEkaVector(vector, n, 36u, &storageEnd);
        nint slot = storage + *(int*)((nint)vector + 4) - *(int*)vector;
        for (uint index = 0u; index < n; index++)
        {
            CopyConfigFile((app_core.service_manager.ConfigFile*)(slot + (nint)(index * 36u)), (app_core.service_manager.ConfigFile*)*(int*)inserter);
        }
        CopyConfigFiles(*(app_core.service_manager.ConfigFile**)vector, *(app_core.service_manager.ConfigFile**)((nint)vector + 4), (app_core.service_manager.ConfigFile*)storage);
        ClearConfigFiles(vector);
        TakeEkaStorage(vector, storage, slot + (nint)(n * 36u), storageEnd);
    }

    internal static unsafe void ReallocAppendWStrings(eka.types.vector_std_wstring* vector, eka.vector_detail.wstring_range_inserter* inserter, uint n)
    {
        nint storageEnd;
        nint storage = GrowEkaVector(vector, n, 24u, &storageEnd);
        nint slot = storage + *(int*)((nint)vector + 4) - *(int*)vector;
        ConstructFromInserter(inserter, (std.wstring*)slot, n);
        RelocateWStrings(*(std.wstring**)vector, *(std.wstring**)((nint)vector + 4), (std.wstring*)storage);
        TakeEkaStorage(vector, storage, slot + (nint)(n * 24u), storageEnd);
    }

    internal static unsafe void ReallocAppendAqo(eka.types.aru* self, eka.vector_detail.azw* inserter, uint n)
    {
        nint storageEnd;
        nint storage = GrowEkaVector(self, n, 4u, &storageEnd);
        nint slot = storage + *(int*)((nint)self + 4) - *(int*)self;
        ConstructFromInserter(inserter, (eka.aqo*)slot, n);
        UninitializedCopyAqo(*(int*)self, *(int*)((nint)self + 4), (eka.aqo*)storage);
        TakeEkaStorage(self, storage, slot + (nint)(n * 4u), storageEnd);
    }

    internal static unsafe void ReallocAppendAqq(eka.types.arw* self, eka.vector_detail.azv* inserter, uint n)
    {
        nint storageEnd;
        nint storage = GrowEkaVector(self, n, 4u, &storageEnd);
        nint slot = storage + *(int*)((nint)self + 4) - *(int*)self;
        ConstructFromInserter(inserter, (eka.aqq*)slot, n);
        UninitializedCopyAqq(*(int*)self, *(int*)((nint)self + 4), (eka.aqq*)storage);
        TakeEkaStorage(self, storage, slot + (nint)(n * 4u), storageEnd);
    }

    internal static unsafe void ReallocFillHttpsEncryptionInfos(eka.types.vector_https_encryption_info* self, eka.vector_detail.https_info_fill_inserter* inserter, uint n)
    {
        nint storageEnd;
        nint storage = GrowEkaVector(self, n, 4u, &storageEnd);
        uint bytes = (uint)(*(int*)((nint)self + 4) - *(int*)self);
        nint slot = storage + (nint)bytes;
        nint last = slot + (nint)(n * 4u);
        FillHttpsEncryptionInfos((network_services.HttpsEncryptionInfo*)slot, (network_services.HttpsEncryptionInfo*)last, *(int*)inserter);
        memmove((void*)storage, *(void**)self, bytes);
        TakeEkaStorage(self, storage, last, storageEnd);
    }

    internal static unsafe void ReallocAppendBytes(eka.types.vector_uint8* self, eka.vector_detail.byte_range_inserter* inserter, uint n)
    {
        nint storageEnd;
        nint storage = GrowEkaVector(self, n, 1u, &storageEnd);
        nint slot = storage + *(int*)((nint)self + 4) - *(int*)self;
        int source = *(int*)inserter;
        UninitializedCopyBytes(source, source + (int)n, (char*)slot);
        UninitializedCopyBytes(*(int*)self, *(int*)((nint)self + 4), (char*)storage);
        TakeEkaStorage(self, storage, slot + (nint)n, storageEnd);
    }
}
