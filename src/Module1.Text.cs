using System;

internal partial class Module1
{
    /// <summary>
    /// Assigns length chars to an eka wide string (+0 data, +4 length, +8 capacity, +12 allocator,
    /// +16 inline buffer of 7 chars and the terminator). Past the capacity the text moves to a new
    /// heap block, filled before the old block is freed because s may point into it.
    /// </summary>
    internal static unsafe void AssignChars(eka.types.basic_string_wchar* target, char* s, uint length)
    {
        char* data = *(char**)target;
        if (*(uint*)((nint)target + 8) < length)
        {
            char* grown = (char*)malloc((length + 1u) * 2u);
            MoveChars(grown, s, length);
            if (data != (char*)((nint)target + 16))
            {
                FreeWithAllocator(*(void**)((nint)target + 12), data);
            }
            *(char**)target = data = grown;
            *(uint*)((nint)target + 8) = length;
        }
        else
        {
            MoveChars(data, s, length);
        }
        data[length] = '\0';
        *(uint*)((nint)target + 4) = length;
    }

    /// <summary>
    /// Assigns another eka string's text by its stored length, so embedded '\0' chars come along.
    /// </summary>
    internal static unsafe eka.types.basic_string_wchar* AssignEkaString(eka.types.basic_string_wchar* target, eka.types.basic_string_wchar* source)
    {
        // The length's top bit is reserved (RemoveTrailingSeparator).
        AssignChars(target, *(char**)source, *(uint*)((nint)source + 4) & int.MaxValue);
        return target;
    }

    /// <summary>
    /// Makes room for count more chars, keeping the text and its terminator. The capacity grows by
    /// half, or to exactly what is needed when that is more. The only caller passes 0 in the middle.
    /// </summary>
    internal static unsafe void ReserveExtraChars(eka.types.basic_string_wchar* text, int unused, uint count)
    {
        uint length = *(uint*)((nint)text + 4);
        uint capacity = *(uint*)((nint)text + 8);
        if (capacity - length < count)
        {
            uint grown = capacity + capacity / 2u;
            if (grown < length + count)
            {
                grown = length + count;
            }
            char* data = *(char**)text;
            char* block = (char*)malloc((grown + 1u) * 2u);
            MoveChars(block, data, length + 1u);
            if (data != (char*)((nint)text + 16))
            {
                FreeWithAllocator(*(void**)((nint)text + 12), data);
            }
            *(char**)text = block;
            *(uint*)((nint)text + 8) = grown;
        }
    }

    /// <summary>
    /// Copy-constructs an eka wide string in a raw slot: a fresh string on the source's allocator,
    /// then the source's text.
    /// </summary>
    internal static unsafe eka.types.basic_string_wchar* CopyConstructEkaString(eka.types.basic_string_wchar* slot, eka.types.basic_string_wchar* source)
    {
        *(char**)slot = (char*)((nint)slot + 16);
        *(uint*)((nint)slot + 4) = 0u;
        *(uint*)((nint)slot + 8) = 7u;
        *(int*)((nint)slot + 12) = *(int*)((nint)source + 12);
        *(char*)((nint)slot + 16) = '\0';
        return AssignEkaString(slot, source);
    }

    internal static unsafe eka.types.basic_string_wchar* AllocatorConstructEkaString(eka.types.basic_string_wchar* slot, eka.types.basic_string_wchar* source)
    {
        return CopyConstructEkaString(slot, source);
    }

    /// <summary>
    /// Destroys an eka wide string: a heap block goes back through its allocator. Bit 0 of flags
    /// also frees the 32-byte object.
    /// </summary>
    internal static unsafe void DestroyEkaString(eka.types.basic_string_wchar* text, uint flags)
    {
        void* data = *(void**)text;
        if (data != (void*)((nint)text + 16))
        {
            FreeWithAllocator(*(void**)((nint)text + 12), data);
        }
        if ((flags & 1u) != 0u)
        {
            delete(text, 32u);
        }
    }

    /// <summary>
    /// The narrow twin of DestroyEkaString: the same 32-byte layout, so the same destroy.
    /// </summary>
    internal static unsafe void DestroyEkaString(eka.types.basic_string_char* text, uint flags)
    {
        DestroyEkaString((eka.types.basic_string_wchar*)text, flags);
    }

    /// <summary>
    /// Assigns one narrow eka string to another, as AssignChars does for wide ones.
    /// </summary>
    internal static unsafe void AssignNarrowString(eka.types.basic_string_char* target, eka.types.basic_string_char* source)
    {
        uint length = *(uint*)((nint)source + 4);
        byte* from = *(byte**)source;
        byte* data = *(byte**)target;
        if (*(uint*)((nint)target + 8) < length)
        {
            byte* grown = (byte*)malloc(length + 1u);
            memmove(grown, from, length);
            if (data != (byte*)((nint)target + 16))
            {
                FreeWithAllocator(*(void**)((nint)target + 12), data);
            }
            *(byte**)target = data = grown;
            *(uint*)((nint)target + 8) = length;
        }
        else
        {
            memmove(data, from, length);
        }
        data[length] = 0;
        *(uint*)((nint)target + 4) = length;
    }

    internal static unsafe void TidyWString(std.wstring* text, bool _Built, uint _Newsize)
    {
        TidyWString((std.basic_wstring*)text, _Built, _Newsize);
    }

    /// <summary>
    /// TidyWString for the narrow std string: heap from capacity 16, 15 bytes inline plus the
    /// terminator, the block freed with capacity + 1 bytes.
    /// </summary>
    internal static unsafe void TidyNarrowString(std.narrow_string* text, bool _Built, uint _Newsize)
    {
        if (_Built && 16u <= *(uint*)((nint)text + 20))
        {
            byte* heap = *(byte**)text;
            for (uint index = 0u; index < _Newsize; index++)
            {
                ((byte*)text)[index] = heap[index];
            }
            Deallocate(heap, *(uint*)((nint)text + 20) + 1u, 1u);
        }
        *(int*)((nint)text + 20) = 15;
        *(int*)((nint)text + 16) = (int)_Newsize;
        ((byte*)text)[_Newsize] = 0;
    }

    /// <summary>
    /// Makes a std wide string hold _Newsize chars. Growing allocates _Newsize rounded up to 8k - 1,
    /// or half as much again as the capacity when that is more, and keeps the text; with _Trim a
    /// size under 8 goes back inline. Returns whether _Newsize is above 0.
    /// </summary>
    internal static unsafe bool GrowWString(std.wstring* self, uint _Newsize, bool _Trim)
    {
        uint capacity = *(uint*)((nint)self + 20);
        uint size = *(uint*)((nint)self + 16);
        char* data = 8u <= capacity ? *(char**)self : (char*)self;
        if (capacity < _Newsize)
        {
            uint newCapacity = _Newsize | 7u;
            if (newCapacity / 3u < capacity / 2u)
            {
                newCapacity = capacity + capacity / 2u;
            }
            char* grown = (char*)Allocate(newCapacity + 1u, 2u, false);
            memmove(grown, data, size * 2u);
            if (8u <= capacity)
            {
                Deallocate(data, capacity + 1u, 2u);
            }
            *(char**)self = grown;
            *(uint*)((nint)self + 20) = newCapacity;
            grown[size] = '\0';
        }
        else if (_Trim && _Newsize < 8u)
        {
            TidyWString((std.basic_wstring*)self, true, _Newsize < size ? _Newsize : size);
        }
        else if (_Newsize == 0u)
        {
            *(uint*)((nint)self + 16) = 0u;
            *data = '\0';
        }
        return _Newsize != 0u;
    }

    /// <summary>
    /// Appends _Count copies of _Ch to a std wide string.
    /// </summary>
    internal static unsafe std.wstring* AppendRepeatedChar(std.wstring* self, uint _Count, char _Ch)
    {
        uint size = *(uint*)((nint)self + 16);
        uint newSize = size + _Count;
        if (_Count != 0u && GrowWString(self, newSize, false))
        {
            FillWStringChars(self, size, _Count, _Ch);
            *(uint*)((nint)self + 16) = newSize;
            char* data = 8u <= *(uint*)((nint)self + 20) ? *(char**)self : (char*)self;
            data[newSize] = '\0';
        }
        return self;
    }

    /// <summary>
    /// Copy-constructs a std wide string in a raw slot: an empty inline string, then the source's
    /// text.
    /// </summary>
    internal static unsafe void CopyConstructWString(std.wstring* slot, std.wstring* source)
    {
        TidyWString((std.basic_wstring*)slot, false, 0u);
        uint size = *(uint*)((nint)source + 16);
        if (GrowWString(slot, size, false))
        {
            char* from = 8u <= *(uint*)((nint)source + 20) ? *(char**)source : (char*)source;
            char* to = 8u <= *(uint*)((nint)slot + 20) ? *(char**)slot : (char*)slot;
            memmove(to, from, size * 2u);
            *(uint*)((nint)slot + 16) = size;
            to[size] = '\0';
        }
    }

    /// <summary>
    /// Move-constructs a std wide string in a raw slot. AssignRvalueWString writes every field of the target and
    /// leaves the source empty.
    /// </summary>
    internal static unsafe void MoveConstructWString(std.wstring* slot, std.wstring* source)
    {
        AssignRvalueWString(slot, source);
    }

    internal static unsafe void DestroyWStringRange(std.wstring* begin, std.wstring* end)
    {
        for (std.wstring* current = begin; current != end; current = (std.wstring*)((nint)current + 24))
        {
            TidyWString((std.basic_wstring*)current, true, 0u);
        }
    }

    /// <summary>
    /// Copies the 24-byte std wide strings of [first, last) into raw slots from ptr on and returns
    /// the end of the copies.
    /// </summary>
    internal static unsafe std.wstring* UninitializedCopyWStrings(int first, int last, std.wstring* ptr)
    {
        for (int source = first; source != last; source += 24)
        {
            CopyConstructWString(ptr, (std.wstring*)source);
            ptr = (std.wstring*)((nint)ptr + 24);
        }
        return ptr;
    }

    /// <summary>
    /// Copies the chars of [_First, _Last) to _Dest (the ranges may overlap) and stores the end of
    /// the copy in result.
    /// </summary>
    internal static unsafe std.wstring_mutable_iterator* CopyCharsUnchecked(std.wstring_mutable_iterator* result, std.wstring_mutable_iterator _First, std.wstring_mutable_iterator _Last, std.wstring_mutable_iterator _Dest)
    {
        uint bytes = (uint)(*(int*)&_Last - *(int*)&_First);
        memmove(*(void**)&_Dest, *(void**)&_First, bytes);
        *(int*)result = *(int*)&_Dest + (int)bytes;
        return result;
    }

    internal static unsafe void AppendEachChar(std.wstring* str, std.wchar_append_iterator _First, std.wchar_append_iterator _Last, std.input_iterator_tag tag)
    {
        for (char* current = *(char**)&_First; current != *(char**)&_Last; current++)
        {
            AppendRepeatedChar(str, 1u, *current);
        }
    }

    internal static unsafe int CharDistance(std.wchar_append_iterator _First, std.wchar_append_iterator _Last)
    {
        return (int)(*(char**)&_Last - *(char**)&_First);
    }

    /// <summary>
    /// The 32-bit MurmurHash2 of bytes bytes at data.
    /// </summary>
    internal static unsafe uint MurmurHash2(int data, uint bytes, uint seed)
    {
        const uint m = 0x5BD1E995u;
        uint hash = seed ^ bytes;
        byte* current = (byte*)data;
        for (; bytes >= 4u; bytes -= 4u, current += 4)
        {
            uint k = *(uint*)current * m;
            k = (k ^ (k >> 24)) * m;
            hash = (hash * m) ^ k;
        }
        switch (bytes)
        {
            case 3u:
                hash ^= (uint)current[2] << 16;
                goto case 2u;
            case 2u:
                hash ^= (uint)current[1] << 8;
                goto case 1u;
            case 1u:
                hash = (hash ^ current[0]) * m;
                break;
        }
        hash = (hash ^ (hash >> 13)) * m;
        return hash ^ (hash >> 15);
    }

    /// <summary>
    /// Compares count bytes of a narrow eka string from offset (cut to what the string holds) with
    /// otherCount bytes at other: the first differing byte decides, then the shorter is less.
    /// </summary>
    internal static unsafe int CompareNarrow(eka.types.basic_string_char* self, uint offset, uint count, int other, uint otherCount)
    {
        uint length = *(uint*)((nint)self + 4);
        if (length - offset < count)
        {
            count = length - offset;
        }
        byte* left = *(byte**)self + offset;
        byte* right = (byte*)other;
        for (uint index = 0u; index < count && index < otherCount; index++)
        {
            if (left[index] != right[index])
            {
                return left[index] < right[index] ? -1 : 1;
            }
        }
        return count < otherCount ? -1 : count == otherCount ? 0 : 1;
    }

    internal static unsafe bool EqualChars(char* _First1, char* _Last1, char* _First2)
    {
        for (; _First1 != _Last1; _First1++, _First2++)
        {
            if (*_First1 != *_First2)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The token function of the token iterator (InitTokenIterator, AdvanceTokenIterator): an escaped list separator, three std
    /// wide strings of escape chars (+0), separators (+24) and quotes (+48), and at +72 whether the
    /// last token ended at a separator (one more, empty, token follows). Reads the next token from
    /// *next into tok and moves *next past it; returns whether there was a token.
    /// </summary>
    internal static unsafe bool NextEscapedToken(boost.escaped_list_separator_wchar* self, std.wstring_const_iterator* next, std.wstring_const_iterator end, std.wstring* tok)
    {
        char** position = (char**)next;
        char* last = *(char**)&end;
        byte* separatorLast = (byte*)((nint)self + 72);
        bool inQuote = false;
        TidyWString((std.basic_wstring*)tok, true, 0u);
        if (*position == last)
        {
            bool pending = *separatorLast != 0;
            *separatorLast = 0;
            return pending;
        }
        *separatorLast = 0;
        for (; *position != last; (*position)++)
        {
            char ch = **position;
            if (IsIn(0, ch))
            {
                if (++(*position) == last)
                {
                    throw new FormatException("cannot end with escape");
                }
                ch = **position;
                if (ch == 'n')
                {
                    ch = '\n';
                }
                else if (!IsIn(48, ch) && !IsIn(24, ch) && !IsIn(0, ch))
                {
                    throw new FormatException("unknown escape sequence");
                }
                AppendRepeatedChar(tok, 1u, ch);
            }
            else if (IsIn(24, ch))
            {
                if (!inQuote)
                {
                    (*position)++;
                    *separatorLast = 1;
                    return true;
                }
                AppendRepeatedChar(tok, 1u, ch);
            }
            else if (IsIn(48, ch))
            {
                inQuote = !inQuote;
            }
            else
            {
                AppendRepeatedChar(tok, 1u, ch);
            }
        }
        return true;

        bool IsIn(int offset, char c)
        {
            return Find((std.wstring*)((nint)self + offset), &c, 0u, 1u) != uint.MaxValue;
        }
    }

    /// <summary>
    /// The token finder the find iterators call (InvokeTokenFinder): a set of chars (the is-any-of predicate:
    /// sorted chars inline at +0 while the count at +16 is 8 or less, else behind the pointer at
    /// +0) and at +20 the compress mode (0: a run of set chars is one match). Sets result to the
    /// first match in [a0, a1), or to (a1, a1) when there is none.
    /// </summary>
    internal static unsafe boost.iterator_range_wstring* FindAnyOfToken(boost.algorithm.detail.token_finder_any_of* self, boost.iterator_range_wstring* result, std.wstring_const_iterator a0, std.wstring_const_iterator a1)
    {
        uint count = *(uint*)((nint)self + 16);
        char* set = count > 8u ? *(char**)self : (char*)self;
        char* last = *(char**)&a1;
        char* match = *(char**)&a0;
        while (match != last && !InSet(*match))
        {
            match++;
        }
        char* matchEnd = match;
        if (match != last)
        {
            do
            {
                matchEnd++;
            }
            while (*(int*)((nint)self + 20) == 0 && matchEnd != last && InSet(*matchEnd));
        }
        *(char**)result = match;
        *(char**)((nint)result + 4) = matchEnd;
        return result;

        bool InSet(char ch)
        {
            uint low = 0u;
            uint high = count;
            while (low < high)
            {
                uint middle = (low + high) / 2u;
                if (set[middle] < ch)
                {
                    low = middle + 1u;
                }
                else
                {
                    high = middle;
                }
            }
            return low < count && set[low] == ch;
        }
    }

    /// <summary>
    /// Destroys the finder function the find iterators hold at +0: +0 its manager table (bit 0 set:
    /// nothing to destroy), +4 the function's buffer. Slot 0 is the manager; operation 2 destroys.
    /// </summary>
    internal static unsafe void ClearFunction(boost.finder_function* self)
    {
        int table = *(int*)self;
        if (table != 0)
        {
            if ((table & 1) == 0)
            {
                void* buffer = (void*)((nint)self + 4);
                ((delegate*<void*, void*, int, void>)*(int*)table)(buffer, buffer, 2);
            }
            *(int*)self = 0;
        }
    }

    /// <summary>
    /// Puts the median of _First, _Mid and _Last at _Mid (the sort's pivot guess). Above 40 chars
    /// it takes the median of three medians of three (Tukey's ninther).
    /// </summary>
    internal static unsafe void GuessMedian(char* _First, char* _Mid, char* _Last, std.wchar_sort_predicate* _Pred)
    {
        int count = (int)(_Last - _First);
        if (40 < count)
        {
            int step = (count + 1) >> 3;
            int twoStep = step << 1;
            Median(_First, _First + step, _First + twoStep);
            Median(_Mid - step, _Mid, _Mid + step);
            Median(_Last - twoStep, _Last - step, _Last);
            Median(_First + step, _Mid, _Last - step);
        }
        else
        {
            Median(_First, _Mid, _Last);
        }

        static void Median(char* first, char* mid, char* last)
        {
            char swapped;
            if (*mid < *first)
            {
                swapped = *mid;
                *mid = *first;
                *first = swapped;
            }
            if (*last < *mid)
            {
                swapped = *last;
                *last = *mid;
                *mid = swapped;
                if (*mid < *first)
                {
                    swapped = *mid;
                    *mid = *first;
                    *first = swapped;
                }
            }
        }
    }

    /// <summary>
    /// Copies the bytes of [first, last) into raw slots at dest and returns their end.
    /// </summary>
    internal static unsafe char* UninitializedCopyBytes(int first, int last, char* dest)
    {
        memmove(dest, (void*)first, (uint)(last - first));
        return (char*)((nint)dest + (last - first));
    }

    // The wide stream buffer (std.wstreambuf), laid out as the C++ library does: +0 vtable, +4 read
    // buffer start, +8 write buffer start, +20 read position, +24 write position, +36 chars left
    // to read, +40 chars left to write.

    internal static unsafe char* GetWritePosition(std.wstreambuf* buffer)
    {
        return *(char**)((nint)buffer + 24);
    }

    internal static unsafe char* GetWriteEnd(std.wstreambuf* buffer)
    {
        return *(char**)((nint)buffer + 24) + *(int*)((nint)buffer + 40);
    }

    internal static unsafe char* GetReadEnd(std.wstreambuf* buffer)
    {
        return *(char**)((nint)buffer + 20) + *(int*)((nint)buffer + 36);
    }

    internal static unsafe char* GetReadStart(std.wstreambuf* buffer)
    {
        return *(char**)((nint)buffer + 4);
    }

    internal static unsafe void SetReadArea(std.wstreambuf* buffer, char* first, char* next, char* last)
    {
        *(char**)((nint)buffer + 4) = first;
        *(char**)((nint)buffer + 20) = next;
        *(int*)((nint)buffer + 36) = (int)(last - next);
    }

    internal static unsafe void SetWriteArea(std.wstreambuf* buffer, char* first, char* last)
    {
        *(char**)((nint)buffer + 8) = first;
        *(char**)((nint)buffer + 24) = first;
        *(int*)((nint)buffer + 40) = (int)(last - first);
    }

    /// <summary>
    /// Fills the string buffer with a copy of length chars at data. State bits (GetStringBufferState): 1 the buffer
    /// is allocated, 2 no writing, 4 no reading, 8 append, 16 at end (both write from the end).
    /// +56 holds the end of the text written so far.
    /// </summary>
    internal static unsafe void InitStringBuffer(std.wstringbuf* self, char* data, uint length, int state)
    {
        std.wstreambuf* buffer = (std.wstreambuf*)self;
        *(int*)((nint)self + 56) = 0;
        *(int*)((nint)self + 60) = state;
        if (length != 0u && (state & 6) != 6)
        {
            char* copy = (char*)Allocate(length, 2u, false);
            memmove(copy, data, length * 2u);
            char* high = copy + length;
            *(char**)((nint)self + 56) = high;
            if ((state & 4) == 0)
            {
                SetReadArea(buffer, copy, copy, high);
            }
            if ((state & 2) == 0)
            {
                SetWriteArea(buffer, copy, high);
                if ((state & 24) != 0)
                {
                    *(char**)((nint)self + 24) = high;
                    *(int*)((nint)self + 40) = 0;
                }
                if ((state & 4) != 0)
                {
                    SetReadArea(buffer, copy, null, copy);
                }
            }
            *(int*)((nint)self + 60) = state | 1;
        }
    }

    /// <summary>
    /// The wide string stream's destructor, entered at its basic_ios part 104 bytes into the
    /// object (DestroyWStringStream, DestroyFileSignatureChecker). The stream's string buffer sits at +24 of the object, after the input
    /// and output parts, so 80 bytes before; its text is freed.
    /// </summary>
    internal static unsafe void DestroyWStringStreamAtIos(std.wstringstream* self)
    {
        TidyStringBuffer((std.wstringbuf*)((nint)self - 80));
    }

    /// <summary>
    /// basic_ios: no file shows its members, so it is plain bytes with nothing to free.
    /// </summary>
    internal static unsafe void DestroyBasicIos(std.wios* self)
    {
    }

    /// <summary>
    /// Makes room in a vector of 32-byte eka strings for n more: half as much again as the
    /// capacity, or what is needed when that is more. The strings move bitwise; one whose data
    /// points at its own inline buffer (+16) is pointed at its new one.
    /// </summary>
    internal static unsafe void GrowStringVector(std.eka_wstring_vector* vector, uint n)
    {
        nint first = *(nint*)vector;
        uint size = (uint)((*(nint*)((nint)vector + 4) - first) >> 5);
        uint capacity = (uint)((*(nint*)((nint)vector + 8) - first) >> 5);
        if (capacity - size < n)
        {
            uint grown = capacity + capacity / 2u;
            if (grown < size + n)
            {
                grown = size + n;
            }
            nint storage = (nint)Allocate(grown, 32u, false);
            memmove((void*)storage, (void*)first, size * 32u);
            for (uint index = 0u; index < size; index++)
            {
                nint moved = storage + (nint)(index * 32u);
                if (*(nint*)moved == first + (nint)(index * 32u) + 16)
                {
                    *(nint*)moved = moved + 16;
                }
            }
            if (first != 0)
            {
                Deallocate((void*)first, capacity, 32u);
            }
            *(nint*)vector = storage;
            *(nint*)((nint)vector + 4) = storage + (nint)(size * 32u);
            *(nint*)((nint)vector + 8) = storage + (nint)(grown * 32u);
        }
    }
}
