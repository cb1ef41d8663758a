internal partial class Module1
{
    /// <summary>
    /// Exchanges two crypto key info vectors without moving any element. The allocator holders at
    /// offset 12 are swapped first through SwapAllocator. Then the three words at offsets 0, 4 and
    /// 8 (first, last and capacity end) trade places one by one. The null checks only shape the
    /// addresses passed to SwapAllocator. The word swaps that follow read both objects directly, so
    /// both arguments must point at real vectors.
    /// </summary>
    internal static unsafe void Swap(eka.types.vector_crypto_key_info* self, eka.types.vector_crypto_key_info* other) {
        eka.types.vector_crypto_key_info* otherTail;
        if (other != null) {
            otherTail = (eka.types.vector_crypto_key_info*)((nint)other + 12);
        } else {
            otherTail = null;
        }
        nint selfTail;
        if (self != null) {
            selfTail = (nint)self + 12;
        } else {
            selfTail = 0;
        }
        // The allocator holders move together with the buffer pointers, so each vector ends up
        // holding the allocator that goes with the storage it now owns.
        SwapAllocator((eka.crypto_key_info_allocator*)selfTail, (eka.crypto_key_info_allocator*)otherTail);
        int first = *(int*)self;
        *(int*)self = *(int*)other;
        *(int*)other = first;
        int last = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)other + 4) = last;
        int end = *(int*)((nint)self + 8);
        *(int*)((nint)self + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)other + 8) = end;
    }
    /// <summary>
    /// Same exchange as the crypto key info Swap, for service route vectors: the allocator at
    /// offset 12 first, then the words at offsets 0, 4 and 8.
    /// </summary>
    internal static unsafe void Swap(eka.types.vector_service_route* self, eka.types.vector_service_route* other) {
        eka.types.vector_service_route* otherTail;
        if (other != null) {
            otherTail = (eka.types.vector_service_route*)((nint)other + 12);
        } else {
            otherTail = null;
        }
        nint selfTail;
        if (self != null) {
            selfTail = (nint)self + 12;
        } else {
            selfTail = 0;
        }
        SwapAllocator((eka.service_route_allocator*)selfTail, (eka.service_route_allocator*)otherTail);
        int first = *(int*)self;
        *(int*)self = *(int*)other;
        *(int*)other = first;
        int last = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)other + 4) = last;
        int end = *(int*)((nint)self + 8);
        *(int*)((nint)self + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)other + 8) = end;
    }
    /// <summary>
    /// Same exchange as the crypto key info Swap, for user additional data vectors: the allocator
    /// at offset 12 first, then the words at offsets 0, 4 and 8.
    /// </summary>
    internal static unsafe void Swap(eka.types.vector_user_additional_data* self, eka.types.vector_user_additional_data* other) {
        eka.types.vector_user_additional_data* otherTail;
        if (other != null) {
            otherTail = (eka.types.vector_user_additional_data*)((nint)other + 12);
        } else {
            otherTail = null;
        }
        nint selfTail;
        if (self != null) {
            selfTail = (nint)self + 12;
        } else {
            selfTail = 0;
        }
        SwapAllocator((eka.user_additional_data_allocator*)selfTail, (eka.user_additional_data_allocator*)otherTail);
        int first = *(int*)self;
        *(int*)self = *(int*)other;
        *(int*)other = first;
        int last = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)other + 4) = last;
        int end = *(int*)((nint)self + 8);
        *(int*)((nint)self + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)other + 8) = end;
    }
    /// <summary>
    /// Copies the tree's head node pointer, stored at offset 4, into the caller's iterator and
    /// returns that iterator, which serves as the map's end position.
    /// </summary>
    internal static unsafe std.signal_group_map1_iter_a* GetEnd(std.signal_group_map1* tree, std.signal_group_map1_iter_a* result) {
        *(int*)result = *(int*)((nint)tree + 4);
        return result;
    }
    /// <summary>
    /// The node's shared_ptr payload starts at offset 8, and its control block pointer lies 4 bytes
    /// into that payload. When the control block pointer is zero, no release is made. Otherwise one
    /// use reference is released. The node memory is then returned through Deallocate as a single
    /// 16-byte element.
    /// </summary>
    internal static unsafe void FreeNode(std.shared_ptr_list1* tree, std.shared_ptr_list1_node* _Pnode) {
        boost.shared_ptr_connection_body1* value = (boost.shared_ptr_connection_body1*)((nint)_Pnode + 8);
        uint counter = (uint)(*(int*)((nint)value + 4));
        if (counter != 0u) {
            ReleaseUseReference(counter);
        }
        Deallocate(_Pnode, 1u, 16u);
    }
    /// <summary>
    /// Same as the first map's GetEnd: the head node pointer at offset 4 becomes the end iterator.
    /// </summary>
    internal static unsafe std.signal_group_map2_iter_a* GetEnd(std.signal_group_map2* tree, std.signal_group_map2_iter_a* result) {
        *(int*)result = *(int*)((nint)tree + 4);
        return result;
    }
    /// <summary>
    /// Same steps as the first list's FreeNode: release the shared_ptr at node offset 8 if its
    /// control block is non-zero, then free the 16-byte node.
    /// </summary>
    internal static unsafe void FreeNode(std.shared_ptr_list2* tree, std.shared_ptr_list2_node* _Pnode) {
        boost.shared_ptr_connection_body2* value = (boost.shared_ptr_connection_body2*)((nint)_Pnode + 8);
        uint counter = (uint)(*(int*)((nint)value + 4));
        if (counter != 0u) {
            ReleaseUseReference(counter);
        }
        Deallocate(_Pnode, 1u, 16u);
    }
    /// <summary>
    /// The list's head node address is its first word. That node is freed as one 16-byte element,
    /// and the pointer word itself is left unchanged.
    /// </summary>
    internal static unsafe void FreeSentinel(std.shared_ptr_list1* list) {
        Deallocate((void*)*(int*)list, 1u, 16u);
    }
    /// <summary>
    /// Same as the first list: the head node in the first word is freed as one 16-byte element.
    /// </summary>
    internal static unsafe void FreeSentinel(std.shared_ptr_list2* list) {
        Deallocate((void*)*(int*)list, 1u, 16u);
    }
    /// <summary>
    /// Frees the tree's head node, whose address is at offset 4, as one 32-byte element. The stored
    /// pointer is not cleared.
    /// </summary>
    internal static unsafe void FreeSentinel(std.signal_group_map_base_a* tree) {
        Deallocate((void*)*(int*)((nint)tree + 4), 1u, 32u);
    }
    /// <summary>
    /// Same head-node read as the other GetEnd overloads, written into the second iterator type.
    /// </summary>
    internal static unsafe std.signal_group_map1_iter_b* GetEnd(std.signal_group_map1* tree, std.signal_group_map1_iter_b* result) {
        *(int*)result = *(int*)((nint)tree + 4);
        return result;
    }
    /// <summary>
    /// Copies the single pointer word from the source iterator into result and returns result.
    /// </summary>
    internal static unsafe std.pp* CopyIterator(std.wl* iterator, std.pp* result) {
        *(int*)result = *(int*)iterator;
        return result;
    }
    /// <summary>
    /// Same as the other map base: the head node at offset 4 is freed as one 32-byte element.
    /// </summary>
    internal static unsafe void FreeSentinel(std.signal_group_map_base_b* tree) {
        Deallocate((void*)*(int*)((nint)tree + 4), 1u, 32u);
    }
    internal static unsafe std.signal_group_map2_iter_b* GetEnd(std.signal_group_map2* tree, std.signal_group_map2_iter_b* result) {
        *(int*)result = *(int*)((nint)tree + 4);
        return result;
    }
    /// <summary>
    /// Copies the iterator's one pointer word into result and returns result.
    /// </summary>
    internal static unsafe std.pt* CopyIterator(std.wm* iterator, std.pt* result) {
        *(int*)result = *(int*)iterator;
        return result;
    }
    /// <summary>
    /// Frees every node of a subtree. Byte 13 of a node is non-zero for the head or nil node, and
    /// that byte ends the walk. The child at offset 8 is handled by recursion, while the child at
    /// offset 0 is followed in the loop, so the recursion depth grows along only one side. Each
    /// node goes back as a single 32-byte element; no value destructor is called here. Example: a
    /// root with only an offset-0 child. The recursive call on the nil link returns at once, the
    /// root is freed, the child is visited, and its nil link stops the loop.
    /// </summary>
    internal static unsafe void EraseSubtree(std.signal_group_map1* tree, std.signal_group_map1_node* _Rootnode) {
        std.signal_group_map1_node* node = _Rootnode;
        if (*(sbyte*)((nint)_Rootnode + 13) == 0) {
            do {
                EraseSubtree(tree, (std.signal_group_map1_node*)*(int*)((nint)node + 8));
                // The next node is read before the current one is freed, because the link is gone
                // after Deallocate.
                node = (std.signal_group_map1_node*)*(int*)node;
                Deallocate(_Rootnode, 1u, 32u);
                _Rootnode = node;
            } while (*(sbyte*)((nint)node + 13) == 0);
        }
    }
    /// <summary>
    /// Same erase walk as the first map type: recurse through offset 8, loop through offset 0, stop
    /// on byte 13, and free each 32-byte node.
    /// </summary>
    internal static unsafe void EraseSubtree(std.signal_group_map2* tree, std.signal_group_map2_node* _Rootnode) {
        std.signal_group_map2_node* node = _Rootnode;
        if (*(sbyte*)((nint)_Rootnode + 13) == 0) {
            do {
                EraseSubtree(tree, (std.signal_group_map2_node*)*(int*)((nint)node + 8));
                node = (std.signal_group_map2_node*)*(int*)node;
                Deallocate(_Rootnode, 1u, 32u);
                _Rootnode = node;
            } while (*(sbyte*)((nint)node + 13) == 0);
        }
    }
    /// <summary>
    /// Registers EmptyExitHandler with _atexit_m. That handler has no body, so running it at exit
    /// does nothing.
    /// </summary>
    internal static unsafe void RegisterEmptyExitHandler() {
        _atexit_m((delegate*<void>)(&EmptyExitHandler));
    }
    /// <summary>
    /// Appends n key-value pairs in place when they fit, taking the source element from the address
    /// held in the inserter's first word. The vector's end is at offset 4 and its capacity end is
    /// at offset 8.
    /// </summary>
    internal static unsafe void AppendKeyValuePairs(eka.types.vector_key_value_pair* vector, eka.vector_detail.inserter_copy_key_value_pair* inserter, uint n) {
        // 67108863 is the largest n for which n * 64 fits in 32 bits. Larger n, or too little room
        // between the end (offset 4) and the capacity end (offset 8), goes to ReallocAppendKeyValuePair.
        if (n <= 67108863u) {
            uint end = (uint)(*(int*)((nint)vector + 4));
            uint bytes = n * 64u;
            // Example: n = 2 needs 128 bytes. If end is 4096 and capacity end is 4352, the
            // 256-byte gap is enough, the fast path runs, and end becomes 4224.
            if ((uint)(*(int*)((nint)vector + 8) - (int)end) >= bytes) {
                app_core.environment.KeyValuePair* slot = (app_core.environment.KeyValuePair*)end;
                // The null check guards only the construction call. The end pointer still advances
                // by the full byte count.
                if (slot != null) {
                    CopyKeyValuePair(slot, (app_core.environment.KeyValuePair*)*(int*)inserter);
                }
                *(int*)((nint)vector + 4) = *(int*)((nint)vector + 4) + (int)bytes;
                return;
            }
        }
        ReallocAppendKeyValuePair(vector, inserter, n);
    }
    /// <summary>
    /// Config file counterpart of AppendKeyValuePairs, with 36-byte elements, CopyConfigFile and a
    /// ReallocAppendConfigFile fallback. Unlike the key-value version, there is no null check on
    /// the slot.
    /// </summary>
    internal static unsafe void AppendConfigFiles(eka.types.vector_config_file* vector, eka.vector_detail.inserter_copy_config_file* inserter, uint n) {
        // 119304647 is the largest n for which n * 36 fits in 32 bits. Otherwise ReallocAppendConfigFile handles the
        // insert.
        if (n <= 119304647u) {
            uint end = (uint)(*(int*)((nint)vector + 4));
            uint bytes = n * 36u;
            // Example: n = 3 needs 108 bytes of spare room between the end at offset 4 and the
            // capacity end at offset 8.
            if ((uint)(*(int*)((nint)vector + 8) - (int)end) >= bytes) {
                CopyConfigFile((app_core.service_manager.ConfigFile*)end, (app_core.service_manager.ConfigFile*)*(int*)inserter);
                *(int*)((nint)vector + 4) = *(int*)((nint)vector + 4) + (int)bytes;
                return;
            }
        }
        ReallocAppendConfigFile(vector, inserter, n);
    }
    /// <summary>
    /// The discriminator word at offset 0 is read with the variant's backup convention. A negative
    /// value means the content sits in backup storage, and the logical index is -1 - which, so -1
    /// maps to 0 and -3 maps to 2. The stored value begins at offset 4. Both the raw and logical
    /// indexes go to DestroyWeakVariantValue.
    /// </summary>
    internal static unsafe void DestroyWeakVariant(boost.void_weak_ptr_variant* variant, boost.detail.variant.destroyer* visitor) {
        int which = *(int*)variant;
        int logicalWhich;
        if (which < 0) {
            logicalWhich = -1 - which;
        } else {
            logicalWhich = which;
        }
        DestroyWeakVariantValue(which, logicalWhich, visitor, (void*)((nint)variant + 4), default(boost.mpl.false_), default(boost.void_weak_ptr_variant.has_fallback_type_), null, null);
    }
    /// <summary>
    /// Has no body; RegisterEmptyExitHandler passes it to _atexit_m.
    /// </summary>
    internal static void EmptyExitHandler() {
    }
    /// <summary>
    /// The control block pointer sits at offset 4. If it is zero the shared_ptr is empty and
    /// nothing is released. The stored object pointer is not touched.
    /// </summary>
    internal static unsafe void DestroySharedPtr(boost.shared_ptr_connection_body1* pointer) {
        uint counter = (uint)(*(int*)((nint)pointer + 4));
        if (counter != 0u) {
            ReleaseUseReference(counter);
        }
    }
    /// <summary>
    /// Same release rule as the first DestroySharedPtr overload: act only on a non-zero control
    /// block at offset 4.
    /// </summary>
    internal static unsafe void DestroySharedPtr(boost.shared_ptr_connection_body2* pointer) {
        uint counter = (uint)(*(int*)((nint)pointer + 4));
        if (counter != 0u) {
            ReleaseUseReference(counter);
        }
    }
    /// <summary>
    /// Treats the start of the slot as its tracked object vector and destroys only that. No other
    /// field of the slot is touched here.
    /// </summary>
    internal static unsafe void DestroySlotBase(boost.signals2.slot_base* slot) {
        DestroyTrackedObjects((std.tracked_object_vector*)slot);
    }
    internal static unsafe void DestroyFunction(boost.yi* function) {
        DestroyFunction((boost.yl*)function);
    }
    internal static unsafe void DestroyFunction(boost.yj* function) {
        DestroyFunction((boost.ym*)function);
    }
    internal static unsafe void DestroyFunctionBase(boost.yl* function) {
        DestroyFunction(function);
    }
    internal static unsafe void DestroyFunctionBase(boost.ym* function) {
        DestroyFunction(function);
    }
    /// <summary>
    /// Copies the allocator through the shared base type's AssignAllocator and returns self, so
    /// assignments can be chained.
    /// </summary>
    internal static unsafe eka.user_additional_data_allocator* AssignAllocatorHolder(eka.user_additional_data_allocator* self, eka.user_additional_data_allocator* other) {
        AssignAllocator((eka.allocator_holder_base*)self, (eka.allocator_holder_base*)other);
        return self;
    }
    /// <summary>
    /// Same as the other AssignAllocatorHolder overloads: AssignAllocator through the base, then
    /// return self.
    /// </summary>
    internal static unsafe eka.service_route_allocator* AssignAllocatorHolder(eka.service_route_allocator* self, eka.service_route_allocator* other) {
        AssignAllocator((eka.allocator_holder_base*)self, (eka.allocator_holder_base*)other);
        return self;
    }
    /// <summary>
    /// Same as the other AssignAllocatorHolder overloads: AssignAllocator through the base, then
    /// return self.
    /// </summary>
    internal static unsafe eka.crypto_key_info_allocator* AssignAllocatorHolder(eka.crypto_key_info_allocator* self, eka.crypto_key_info_allocator* other) {
        AssignAllocator((eka.allocator_holder_base*)self, (eka.allocator_holder_base*)other);
        return self;
    }
    internal static unsafe void AppendKeyValuePairsFilled(eka.types.vector_key_value_pair* vector, eka.vector_detail.inserter_fill_key_value_pair* inserter, uint n) {
        // Same bound as AppendKeyValuePairs for 64-byte elements. Here FillKeyValuePairs fills the whole range [slot, slot +
        // bytes) before the end advances.
        if (n <= 67108863u) {
            uint end = (uint)(*(int*)((nint)vector + 4));
            uint bytes = n * 64u;
            if ((uint)(*(int*)((nint)vector + 8) - (int)end) >= bytes) {
                app_core.environment.KeyValuePair* slot = (app_core.environment.KeyValuePair*)end;
                // Example: n = 3 gives 192 bytes, so the range [slot, slot + 192) holds three
                // 64-byte elements, each filled from the value whose address is in the inserter's
                // first word.
                FillKeyValuePairs(slot, (app_core.environment.KeyValuePair*)((int)bytes + (nint)slot), *(int*)inserter);
                *(int*)((nint)vector + 4) = *(int*)((nint)vector + 4) + (int)bytes;
                return;
            }
        }
        // Reached when n exceeds the 32-bit bound or when the spare capacity is smaller than n *
        // 64 bytes.
        ReallocFillKeyValuePairs(vector, inserter, n);
    }
    /// <summary>
    /// Passes the string's character pointer (its first word) to DeleteFileW, so the text must be
    /// null-terminated. Returns 0 on success. On failure it returns the last Win32 error converted
    /// by HResultFromWin32.
    /// </summary>
    internal static unsafe int RemoveFile(eka.types.basic_string_wchar* path) {
        int result;
        if (DeleteFileW((char*)*(int*)path) != 0) {
            result = 0;
        } else {
            result = HResultFromWin32(GetLastError());
        }
        return result;
    }
    /// <summary>
    /// Writes the toupper result of each byte in [_First, _Last) to _Dest, going forward, and
    /// returns the position just past the last byte written. An empty range writes nothing and
    /// returns _Dest unchanged. Because each byte is read before it is written, _Dest may equal
    /// _First for in-place conversion.
    /// </summary>
    internal static unsafe sbyte* TransformToUpper(sbyte* _First, sbyte* _Last, sbyte* _Dest, kpm.ad.af.__l5.ToUpperLambda* _Func)
    {
        sbyte* initialFirst = _First;

        while (initialFirst != _Last)
        {
            sbyte c = *initialFirst;
            *_Dest = (sbyte)toupper(c);

            initialFirst++;
            _Dest++;
        }

        return _Dest;
    }
    /// <summary>
    /// Renames with MoveFileW using both strings' character pointers. Returns 0 on success,
    /// otherwise the converted last error.
    /// </summary>
    internal static unsafe int RenameFile(eka.types.basic_string_wchar* from, eka.types.basic_string_wchar* to) {
        char* target = (char*)*(int*)to;
        int result;
        if (MoveFileW((char*)*(int*)from, target) != 0) {
            result = 0;
        } else {
            result = HResultFromWin32(GetLastError());
        }
        return result;
    }
    /// <summary>
    /// The bool becomes 1 or 0 for CopyFileW. With true, an existing destination makes the copy
    /// fail, and that error comes back as an HRESULT. Success returns 0.
    /// </summary>
    internal static unsafe int CopyFileTo(eka.types.basic_string_wchar* source, eka.types.basic_string_wchar* destination, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFailIfExists) {
        char* target = (char*)*(int*)destination;
        int result;
        if (CopyFileW((char*)*(int*)source, target, bFailIfExists ? 1 : 0) != 0) {
            result = 0;
        } else {
            result = HResultFromWin32(GetLastError());
        }
        return result;
    }
    /// <summary>
    /// Uses the same discriminator decoding as DestroyWeakVariant: a negative which maps to -1 -
    /// which, and storage begins at offset 4. The shared_ptr variant is handed to
    /// CopySharedAlternative.
    /// </summary>
    internal static unsafe void CopySharedVariantValue(boost.void_shared_ptr_variant* variant, boost.detail.variant.copy_into* visitor) {
        int which = *(int*)variant;
        int logicalWhich;
        if (which < 0) {
            logicalWhich = -1 - which;
        } else {
            logicalWhich = which;
        }
        CopySharedAlternative(which, logicalWhich, visitor, (void*)((nint)variant + 4), default(boost.mpl.false_), default(boost.void_shared_ptr_variant.has_fallback_type_), null, null);
    }
    /// <summary>
    /// Destroys the elements between the begin pointer at offset 0 and the end pointer at offset 4,
    /// from last to first, in 64-byte steps. A null begin means nothing is destroyed. The memory
    /// itself is not freed. Example: end = begin + 128 destroys begin + 64 first, then begin.
    /// </summary>
    internal static unsafe void DestroyKeyValuePairRange(eka.key_value_pair_range* range) {
        uint first = (uint)(*(int*)range);
        if (first != 0u) {
            app_core.environment.KeyValuePair* begin = (app_core.environment.KeyValuePair*)first;
            app_core.environment.KeyValuePair* current = (app_core.environment.KeyValuePair*)*(int*)((nint)range + 4);
            while (current != begin) {
                current = (app_core.environment.KeyValuePair*)((nint)current - 64);
                DestroyKeyValuePair(current);
            }
        }
    }
    /// <summary>
    /// Same backward destruction as DestroyKeyValuePairRange, with 36-byte steps and
    /// DestroyConfigFile called with 0.
    /// </summary>
    internal static unsafe void DestroyConfigFileRange(eka.config_file_range* range) {
        uint first = (uint)(*(int*)range);
        if (first != 0u) {
            app_core.service_manager.ConfigFile* begin = (app_core.service_manager.ConfigFile*)first;
            app_core.service_manager.ConfigFile* current = (app_core.service_manager.ConfigFile*)*(int*)((nint)range + 4);
            while (current != begin) {
                current = (app_core.service_manager.ConfigFile*)((nint)current - 36);
                DestroyConfigFile(current, 0u);
            }
        }
    }
    /// <summary>
    /// Bit 0 of the word at offset 60 marks a buffer to free. Its end is GetWriteEnd when GetWritePosition is non-null,
    /// otherwise GetReadEnd, and the count is in 2-byte units. The pointers are cleared and the bit
    /// dropped afterwards, so a second call frees nothing.
    /// </summary>
    internal static unsafe void TidyStringBuffer(std.wstringbuf* buffer) {
        if ((*(int*)((nint)buffer + 60) & 1) != 0) {
            char* end;
            if (GetWritePosition((std.wstreambuf*)buffer) != null) {
                end = GetWriteEnd((std.wstreambuf*)buffer);
            } else {
                end = GetReadEnd((std.wstreambuf*)buffer);
            }
            // Example: read start 1000 and end 1040 give 40 bytes, so 20 two-byte characters are
            // freed.
            uint count = (uint)(int)((nint)end - (nint)GetReadStart((std.wstreambuf*)buffer) >> 1);
            Deallocate(GetReadStart((std.wstreambuf*)buffer), count, 2u);
        }
        // The read and write areas are reset even when bit 0 was clear, so the buffer always ends
        // up with empty areas.
        SetReadArea((std.wstreambuf*)buffer, null, null, null);
        SetWriteArea((std.wstreambuf*)buffer, null, null);
        *(int*)((nint)buffer + 56) = 0;
        *(int*)((nint)buffer + 60) = *(int*)((nint)buffer + 60) & -2;
    }
    /// <summary>
    /// Maps open-mode bits to state bits. Bit 1 clear gives 4, bit 2 clear adds 2, bit 8 adds 8,
    /// and bit 4 adds 16. Examples: mode 3 gives 0, mode 1 gives 2, and mode 10 gives 4 | 8 = 12.
    /// </summary>
    internal static unsafe int GetStringBufferState(std.wstringbuf* buffer, int _Mode) {
        int state = 0;
        int readState;
        if ((_Mode & 1) != 0) {
            readState = state;
        } else {
            readState = 4;
        }
        state = readState;
        if ((_Mode & 2) == 0) {
            state = state | 2;
        }
        if ((_Mode & 8) != 0) {
            state = state | 8;
        }
        if ((_Mode & 4) != 0) {
            state = state | 16;
        }
        return state;
    }
    /// <summary>
    /// The GetFileAttributesW result is stored in the type's first word before it is checked. On
    /// failure that result is uint.MaxValue, so the type holds -1 and the method returns the
    /// converted last error. On success it returns 0.
    /// </summary>
    internal static unsafe int QueryFileType(eka.types.basic_string_wchar* path, eka.windows.filesystem.FileType* type) {
        char* pathChars = (char*)*(int*)path;
        int result = 0;
        uint attributes = GetFileAttributesW(pathChars);
        *(int*)type = (int)attributes;
        if (uint.MaxValue == attributes) {
            result = HResultFromWin32(GetLastError());
        }
        return result;
    }
    /// <summary>
    /// Chooses the destructor by logical index: 0 is the trackable weak_ptr, 1 is the void
    /// weak_ptr, and 2 is the foreign weak pointer destroyed with flag 0. Any other index calls
    /// abort. internal_which and the trailing tag arguments are not read.
    /// </summary>
    internal static unsafe void DestroyWeakVariantValue(int internal_which, int logical_which, boost.detail.variant.destroyer* visitor, void* storage, boost.mpl.false_ __unnamed004, boost.void_weak_ptr_variant.has_fallback_type_ no_backup_flag, boost.mpl.first_which* __unnamed006, boost.detail.variant.weak_variant_step* __unnamed007) {
        switch (logical_which) {
            case 0:
                DestroyWeakPtr((boost.weak_ptr_trackable*)storage);
                break;
            case 1:
                DestroyWeakPtr((boost.weak_ptr_void*)storage);
                break;
            case 2:
                DestroyForeignWeakPtr((boost.signals2.detail.foreign_void_weak_ptr*)storage, 0u);
                break;
            default:
                abort();
                break;
        }
    }
    /// <summary>
    /// Character count equals the end pointer at offset 4 minus the begin pointer at offset 0,
    /// shifted right once. Example: 10 bytes give 5.
    /// </summary>
    internal static unsafe uint GetPathLength(eka.types.range_wchar* path) {
        return (uint)(*(int*)((nint)path + 4) - *(int*)path >> 1);
    }
    /// <summary>
    /// The data pointer at offset 0 is freed with the allocator word at offset 12, and only when it
    /// is non-zero. Neither field is cleared afterwards.
    /// </summary>
    internal static unsafe void FreeAalBuffer(eka.types.aal* buffer) {
        uint data = (uint)(*(int*)buffer);
        if (data != 0u) {
            FreeWithAllocator(*(int*)((nint)buffer + 12), data);
        }
    }
    /// <summary>
    /// Each key data element is 20 bytes, with its byte vector at offset 4. Every byte vector is
    /// destroyed, then the end at offset 4 is set back to the begin. The storage is kept, so
    /// capacity is unchanged. On an empty vector the loop is skipped.
    /// </summary>
    internal static unsafe void ClearKeyData(eka.types.vector_key_data* keys) {
        crypto.KeyData* end = (crypto.KeyData*)*(int*)((nint)keys + 4);
        crypto.KeyData* current = (crypto.KeyData*)*(int*)keys;
        while (current != end) {
            DestroyByteVector((eka.types.vector_uint8*)((nint)current + 4));
            current = (crypto.KeyData*)((nint)current + 20);
        }
        *(int*)((nint)keys + 4) = *(int*)keys;
    }
    /// <summary>
    /// Returns the end of a path root. If SkipNetworkRoot finds none, a path of at least two characters whose
    /// second one is ':' yields begin + 2, e.g. "C:foo" points at 'f'. The first character is not
    /// checked.
    /// </summary>
    internal static unsafe char* FindRootNameEnd(char* begin, char* end) {
        char* rootEnd = SkipNetworkRoot(begin, end, default(eka.filesystem.detail.bz.NameSeparatorCompare));
        if (begin != rootEnd) {
            return rootEnd;
        }
        // Masking with -2 rounds the byte span down to whole characters, so this test means fewer
        // than two characters. Example: "C" spans 2 bytes, so begin is returned.
        if (((nint)end - (nint)begin & -2) < 4) {
            return begin;
        }
        char* second = (char*)((nint)begin + 2);
        if (*second == ':') {
            return (char*)((nint)second + 2);
        }
        return begin;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsPathSeparator(char ch) {
        return '\\' == ch || '/' == ch;
    }
    internal static unsafe app_core.environment.KeyValuePair* RelocateKeyValuePairs(app_core.environment.KeyValuePair* begin, app_core.environment.KeyValuePair* end, app_core.environment.KeyValuePair* @out) {
        app_core.environment.KeyValuePair* destination = @out;
        if (begin != end) {
            nint offset = (nint)begin - (nint)@out;
            do {
                // A null destination skips construction, but the loop still steps by 64 bytes, so
                // the count and the source position stay aligned.
                if (destination != null) {
                    CopyKeyValuePair(destination, (app_core.environment.KeyValuePair*)(offset + (nint)destination));
                }
                destination = (app_core.environment.KeyValuePair*)((nint)destination + 64);
            } while (offset + (nint)destination != (nint)end);
        }
        app_core.environment.KeyValuePair* source = begin;
        while (source != end) {
            DestroyKeyValuePair(source);
            source = (app_core.environment.KeyValuePair*)((nint)source + 64);
        }
        return destination;
    }
    /// <summary>
    /// Scans at most 13 characters for a null. Returns that null's address, or path + 26, one past
    /// the thirteenth character, when there is none. Example: "ab" followed by a null returns path
    /// + 4 bytes.
    /// </summary>
    internal static unsafe char* FindLiteralEnd(g.wchar_array_13* path) {
        char* current = (char*)path;
        for (uint remaining = 13u; remaining > 0u; remaining--) {
            if (*current == '\0') {
                return current;
            }
            current = (char*)((nint)current + 2);
        }
        return (char*)((nint)path + 26);
    }
    /// <summary>
    /// memmove allows the ranges to overlap. The result is _Dest plus the same byte count; for
    /// example, 6 bytes (3 characters) return _Dest + 3 characters.
    /// </summary>
    internal static unsafe char* CopyCharRange(char* _First, char* _Last, char* _Dest) {
        uint bytes = (uint)(int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, bytes);
        return (char*)((int)bytes + (nint)_Dest);
    }
    internal static unsafe app_core.service_manager.ConfigFile* CopyConfigFiles(app_core.service_manager.ConfigFile* begin, app_core.service_manager.ConfigFile* end, app_core.service_manager.ConfigFile* @out) {
        app_core.service_manager.ConfigFile* destination = @out;
        app_core.service_manager.ConfigFile* source = begin;
        while (source != end) {
            CopyConfigFile(destination, source);
            source = (app_core.service_manager.ConfigFile*)((nint)source + 36);
            destination = (app_core.service_manager.ConfigFile*)((nint)destination + 36);
        }
        return destination;
    }
    /// <summary>
    /// Returns the address of the terminating null. Example: "ab" gives text + 4 bytes. A null text
    /// counts as length 0, so the result is null.
    /// </summary>
    internal static unsafe char* FindTerminator(char* text) {
        uint length;
        if (text != null) {
            char* cursor = text;
            uint count = 0u;
            if (*text != '\0') {
                do {
                    count = count + 1u;
                    cursor = (char*)((nint)cursor + 2);
                } while (*cursor != '\0');
            }
            length = count;
        } else {
            length = 0u;
        }
        return (char*)((int)(length * 2u) + (nint)text);
    }
    /// <summary>
    /// Same negative-discriminator decoding as DestroyWeakVariant, passed to CopyWeakAlternative
    /// with storage at offset 4.
    /// </summary>
    internal static unsafe void CopyWeakVariantValue(boost.void_weak_ptr_variant* variant, boost.detail.variant.copy_into* visitor) {
        int which = *(int*)variant;
        int logicalWhich;
        if (which < 0) {
            logicalWhich = -1 - which;
        } else {
            logicalWhich = which;
        }
        CopyWeakAlternative(which, logicalWhich, visitor, (void*)((nint)variant + 4), default(boost.mpl.false_), default(boost.void_weak_ptr_variant.has_fallback_type_), null, null);
    }
    /// <summary>
    /// Gives the same result as FindTerminator, but takes the length from the pointer difference.
    /// Empty or null text returns text.
    /// </summary>
    internal static unsafe char* FindTextEnd(char* text) {
        uint length;
        if (text != null) {
            if (*text == '\0') {
                length = 0u;
            } else {
                char* cursor = text;
                do {
                    cursor = (char*)((nint)cursor + 2);
                } while (*cursor != '\0');
                length = (uint)(int)((nint)cursor - (nint)text >> 1);
            }
        } else {
            length = 0u;
        }
        return (char*)((int)(length * 2u) + (nint)text);
    }
    /// <summary>
    /// A capacity at offset 20 of 8 or more means the characters are on the heap, through the
    /// pointer at offset 0. Otherwise they sit inline at the start of the object. The size is at
    /// offset 16. Example: an inline string of size 5 ends at str + 10 bytes.
    /// </summary>
    internal static unsafe std.wstring_const_iterator* WStringEnd(std.wstring* str, std.wstring_const_iterator* result) {
        char* chars;
        if (8u <= (uint)(*(int*)((nint)str + 20))) {
            chars = (char*)*(int*)str;
        } else {
            chars = (char*)str;
        }
        *(int*)result = (int)(*(int*)((nint)str + 16) * 2 + (nint)chars);
        return result;
    }
    /// <summary>
    /// Uses the same heap-or-inline choice as WStringEnd and returns the first character's address.
    /// </summary>
    internal static unsafe std.wstring_const_iterator* WStringBegin(std.wstring* str, std.wstring_const_iterator* result) {
        char* chars;
        if (8u <= (uint)(*(int*)((nint)str + 20))) {
            chars = (char*)*(int*)str;
        } else {
            chars = (char*)str;
        }
        *(int*)result = (int)chars;
        return result;
    }
    /// <summary>
    /// For narrow strings the inline threshold is 16, since each character takes one byte.
    /// </summary>
    internal static unsafe std.narrow_string_iterator* StringBegin(std.narrow_string* str, std.narrow_string_iterator* result) {
        sbyte* chars;
        if (16u <= (uint)(*(int*)((nint)str + 20))) {
            chars = (sbyte*)*(int*)str;
        } else {
            chars = (sbyte*)str;
        }
        *(int*)result = (int)chars;
        return result;
    }
    /// <summary>
    /// Same computation as the const WStringEnd, written to a mutable iterator.
    /// </summary>
    internal static unsafe std.wstring_mutable_iterator* WStringEnd(std.wstring* str, std.wstring_mutable_iterator* result) {
        char* chars;
        if (8u <= (uint)(*(int*)((nint)str + 20))) {
            chars = (char*)*(int*)str;
        } else {
            chars = (char*)str;
        }
        *(int*)result = (int)(*(int*)((nint)str + 16) * 2 + (nint)chars);
        return result;
    }
    /// <summary>
    /// Same rule as FindRootNameEnd, with SkipNetworkRootVariant finding the separator root.
    /// </summary>
    internal static unsafe char* SkipRootName(char* begin, char* end) {
        char* rootEnd = SkipNetworkRootVariant(begin, end, default(eka.filesystem.detail.bz.NameSeparatorCompare));
        if (begin != rootEnd) {
            return rootEnd;
        }
        if (((nint)end - (nint)begin & -2) < 4) {
            return begin;
        }
        char* second = (char*)((nint)begin + 2);
        if (*second == ':') {
            return (char*)((nint)second + 2);
        }
        return begin;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsSlashOrBackslash([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char ch) {
        return '\\' == ch || '/' == ch;
    }
    /// <summary>
    /// Uses the same heap-or-inline choice and returns the first character's address as a mutable
    /// iterator.
    /// </summary>
    internal static unsafe std.wstring_mutable_iterator* WStringBegin(std.wstring* str, std.wstring_mutable_iterator* result) {
        char* chars;
        if (8u <= (uint)(*(int*)((nint)str + 20))) {
            chars = (char*)*(int*)str;
        } else {
            chars = (char*)str;
        }
        *(int*)result = (int)chars;
        return result;
    }
    /// <summary>
    /// Same as CopyCharRange: memmove the bytes and return _Dest plus the byte count.
    /// </summary>
    internal static unsafe char* MoveCharRange(char* _First, char* _Last, char* _Dest) {
        uint bytes = (uint)(int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, bytes);
        return (char*)((int)bytes + (nint)_Dest);
    }
    /// <summary>
    /// Move-assigns a wide string. If the source capacity is below 8, the size + 1 characters,
    /// terminator included, are copied into the target's inline area; size 3 copies 8 bytes.
    /// Otherwise the target takes the heap pointer and the source pointer word is zeroed. The size
    /// and capacity are copied afterwards.
    /// </summary>
    internal static unsafe void AssignRvalueWString(std.wstring* target, std.wstring* _Right) {
        if ((uint)(*(int*)((nint)_Right + 20)) < 8u) {
            uint count = (uint)(*(int*)((nint)_Right + 16) + 1);
            if (count != 0u) {
                memmove(target, _Right, count << 1);
            }
        } else {
            if (target != null) {
                *(int*)target = *(int*)_Right;
            }
            *(int*)_Right = 0;
        }
        *(int*)((nint)target + 16) = *(int*)((nint)_Right + 16);
        *(int*)((nint)target + 20) = *(int*)((nint)_Right + 20);
        // Runs after the pointer word has been zeroed, so the source no longer refers to the
        // buffer the target now holds.
        TidyWString(_Right, false, 0u);
    }
    /// <summary>
    /// Same as AssignRvalueWString for narrow strings. Here the inline limit is 16 bytes.
    /// </summary>
    internal static unsafe void AssignRvalueString(std.narrow_string* target, std.narrow_string* _Right) {
        if ((uint)(*(int*)((nint)_Right + 20)) < 16u) {
            uint count = (uint)(*(int*)((nint)_Right + 16) + 1);
            if (count != 0u) {
                memmove(target, _Right, count);
            }
        } else {
            if (target != null) {
                *(int*)target = *(int*)_Right;
            }
            *(int*)_Right = 0;
        }
        *(int*)((nint)target + 16) = *(int*)((nint)_Right + 16);
        *(int*)((nint)target + 20) = *(int*)((nint)_Right + 20);
        TidyNarrowString(_Right, false, 0u);
    }
    /// <summary>
    /// Counts characters up to the terminator, where a null or empty s counts as 0, then hands
    /// pointer and count to AssignChars.
    /// </summary>
    internal static unsafe eka.types.basic_string_wchar* AssignEkaString(eka.types.basic_string_wchar* target, char* s) {
        char* cursor = s;
        uint length = 0u;
        if (s != null && *s != '\0') {
            do {
                length = length + 1u;
                cursor = (char*)((nint)cursor + 2);
            } while (*cursor != '\0');
        }
        AssignChars(target, s, length);
        return target;
    }
    /// <summary>
    /// Writes decimal digits backwards so they end just before _RNext, and returns the first digit.
    /// Example: 305 stores '5', '0', '3' at _RNext - 1, - 2 and - 3 and returns _RNext - 3. The
    /// do-while makes 0 produce "0". A 32-bit value needs up to 10 bytes of room.
    /// </summary>
    internal static unsafe sbyte* WriteUnsignedDigits(sbyte* _RNext, uint _UVal) {
        uint a = _UVal;
        do
        {
            _RNext--;

            uint uval_over_radix = a / 10;
            *_RNext = (sbyte)(a - uval_over_radix * 10 + '0');
            a = uval_over_radix;
        }

        while (a != 0);
        return _RNext;
    }
    /// <summary>
    /// Returns the number of code units consumed. A high surrogate followed, before e, by a low
    /// surrogate is combined. Example: 55357 and 56832 give 70 * 1024 + 56832 = 128512, and the
    /// result is 2. A lone or unpaired unit is stored as it is, and the result is 1.
    /// </summary>
    internal static unsafe uint DecodeUtf16(char* s, char* e, uint* wc) {
        ushort high = *(ushort*)s;
        if (high >= 55296u && high <= 56319u) {
            char* next = (char*)((nint)s + 2);
            if (next < e) {
                ushort low = *(ushort*)next;
                if (low >= 56320u && low <= 57343u) {
                    *(int*)wc = (high - 55287) * 1024 + low;
                    return 2u;
                }
            }
        }
        *(int*)wc = high;
        return 1u;
    }
    internal static unsafe void DestroyStringBuffer(std.acw._Bxty* buffer) {
    }
    internal static unsafe void DestroyAcu(std.acu* value) {
    }
    internal static unsafe void DestroyCharPointer(std.wchar_allocator* value, char** _Ptr) {
    }
    /// <summary>
    /// Waits with no timeout (uint.MaxValue) and not alertable. A result of 0 returns 0, 128
    /// returns a fixed error code, and any other result returns the converted last error.
    /// </summary>
    internal static unsafe int WaitOnHandle(eka.detail.WaitableHandleHolder* handle) {
        int result;
        uint wait = WaitForSingleObjectEx(*(int*)handle, uint.MaxValue, 0);
        switch (wait) {
            case 0:
                result = 0;
                break;
            case 128:
                result = -2147417850;
                break;
            default:
                result = HResultFromWin32(GetLastError());
                break;
        }
        return result;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AreEkaStringsEqual(eka.types.basic_string_wchar* x, eka.types.basic_string_wchar* y) {
        uint length = (uint)(*(int*)((nint)y + 4));
        if (*(int*)((nint)x + 4) != (int)length) {
            return false;
        }
        char* xChars = (char*)*(int*)x;
        char* yChars = (char*)*(int*)y;
        for (uint index = 0u; index < length; index++) {
            if (xChars[index] != yChars[index]) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Same as the other AssignAllocatorHolder overloads: AssignAllocator through the base, then
    /// return self.
    /// </summary>
    internal static unsafe eka.allocator_holder* AssignAllocatorHolder(eka.allocator_holder* self, eka.allocator_holder* other) {
        AssignAllocator((eka.allocator_holder_base*)self, (eka.allocator_holder_base*)other);
        return self;
    }
    /// <summary>
    /// String layout: character pointer at 0, length at 4, capacity at 8, allocator at 12, inline
    /// buffer at 16. Allocators, capacities and lengths are swapped directly. Heap pointers change
    /// owners, while inline contents are exchanged character by character below.
    /// </summary>
    internal static unsafe void SwapEkaString(eka.types.basic_string_wchar* self, eka.types.basic_string_wchar* other) {
        char* selfChars = (char*)*(int*)self;
        uint selfLength = (uint)(*(int*)((nint)self + 4));
        char* selfBuffer = (char*)((nint)self + 16);
        char* otherChars = (char*)*(int*)other;
        uint otherLength = (uint)(*(int*)((nint)other + 4));
        char* otherBuffer = (char*)((nint)other + 16);
        SwapAllocator((eka.allocator_holder*)((nint)self + 12), (eka.allocator_holder*)((nint)other + 12));
        int capacity = *(int*)((nint)self + 8);
        *(int*)((nint)self + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)other + 8) = capacity;
        int length = *(int*)((nint)self + 4);
        *(int*)((nint)self + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)other + 4) = length;
        // If self was inline, other now points at its own inline buffer to receive self's
        // characters. If self was on the heap, other takes the heap pointer and self copies
        // nothing inline.
        if (selfChars == selfBuffer) {
            *(int*)other = (int)otherBuffer;
        } else {
            *(int*)other = (int)selfChars;
            selfChars = selfBuffer;
            selfLength = 0u;
        }
        if (otherChars == otherBuffer) {
            *(int*)self = (int)selfBuffer;
        } else {
            *(int*)self = (int)otherChars;
            otherChars = otherBuffer;
            otherLength = 0u;
        }
        // Swaps the common prefix of the two inline texts.
        while (selfLength > 0u && otherLength > 0u) {
            char swapped = *selfChars;
            *selfChars = *otherChars;
            *otherChars = swapped;
            selfChars++;
            otherChars++;
            selfLength--;
            otherLength--;
        }
        // Copies the longer inline remainder across and terminates both buffers. Example: self
        // inline "ab", other on the heap. Self takes the heap pointer, and "ab" is copied into
        // other's inline buffer and null-terminated.
        if (selfLength > 0u) {
            *otherChars = *selfChars;
            otherChars++;
            *selfChars = '\0';
            selfChars++;
            selfLength--;
            while (selfLength > 0u) {
                *otherChars = *selfChars;
                selfChars++;
                otherChars++;
                selfLength--;
            }
            *otherChars = '\0';
        } else if (otherLength > 0u) {
            *selfChars = *otherChars;
            selfChars++;
            *otherChars = '\0';
            otherChars++;
            otherLength--;
            while (otherLength > 0u) {
                *selfChars = *otherChars;
                selfChars++;
                otherChars++;
                otherLength--;
            }
            *selfChars = '\0';
        } else {
            *selfChars = '\0';
            *otherChars = '\0';
        }
    }
    /// <summary>
    /// Closes the handle only if it is non-zero. A close failure is converted to an HRESULT, but
    /// the method returns nothing, so the caller does not see it.
    /// </summary>
    internal static unsafe void CloseHeldHandle(eka.detail.WaitableHandleHolder* handle) {
        uint value = (uint)(*(int*)handle);
        if (value != 0u && CloseHandle(value) == 0) {
            HResultFromWin32(GetLastError());
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsCustomConfigIncomplete(kpm.CustomConfig* config) {
        return *(int*)((nint)config + 108) == 0 || *(int*)((nint)config + 140) == 0;
    }
    /// <summary>
    /// ReleaseJsonNodeData runs only when the node's first word is non-zero.
    /// </summary>
    internal static unsafe void DestroyJsonNode(JSONNode* node) {
        if (*(int*)node != 0) {
            ReleaseJsonNodeData(node);
        }
    }
    /// <summary>
    /// Passes the holder itself, reinterpreted, to ReleaseHeldObject.
    /// </summary>
    internal static unsafe void DestroyObjectHolder(eka.aem* holder) {
        ReleaseHeldObject((eka.detail.aex*)holder);
    }
    /// <summary>
    /// Returns the pointer stored in the holder's first word. This method does not change any
    /// reference count.
    /// </summary>
    internal static unsafe kpm.ui.proxy.IProxySettingController* GetProxySettingController(eka.proxy_setting_controller_ptr* holder) {
        return (kpm.ui.proxy.IProxySettingController*)*(int*)holder;
    }
}
