using System.Threading;

internal partial class Module1
{
    // boost.signals2, its variants and the library containers under them. A shared_ptr or weak_ptr
    // is +0 the object and +4 its count block (+4 use count, +8 weak count), the block ReleaseUseReference releases.
    // The records whose members show in no file (foreign_void_shared_ptr, foreign_void_weak_ptr, the
    // function objects yl and ym, the signal impls signal_impl_uv and signal_impl_uw, their invocation
    // states, the grouped lists grouped_list_vl and grouped_list_vr, escaped_list_separator_wchar, bjs,
    // bkj, string_hash_value, the exceptions) are plain bytes: a copy moves the bytes its callers step
    // by, a destroy has nothing to free.

    /// <summary>
    /// shared_ptr's copy: one more use of the count block, if there is one.
    /// </summary>
    internal static unsafe void AddUseReference(int counter)
    {
        if (counter != 0)
        {
            Interlocked.Increment(ref *(int*)((nint)counter + 4));
        }
    }

    internal static unsafe void AddWeakReference(int counter)
    {
        if (counter != 0)
        {
            Interlocked.Increment(ref *(int*)((nint)counter + 8));
        }
    }

    /// <summary>
    /// weak_ptr's destructor: the block is freed with its last weak reference, as ReleaseUseReference frees it.
    /// </summary>
    internal static unsafe void ReleaseWeakReference(int counter)
    {
        if (counter != 0 && Interlocked.Decrement(ref *(int*)((nint)counter + 8)) == 0)
        {
            free(counter);
        }
    }

    /// <summary>
    /// The variant's copy constructor: the copy_into visitor (+0 the new storage) copies x's value
    /// into where_ + 4, and where_ takes x's logical index.
    /// </summary>
    internal static unsafe void CopySharedVariant(boost.void_shared_ptr_variant* where_, boost.void_shared_ptr_variant* x)
    {
        void* storage = (void*)((nint)where_ + 4);
        CopySharedVariantValue(x, (boost.detail.variant.copy_into*)&storage);
        int which = *(int*)x;
        *(int*)where_ = which < 0 ? -1 - which : which;
    }

    /// <summary>
    /// copy_into on variant&lt;shared_ptr&lt;void&gt;, foreign_void_shared_ptr&gt;: 8 bytes of storage.
    /// </summary>
    internal static unsafe void CopySharedAlternative(int internal_which, int logical_which, boost.detail.variant.copy_into* visitor, void* storage, boost.mpl.false_ tag, boost.void_shared_ptr_variant.has_fallback_type_ no_backup_flag, boost.mpl.first_which* first, boost.detail.variant.shared_variant_step* last)
    {
        void* target = *(void**)visitor;
        switch (logical_which)
        {
            case 0:
                *(long*)target = *(long*)storage;
                AddUseReference(*(int*)((nint)storage + 4));
                break;
            case 1:
                *(long*)target = *(long*)storage;
                break;
            // Only two alternatives exist.
            default:
                abort();
                break;
        }
    }

    /// <summary>
    /// copy_into on variant&lt;weak_ptr, weak_ptr, foreign_void_weak_ptr&gt;: 8 bytes of storage.
    /// </summary>
    internal static unsafe void CopyWeakAlternative(int internal_which, int logical_which, boost.detail.variant.copy_into* visitor, void* storage, boost.mpl.false_ tag, boost.void_weak_ptr_variant.has_fallback_type_ no_backup_flag, boost.mpl.first_which* first, boost.detail.variant.weak_variant_step* last)
    {
        void* target = *(void**)visitor;
        switch (logical_which)
        {
            case 0:
            case 1:
                *(long*)target = *(long*)storage;
                AddWeakReference(*(int*)((nint)storage + 4));
                break;
            case 2:
                *(long*)target = *(long*)storage;
                break;
            default:
                abort();
                break;
        }
    }

    /// <summary>
    /// The expired visitor: a weak_ptr has expired once its count block holds no use. Nothing
    /// shows a foreign weak pointer expired.
    /// </summary>
    internal static unsafe bool IsWeakAlternativeExpired(int internal_which, int logical_which, boost.detail.variant.invoke_expired_visitor* visitor, void* storage, boost.mpl.false_ tag, boost.void_weak_ptr_variant.has_fallback_type_ no_backup_flag, boost.mpl.first_which* first, boost.detail.variant.weak_variant_step* last)
    {
        switch (logical_which)
        {
            case 0:
            case 1:
                {
                    int counter = *(int*)((nint)storage + 4);
                    return counter == 0 || *(int*)((nint)counter + 4) == 0;
                }
            case 2:
                return false;
            default:
                abort();
                return false;
        }
    }

    internal static unsafe void DestroyWeakPtr(boost.weak_ptr_trackable* pointer)
    {
        ReleaseWeakReference(*(int*)((nint)pointer + 4));
    }

    internal static unsafe void DestroyWeakPtr(boost.weak_ptr_void* pointer)
    {
        ReleaseWeakReference(*(int*)((nint)pointer + 4));
    }

    /// <summary>
    /// Bit 0 of flags also frees the object: the 8 bytes of variant storage it fills.
    /// </summary>
    internal static unsafe void DestroyForeignWeakPtr(boost.signals2.detail.foreign_void_weak_ptr* pointer, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            delete(pointer, 8u);
        }
    }

    internal static unsafe void DestroyForeignSharedPtr(boost.signals2.detail.foreign_void_shared_ptr* pointer, int flags)
    {
        if ((flags & 1) != 0)
        {
            delete(pointer, 8u);
        }
    }

    internal static unsafe void DestroyFunction(boost.yl* function)
    {
    }

    internal static unsafe void DestroyFunction(boost.ym* function)
    {
    }

    /// <summary>
    /// The slot's vector of tracked objects: only its storage (+0 first, +8 end of storage) is freed.
    /// </summary>
    internal static unsafe void DestroyTrackedObjects(std.tracked_object_vector* vector)
    {
        int first = *(int*)vector;
        if (first != 0)
        {
            Deallocate(first, (uint)(*(int*)((nint)vector + 8) - first), 1u);
        }
    }

    internal static unsafe void DestroyInvocationState(boost.signals2.detail.signal_impl_uv.invocation_state* state)
    {
    }

    internal static unsafe void DestroyInvocationState(boost.signals2.detail.signal_impl_uw.invocation_state* state)
    {
    }

    internal static unsafe void DestroySignalImpl(boost.signals2.detail.signal_impl_uw* impl)
    {
    }

    internal static unsafe void DestroySignalImpl(boost.signals2.detail.signal_impl_uv* impl)
    {
    }

    internal static unsafe void DestroyConnectionList(boost.signals2.detail.grouped_list_vl* comparer)
    {
    }

    internal static unsafe void DestroyConnectionList(boost.signals2.detail.grouped_list_vr* comparer)
    {
    }

    /// <summary>
    /// auto_buffer's reserve for 12-byte variants (+120 capacity, +124 storage, +128 size): four
    /// times the capacity, or n when that is more. The elements are copied to the new heap storage
    /// before DestroyVariantBuffer destroys them and frees the old.
    /// </summary>
    internal static unsafe void ReserveAutoBuffer(boost.signals2.detail.auto_buffer_shared_variant* buffer, uint n)
    {
        uint capacity = *(uint*)((nint)buffer + 120);
        if (n <= capacity)
        {
            return;
        }
        uint grown = capacity * 4u < n ? n : capacity * 4u;
        nint storage = (nint)Allocate(grown, 12u, true);
        nint first = *(int*)((nint)buffer + 124);
        uint size = *(uint*)((nint)buffer + 128);
        for (uint index = 0u; index < size; index++)
        {
            CopySharedVariant((boost.void_shared_ptr_variant*)(storage + (nint)(index * 12u)), (boost.void_shared_ptr_variant*)(first + (nint)(index * 12u)));
        }
        DestroyVariantBuffer(buffer, null);
        *(int*)((nint)buffer + 124) = (int)storage;
        *(uint*)((nint)buffer + 120) = grown;
    }

    /// <summary>
    /// The same reserve for 8-byte shared_ptrs (+80 capacity, +84 storage, +88 size) through CopyToNewStorage
    /// and DestroyAutoBuffer.
    /// </summary>
    internal static unsafe void ReserveAutoBuffer(boost.signals2.detail.auto_buffer_shared_ptr* buffer, uint n)
    {
        uint capacity = *(uint*)((nint)buffer + 80);
        if (n <= capacity)
        {
            return;
        }
        uint grown = capacity * 4u < n ? n : capacity * 4u;
        boost.shared_ptr_void* storage = CopyToNewStorage(buffer, grown, null);
        DestroyAutoBuffer(buffer, null);
        *(int*)((nint)buffer + 84) = (int)storage;
        *(uint*)((nint)buffer + 80) = grown;
    }

    /// <summary>
    /// Copies x into the slot at index size, which the caller has made room for.
    /// </summary>
    internal static unsafe void UncheckedPushBack(boost.signals2.detail.auto_buffer_shared_ptr* buffer, boost.shared_ptr_void* x)
    {
        uint* size = (uint*)((nint)buffer + 88);
        nint where_ = *(int*)((nint)buffer + 84) + (nint)(*size * 8u);
        *(long*)where_ = *(long*)x;
        AddUseReference(*(int*)((nint)x + 4));
        *size = *size + 1u;
    }

    /// <summary>
    /// Copies the shared_ptrs of [first, last) into raw slots from dest on.
    /// </summary>
    internal static unsafe boost.shared_ptr_void* UninitializedCopySharedPtrs(byte* first, byte* last, boost.shared_ptr_void* dest)
    {
        for (byte* source = first; source != last; source += 8)
        {
            *(long*)dest = *(long*)source;
            AddUseReference(*(int*)(source + 4));
            dest = (boost.shared_ptr_void*)((nint)dest + 8);
        }
        return dest;
    }

    /// <summary>
    /// Destroys the last n of the size variants, from the back, as DestroyLastSharedPointers does for shared_ptrs.
    /// </summary>
    internal static unsafe void DestroyBackVariants(boost.signals2.detail.auto_buffer_shared_variant* buffer, uint n, boost.false_type* tag)
    {
        nint p = *(int*)((nint)buffer + 124) + (nint)(*(uint*)((nint)buffer + 128) * 12u) - 12;
        nint limit = p - (nint)(n * 12u);
        boost.detail.variant.destroyer visitor = default;
        while (p > limit)
        {
            DestroySharedVariant((boost.void_shared_ptr_variant*)p, &visitor);
            p -= 12;
        }
    }

    internal static unsafe void DestroyEscapedListSeparator(boost.escaped_list_separator_wchar* finder)
    {
    }

    /// <summary>
    /// Destroys a vector of 24-byte std wide strings and frees its storage.
    /// </summary>
    internal static unsafe void Tidy(std.wstring_vector* vector)
    {
        int first = *(int*)vector;
        if (first != 0)
        {
            DestroyWStringRange((std.wstring*)first, *(std.wstring**)((nint)vector + 4));
            Deallocate(first, (uint)((*(int*)((nint)vector + 8) - first) / 24), 24u);
            *(int*)vector = 0;
            *(int*)((nint)vector + 4) = 0;
            *(int*)((nint)vector + 8) = 0;
        }
    }

    /// <summary>
    /// A tree's head node: +0 left, +4 parent and +8 right point at itself, +12 colour black (1),
    /// +13 is-nil set. Nodes are 64 bytes here (FreeSentinel frees the head), 48 in BuyHeadNode (FreeSentinel).
    /// </summary>
    internal static unsafe int BuyHeadNode(std.blb* tree)
    {
        return BuyTreeHead(64u);
    }

    internal static unsafe int BuyHeadNode(std.tree_base_basic_string_char* tree)
    {
        return BuyTreeHead(48u);
    }

    internal static unsafe int BuyTreeHead(uint nodeSize)
    {
        nint head = (nint)Allocate(1u, nodeSize, false);
        *(int*)head = (int)head;
        *(int*)(head + 4) = (int)head;
        *(int*)(head + 8) = (int)head;
        *(byte*)(head + 12) = 1;
        *(byte*)(head + 13) = 1;
        return (int)head;
    }

    internal static unsafe void DestroyAtlBase(ATL.bjs* self)
    {
    }

    /// <summary>
    /// Bit 0 of flags also frees the 48-byte value (a 64-byte node from +16).
    /// </summary>
    internal static unsafe void DestroyTreeValue(std.bkj* value, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            delete(value, 48u);
        }
    }

    internal static unsafe void DestroyContractViolationException(code_contracts.ContractViolationException* exception)
    {
    }

    /// <summary>
    /// Inserts a copy of _Val into the set of narrow eka strings unless an equal one is there;
    /// result gets the node (+0) and whether it is new (+4). The set: +0 its head, whose parent
    /// (+4) is the root, left (+0) the leftmost and right (+8) the rightmost node, and which is
    /// every leaf; +4 the size. Nodes are 48 bytes, the string at +16; CompareNarrow orders them. _Leftish
    /// puts an equal key's search to the left. The new red node is balanced as a red-black tree.
    /// </summary>
    internal static unsafe std.insert_result_basic_string_char* InsertIntoStringSet(std.set_basic_string_char* tree, std.insert_result_basic_string_char* result, bool _Leftish, eka.types.basic_string_char* _Val, std._Nil nil)
    {
        nint head = *(int*)tree;
        nint where_ = head;
        nint node = *(int*)(head + 4);
        bool addLeft = true;
        while (*(byte*)(node + 13) == 0)
        {
            where_ = node;
            addLeft = _Leftish ? CompareNarrow((eka.types.basic_string_char*)(node + 16), _Val) >= 0 : CompareNarrow(_Val, (eka.types.basic_string_char*)(node + 16)) < 0;
            node = *(int*)(node + (addLeft ? 0 : 8));
        }
        nint before = where_;
        if (addLeft)
        {
            before = where_ == *(int*)head ? 0 : Predecessor(where_);
        }
        if (before != 0 && CompareNarrow((eka.types.basic_string_char*)(before + 16), _Val) >= 0)
        {
            *(int*)result = (int)before;
            *(byte*)((nint)result + 4) = 0;
            return result;
        }

        nint added = (nint)Allocate(1u, 48u, false);
        *(int*)added = (int)head;
        *(int*)(added + 4) = (int)where_;
        *(int*)(added + 8) = (int)head;
        *(byte*)(added + 12) = 0;
        *(byte*)(added + 13) = 0;
        // A fresh string on _Val's allocator takes its text.
        *(int*)(added + 16) = (int)(added + 32);
        *(int*)(added + 20) = 0;
        *(int*)(added + 24) = 15;
        *(int*)(added + 28) = *(int*)((nint)_Val + 12);
        *(byte*)(added + 32) = 0;
        AssignNarrowString((eka.types.basic_string_char*)(added + 16), _Val);
        *(int*)((nint)tree + 4) += 1;
        if (where_ == head)
        {
            *(int*)head = (int)added;
            *(int*)(head + 4) = (int)added;
            *(int*)(head + 8) = (int)added;
        }
        else if (addLeft)
        {
            *(int*)where_ = (int)added;
            if (where_ == *(int*)head)
            {
                *(int*)head = (int)added;
            }
        }
        else
        {
            *(int*)(where_ + 8) = (int)added;
            if (where_ == *(int*)(head + 8))
            {
                *(int*)(head + 8) = (int)added;
            }
        }

        // side is the child offset (0 left, 8 right) that goes up; other the one that comes down.
        void Rotate(nint pivot, int side, int other)
        {
            nint child = *(int*)(pivot + side);
            nint inner = *(int*)(child + other);
            *(int*)(pivot + side) = (int)inner;
            if (*(byte*)(inner + 13) == 0)
            {
                *(int*)(inner + 4) = (int)pivot;
            }
            nint parent = *(int*)(pivot + 4);
            *(int*)(child + 4) = (int)parent;
            if (pivot == *(int*)(head + 4))
            {
                *(int*)(head + 4) = (int)child;
            }
            else if (pivot == *(int*)(parent + other))
            {
                *(int*)(parent + other) = (int)child;
            }
            else
            {
                *(int*)(parent + side) = (int)child;
            }
            *(int*)(child + other) = (int)pivot;
            *(int*)(pivot + 4) = (int)child;
        }

        nint current = added;
        while (*(byte*)(*(int*)(current + 4) + 12) == 0)
        {
            nint parent = *(int*)(current + 4);
            nint grand = *(int*)(parent + 4);
            int near = parent == *(int*)grand ? 0 : 8;
            int far = 8 - near;
            nint uncle = *(int*)(grand + far);
            if (*(byte*)(uncle + 12) == 0)
            {
                *(byte*)(parent + 12) = 1;
                *(byte*)(uncle + 12) = 1;
                *(byte*)(grand + 12) = 0;
                current = grand;
            }
            else
            {
                if (current == *(int*)(parent + far))
                {
                    current = parent;
                    Rotate(current, far, near);
                }
                parent = *(int*)(current + 4);
                grand = *(int*)(parent + 4);
                *(byte*)(parent + 12) = 1;
                *(byte*)(grand + 12) = 0;
                Rotate(grand, near, far);
            }
        }
        *(byte*)(*(int*)(head + 4) + 12) = 1;
        *(int*)result = (int)added;
        *(byte*)((nint)result + 4) = 1;
        return result;
    }

    /// <summary>
    /// The node before a node that is not the first: the rightmost of its left subtree, or the
    /// nearest ancestor it lies to the right of.
    /// </summary>
    internal static unsafe nint Predecessor(nint node)
    {
        nint left = *(int*)node;
        if (*(byte*)(left + 13) == 0)
        {
            node = left;
            while (*(byte*)(*(int*)(node + 8) + 13) == 0)
            {
                node = *(int*)(node + 8);
            }
            return node;
        }
        nint parent = *(int*)(node + 4);
        while (*(byte*)(parent + 13) == 0 && node == *(int*)parent)
        {
            node = parent;
            parent = *(int*)(node + 4);
        }
        return parent;
    }

    /// <summary>
    /// A list's head node, 32 bytes as FreeSentinel frees it: +0 next and +4 prev point at itself.
    /// </summary>
    internal static unsafe void* BuyListHead(std.list_32byte_nodes_base* list)
    {
        return BuyListNode(32u, 0, 0);
    }

    /// <summary>
    /// A node of the hash map's list (72 bytes, as FreeSentinel frees its head) with the given
    /// links; 0 links it to itself, which makes the head.
    /// </summary>
    internal static unsafe void* BuyHashListNode(std.string_hash_list_base* list, int next, int prev)
    {
        return BuyListNode(72u, next, prev);
    }

    internal static unsafe void* BuyListNode(uint nodeSize, int next, int prev)
    {
        nint node = (nint)Allocate(1u, nodeSize, false);
        if (next == 0)
        {
            next = (int)node;
            prev = (int)node;
        }
        *(int*)node = next;
        *(int*)(node + 4) = prev;
        return (void*)node;
    }

    // The hash set: +0 the maximum load factor (float), +4 the list's head, +8 its size, +12 the
    // bucket vector (+12 first, +16 last, +20 end of storage), +24 the mask, +28 the bucket count.
    // List nodes are 72 bytes: +0 next, +4 prev, +8 the value, whose key is the eka string that
    // HashString hashes. Each bucket holds two list positions, its first and last node; an empty
    // bucket holds the head in both.

    /// <summary>
    /// Sets up buckets empty buckets; the list is left as it is.
    /// </summary>
    internal static unsafe void InitBuckets(std.string_hash_table* hashSet, uint buckets)
    {
        uint count = buckets * 2u;
        int* first = *(int**)((nint)hashSet + 12);
        if ((uint)(*(int*)((nint)hashSet + 20) - (int)first) >> 2 < count)
        {
            Tidy((std.string_hash_buckets*)((nint)hashSet + 12));
            first = (int*)Allocate(count, 4u, false);
            *(int*)((nint)hashSet + 12) = (int)first;
            *(int*)((nint)hashSet + 20) = (int)(first + count);
        }
        int head = *(int*)((nint)hashSet + 4);
        for (uint index = 0u; index < count; index++)
        {
            first[index] = head;
        }
        *(int*)((nint)hashSet + 16) = (int)(first + count);
        *(int*)((nint)hashSet + 24) = (int)(buckets - 1u);
        *(int*)((nint)hashSet + 28) = (int)buckets;
    }

    /// <summary>
    /// Refills the buckets: each node, from the list's front up to the one that was last, moves in
    /// front of its bucket's first node, or to the list's end when the bucket is empty. The keys
    /// are already unique, so none is compared.
    /// </summary>
    internal static unsafe void ReinsertNodes(std.string_hash_table* hashSet)
    {
        nint head = *(int*)((nint)hashSet + 4);
        if (*(int*)head == head)
        {
            return;
        }
        nint last = *(int*)(head + 4);
        bool done;
        do
        {
            nint node = *(int*)head;
            done = node == last;
            uint bucket = HashString((eka.types.basic_string_wchar*)(node + 8)) & *(uint*)((nint)hashSet + 24);
            int* low = (int*)(*(int*)((nint)hashSet + 12) + (nint)(bucket * 8u));
            nint where_ = *low;
            if (where_ != *(int*)node)
            {
                nint next = *(int*)node;
                nint prev = *(int*)(node + 4);
                *(int*)prev = (int)next;
                *(int*)(next + 4) = (int)prev;
                prev = *(int*)(where_ + 4);
                *(int*)node = (int)where_;
                *(int*)(node + 4) = (int)prev;
                *(int*)prev = (int)node;
                *(int*)(where_ + 4) = (int)node;
            }
            if (where_ == head)
            {
                low[1] = (int)node;
            }
            *low = (int)node;
        }
        while (!done);
    }

    /// <summary>
    /// Destroys the hash set: its bucket vector, every node of its list, then the list's head.
    /// </summary>
    internal static unsafe void DestroyHashSet(std.string_hash_table* hashSet)
    {
        Tidy((std.string_hash_buckets*)((nint)hashSet + 12));
        std.string_hash_list* list = (std.string_hash_list*)((nint)hashSet + 4);
        nint head = *(int*)list;
        nint node = *(int*)head;
        while (node != head)
        {
            nint next = *(int*)node;
            FreeNode(list, (std.string_hash_node*)node);
            node = next;
        }
        FreeSentinel(list);
    }

    /// <summary>
    /// The hash node's value starts with its eka string key.
    /// </summary>
    internal static unsafe void DestroyHashValue(std.string_hash_value* value)
    {
        DestroyEkaString((eka.types.basic_string_wchar*)value, 0u);
    }

    internal static unsafe std.bxu* UninitializedCopyTrivial(std.bxu* _First, std.bxu* _Last, std.bxu* _Dest, std.byo* _Al, std._General_ptr_iterator_tag tag, std._Any_tag any)
    {
        uint bytes = (uint)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, bytes);
        return (std.bxu*)((nint)_Dest + (nint)bytes);
    }
}
