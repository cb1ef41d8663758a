/*
 * Low-level helpers for a 32-bit native module: deleter and release callbacks for signal objects,
 * wide-string and vector memory routines, Win32 file opening and directory search, URL matching
 * against an ignore list, and the module's factory lookup. Objects are read at raw byte offsets
 * with 4-byte pointers. For example, a wide string keeps its length at +16 and its capacity at
 * +20, and its chars sit inline until the capacity reaches 8. The directory walker keeps a deque
 * of FileFind pointers: GetCurrentSearch reads the back and PopSearch closes the top before
 * popping it. Factory lookup tries four sub-lookups first, then a table of class ids, and each
 * factory's CreateInstance forwards to a CreateObject function.
 */
using eka;
using eka.detail;
using eka.file_flags;
using eka.types;
using kpm;
using kpm.bl.entity;
using kpm.bl.entity.validation;
using kpm.trace;
using std;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// These deleter queries return null for every type asked, so callers get no deleter from this
	/// control block.
	/// </summary>
	internal unsafe static void* GetLocalDeleter([In] boost.detail.sp_counted_impl_invocation_state_uw* self, [In] type_info* type)
	{
		return null;
	}

	/// <summary>
	/// The owned invocation state pointer is stored at offset 12 of the control block and is freed
	/// through DeleteInvocationState, which accepts null.
	/// </summary>
	internal unsafe static void Dispose([In] boost.detail.sp_counted_impl_invocation_state_uw* self)
	{
		DeleteInvocationState(*(boost.signals2.detail.signal_impl_uw.invocation_state**)((IntPtr)self + 12));
	}

	internal unsafe static void* GetUntypedDeleter([In] boost.detail.sp_counted_impl_invocation_state_uv* self)
	{
		return null;
	}

	internal unsafe static void* GetDeleter([In] boost.detail.sp_counted_impl_invocation_state_uv* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetLocalDeleter([In] boost.detail.sp_counted_impl_invocation_state_uv* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void Dispose([In] boost.detail.sp_counted_impl_invocation_state_uv* self)
	{
		DeleteInvocationState(*(boost.signals2.detail.signal_impl_uv.invocation_state**)((IntPtr)self + 12));
	}

	/// <summary>
	/// Returns the address of the deleter stored inside the control block at offset 16, not a copy
	/// of it.
	/// </summary>
	internal unsafe static void* GetStoredDeleter([In] boost.detail.aai* self)
	{
		return (void*)((IntPtr)self + 16);
	}

	/// <summary>
	/// The guard holds a begin value at offset 0 and a second value at offset 4. A zero begin means
	/// there is nothing to destroy, so DestroyAgzRange is skipped.
	/// </summary>
	internal unsafe static void DestroyRangeGuard([In] agz* self)
	{
		uint buffer = (uint)(*(int*)self);
		if (buffer != 0u)
		{
			DestroyAgzRange(buffer, *(int*)((IntPtr)self + 4));
		}
	}

	/// <summary>
	/// Only the 32-byte node storage is released. The map argument is not read.
	/// </summary>
	internal unsafe static void FreeNode([In] signal_group_map1* self, [In] signal_group_map1_node* _Newnode)
	{
		Deallocate(_Newnode, 1u, 32u);
	}

	internal unsafe static void FreeNode([In] signal_group_map2* self, [In] signal_group_map2_node* _Newnode)
	{
		Deallocate(_Newnode, 1u, 32u);
	}

	internal unsafe static void VisitTrackedObjects([In] boost._bi.ago* self, [In] boost.signals2.detail.tracked_objects_visitor* v)
	{
	}

	internal unsafe static void VisitTrackedObjects([In] boost._bi.agp* self, [In] boost.signals2.detail.tracked_objects_visitor* v)
	{
	}

	/// <summary>
	/// A null pointer is ignored. Otherwise the state is destroyed first and then its 16 bytes are
	/// freed, and that order must be kept.
	/// </summary>
	internal unsafe static void DeleteInvocationState([In] boost.signals2.detail.signal_impl_uv.invocation_state* x)
	{
		if (x != null)
		{
			DestroyInvocationState(x);
			delete(x, 16u);
		}
	}

	internal unsafe static void DeleteInvocationState([In] boost.signals2.detail.signal_impl_uw.invocation_state* x)
	{
		if (x != null)
		{
			DestroyInvocationState(x);
			delete(x, 16u);
		}
	}

	internal unsafe static void* GetUntypedDeleter([In] boost.detail.aao* self)
	{
		return null;
	}

	internal unsafe static void* GetDeleter([In] boost.detail.aao* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetLocalDeleter([In] boost.detail.aao* self, [In] type_info* type)
	{
		return null;
	}

	/// <summary>
	/// Frees the pointer stored at offset 12 with a size of 1. No destructor runs first.
	/// </summary>
	internal unsafe static void Dispose([In] boost.detail.aao* self)
	{
		delete(*(void**)((IntPtr)self + 12), 1u);
	}

	internal unsafe static void* GetUntypedDeleter([In] boost.detail.sp_counted_impl_signal_mutex* self)
	{
		return null;
	}

	internal unsafe static void* GetDeleter([In] boost.detail.sp_counted_impl_signal_mutex* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetLocalDeleter([In] boost.detail.sp_counted_impl_signal_mutex* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void Dispose([In] boost.detail.sp_counted_impl_signal_mutex* self)
	{
		DeleteSignalMutex(*(boost.signals2.mutex**)((IntPtr)self + 12));
	}

	internal unsafe static void* GetUntypedDeleter([In] boost.detail.sp_counted_impl_signal_impl_uw* self)
	{
		return null;
	}

	internal unsafe static void* GetDeleter([In] boost.detail.sp_counted_impl_signal_impl_uw* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetLocalDeleter([In] boost.detail.sp_counted_impl_signal_impl_uw* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void Dispose([In] boost.detail.sp_counted_impl_signal_impl_uw* self)
	{
		DeleteSignalImpl(*(boost.signals2.detail.signal_impl_uw**)((IntPtr)self + 12));
	}

	/// <summary>
	/// The node's value starts at offset 16, and its shared pointer starts 4 bytes into the value.
	/// The control-block pointer is the second word of that shared pointer. One use reference is
	/// dropped when the control block is non-null, and then the 28-byte node is freed.
	/// </summary>
	internal unsafe static void FreeNode([In] signals2_ptr_map1* self, [In] signals2_ptr_map1_node* _Newnode)
	{
		signals2_ptr_map1_value* value = (signals2_ptr_map1_value*)((IntPtr)_Newnode + 16);
		boost.shared_ptr_signals2_tg* counted = (boost.shared_ptr_signals2_tg*)((IntPtr)value + 4);
		uint counter = (uint)(*(int*)((IntPtr)counted + 4));
		if (counter != 0u)
		{
			ReleaseUseReference(counter);
		}
		Deallocate(_Newnode, 1u, 28u);
	}

	/// <summary>
	/// abort ends the process, so the null return after it is never reached.
	/// </summary>
	internal unsafe static boost.void_shared_ptr_variant* InvokeLockVisitorUnrolled([In] boost.void_shared_ptr_variant* self, int logicalWhich, [In] boost.detail.variant.invoke_lock_visitor* visitor, void* storage, [In] boost.detail.variant.apply_visitor_unrolled* unrolled, boost.void_weak_ptr_variant.has_fallback_type_ fallback, int internalWhich)
	{
		abort();
		return null;
	}

	internal unsafe static boost.void_shared_ptr_variant* LockVisitationPastEnd([In] boost.void_shared_ptr_variant* self, int internalWhich, int logicalWhich, [In] boost.detail.variant.invoke_lock_visitor* visitor, void* storage, boost.mpl.true_ isUnrolled, boost.void_weak_ptr_variant.has_fallback_type_ fallback, boost.mpl.next_which* which, [In] boost.detail.variant.weak_variant_end_step* step)
	{
		abort();
		return null;
	}

	/// <summary>
	/// A null pointer is ignored. The implementation is destroyed before its 20 bytes are freed.
	/// </summary>
	internal unsafe static void DeleteSignalImpl([In] boost.signals2.detail.signal_impl_uw* x)
	{
		if (x != null)
		{
			DestroySignalImpl(x);
			delete(x, 20u);
		}
	}

	/// <summary>
	/// The mutex is handled as a Win32 critical section: DeleteCriticalSection runs first, and then
	/// its 24 bytes are freed.
	/// </summary>
	internal unsafe static void DeleteSignalMutex([In] boost.signals2.mutex* x)
	{
		if (x != null)
		{
			DeleteCriticalSection((boost.signals2.critical_section*)x);
			delete(x, 24u);
		}
	}

	internal unsafe static void DeleteCombiner([In] boost.signals2.signal_combiner* x)
	{
		delete(x, 1u);
	}

	/// <summary>
	/// Moves each 24-byte string from [begin, end) into consecutive slots at out and returns the
	/// slot past the last one written. An empty range returns out unchanged.
	/// </summary>
	internal unsafe static wstring* RelocateWStrings([In] wstring* begin, [In] wstring* end, [In] wstring* @out)
	{
		wstring* source = begin;
		wstring* destination = @out;
		if ((IntPtr)begin != (IntPtr)end)
		{
			do
			{
				MoveConstructWString(destination, source);
				source = (wstring*)((IntPtr)source + 24);
				destination = (wstring*)((IntPtr)destination + 24);
			}
			while ((IntPtr)source != (IntPtr)end);
		}
		// DestroyWStringRange runs only after every element has gone through MoveConstructWString.
		DestroyWStringRange(begin, end);
		return destination;
	}

	/// <summary>
	/// The shared pointers are 8 bytes each, with the control block in the second word. Only use
	/// counts are released and null control blocks are skipped. The storage of the range itself is
	/// left alone.
	/// </summary>
	internal unsafe static void DestroySharedPointers([In] boost.shared_ptr_void* _First, [In] boost.shared_ptr_void* _Last)
	{
		boost.shared_ptr_void* current = _First;
		if ((IntPtr)_First != (IntPtr)_Last)
		{
			do
			{
				uint counter = (uint)(*(int*)((IntPtr)current + 4));
				if (counter != 0u)
				{
					ReleaseUseReference(counter);
				}
				current = (boost.shared_ptr_void*)((IntPtr)current + 8);
			}
			while ((IntPtr)current != (IntPtr)_Last);
		}
	}

	/// <summary>
	/// Compares code units in order and returns -1 or 1 at the first difference, or 0 after _Count
	/// equal units. For example, "ab" against "ac" returns -1 at the second unit. A count of 0
	/// returns 0.
	/// </summary>
	internal unsafe static int CompareWide([In] char* _First1, [In] char* _First2, uint _Count)
	{
		char* left = _First1;
		char* right = _First2;
		for (uint remaining = _Count; remaining > 0u; remaining--)
		{
			if (*left != *right)
			{
				return *left < *right ? -1 : 1;
			}
			left++;
			right++;
		}
		return 0;
	}

	internal unsafe static void DestroyCharVector([In] wchar_vector* self)
	{
		TidyCharVector(self);
	}

	/// <summary>
	/// The buffer start is at offset 0 and the capacity end is at offset 8. The byte span shifted
	/// right by 1 gives the capacity in 2-byte chars, so a span of 16 bytes gives 8. All three
	/// pointers are zeroed afterwards, which leaves the vector empty and safe to tidy again.
	/// </summary>
	internal unsafe static void TidyCharVector([In] wchar_vector* self)
	{
		uint first = (uint)(*(int*)self);
		if (first != 0u)
		{
			Deallocate((void*)first, (uint)((int)((uint)(*(int*)((IntPtr)self + 8)) - first) >> 1), 2u);
			*(int*)self = 0;
			*(int*)((IntPtr)self + 4) = 0;
			*(int*)((IntPtr)self + 8) = 0;
		}
	}

	/// <summary>
	/// Writes one UTF-16 unit for values up to 0xFFFF, or a surrogate pair up to 0x10FFFF, and
	/// returns the number of units. For example, 0x1F600 minus 0x10000 is 0xF600. Shifting right by
	/// 10 gives 0x3D, so the high unit is 0xD83D. The low 10 bits are 0x200, so the low unit is
	/// 0xDE00. Values above 0x10FFFF write nothing and return 0.
	/// </summary>
	internal unsafe static uint CodePointToUtf16(uint wc, [In] char* s)
	{
		if (wc <= 65535u)
		{
			*(ushort*)s = (ushort)wc;
			return 1u;
		}
		if (wc <= 1114111u)
		{
			wc -= 65536u;
			*(ushort*)s = (ushort)((wc >> 10) + 55296u);
			*(ushort*)((IntPtr)s + 2) = (ushort)((wc & 1023u) + 56320u);
			return 2u;
		}
		return 0u;
	}

	/// <summary>
	/// Overwrites _Count chars starting at _Off in place. It does not change the stored length or
	/// the terminator. A count of 0 writes nothing.
	/// </summary>
	internal unsafe static void FillWStringChars([In] wstring* self, uint _Off, uint _Count, [In][MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		char* data;
		// When the capacity at offset 20 is 8 or more, the chars are on the heap through the
		// pointer at offset 0. Otherwise they are stored inline in the string object.
		if (8u <= (uint)(*(int*)((IntPtr)self + 20)))
		{
			data = *(char**)self;
		}
		else
		{
			data = (char*)self;
		}
		if (_Count == 1u)
		{
			data[_Off] = _Ch;
		}
		else
		{
			char* target = data + _Off;
			for (uint remaining = _Count; remaining > 0u; remaining--)
			{
				*target = _Ch;
				target++;
			}
		}
	}

	/// <summary>
	/// Resizes the string. Shrinking stores the new length and writes a terminator at
	/// data[_Newsize]. Growing hands the extra (_Newsize - size) chars of _Ch to AppendRepeatedChar.
	/// </summary>
	internal unsafe static void ResizeWString([In] wstring* self, uint _Newsize, [In][MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		uint size = (uint)(*(int*)((IntPtr)self + 16));
		if (_Newsize <= size)
		{
			*(int*)((IntPtr)self + 16) = (int)_Newsize;
			char* data;
			if (8u <= (uint)(*(int*)((IntPtr)self + 20)))
			{
				data = *(char**)self;
			}
			else
			{
				data = (char*)self;
			}
			data[_Newsize] = '\0';
		}
		else
		{
			AppendRepeatedChar(self, _Newsize - size, _Ch);
		}
	}

	/// <summary>
	/// Returns a calloc copy of the null-terminated string that includes the terminator, so a
	/// one-char string gives a 2-byte copy. The caller owns the copy. The other two parameters are
	/// not read.
	/// </summary>
	internal unsafe static sbyte* MakeLocaleString([In] sbyte* _Ptr, sbyte* __unnamed001, [In] _Cvtvec* __unnamed002)
	{
		sbyte* end = _Ptr;
		while (*end != 0)
		{
			end++;
		}
		uint length = (uint)(end - _Ptr + 1);
		sbyte* copy = (sbyte*)calloc(length, 1u);
		if (copy == null)
		{
			// ThrowBadAlloc is called on allocation failure. If it returns, the loop below writes through
			// null.
			ThrowBadAlloc();
		}
		for (uint index = 0u; index < length; index++)
		{
			copy[index] = _Ptr[index];
		}
		return copy;
	}

	/// <summary>
	/// The checker is built in place as a wstringstream with the arguments 3 and 1. The same
	/// pointer is returned.
	/// </summary>
	internal unsafe static kpm.FileSignatureChecker* ConstructFileSignatureChecker([In] kpm.FileSignatureChecker* self)
	{
		ConstructWStringStream((wstringstream*)self, 3, 1);
		return self;
	}

	/// <summary>
	/// The ios part of the stream sits at offset 104. It is destroyed through the stream-level
	/// destructor and then through the basic_ios destructor.
	/// </summary>
	internal unsafe static void DestroyWStringStream([In] wstringstream* self)
	{
		wstringstream* inner = (wstringstream*)((IntPtr)self + 104);
		DestroyWStringStreamAtIos(inner);
		DestroyBasicIos((wios*)inner);
	}

	internal unsafe static void DestroyFileWalker([In] eka.filesystem.FileWalker* self)
	{
		DestroyFindStack((eka.filesystem.FileWalker.Stack*)((IntPtr)self + 4));
	}

	/// <summary>
	/// A zero in the int at offset 20 returns null. Otherwise the last FileFind pointer of the
	/// deque at offset 4 is returned, which is the search most recently pushed.
	/// </summary>
	internal unsafe static eka.filesystem.FileFind* GetCurrentSearch([In] eka.filesystem.FileWalker* self)
	{
		if (*(int*)((IntPtr)self + 20) == 0)
		{
			return null;
		}
		deque_file_find_ptr* stack = (deque_file_find_ptr*)((IntPtr)self + 4);
		return *DequeBack(stack);
	}

	/// <summary>
	/// A non-null top entry is closed and its 596 bytes are freed before the pointer is popped. A
	/// null entry is popped without freeing anything.
	/// </summary>
	internal unsafe static void PopSearch([In] eka.filesystem.FileWalker.Stack* self)
	{
		eka.filesystem.FileFind* top = *StackTop((deque_file_find_ptr*)self);
		if (top != null)
		{
			CloseFindHandle((find_handle_holder*)top);
			delete(top, 596u);
		}
		PopBack((deque_file_find_ptr*)self);
	}

	/// <summary>
	/// The old contents are discarded first, and then the buffer is rebuilt from the new string's
	/// chars and length. The buffer's own int at offset 60 is passed along unchanged.
	/// </summary>
	internal unsafe static void SetStringBufferText([In] wstringbuf* self, [In] wstring* _Newstr)
	{
		TidyStringBuffer(self);
		char* data;
		uint length = (uint)(*(int*)((IntPtr)_Newstr + 16));
		if (8u <= (uint)(*(int*)((IntPtr)_Newstr + 20)))
		{
			data = *(char**)_Newstr;
		}
		else
		{
			data = (char*)_Newstr;
		}
		InitStringBuffer(self, data, length, *(int*)((IntPtr)self + 60));
	}

	internal unsafe static void DestroyAho([In] aho* self)
	{
	}

	/// <summary>
	/// Frees the 8-byte proxy and clears the pointer so the deque no longer refers to it.
	/// </summary>
	internal unsafe static void FreeContainerProxy([In] deque_base_file_find_ptr* self)
	{
		Deallocate(*(void**)self, 1u, 8u);
		*(int*)self = 0;
	}

	/// <summary>
	/// A handle of 0xFFFFFFFF (INVALID_HANDLE_VALUE) was never opened and is not closed. A failed
	/// FindClose is passed to HResultFromWin32 with the Win32 error.
	/// </summary>
	internal unsafe static void CloseFindHandle([In] find_handle_holder* self)
	{
		uint handle = (uint)(*(int*)self);
		bool isValid = handle != uint.MaxValue;
		if (isValid && FindClose(handle) == 0)
		{
			HResultFromWin32(GetLastError());
		}
	}

	internal unsafe static void DestroyAhr([In] ahr* self)
	{
	}

	internal unsafe static void DestroyAhs([In] ahs* self)
	{
	}

	/// <summary>
	/// Does the same cleanup as PopSearch but leaves any container alone. A null pointer does
	/// nothing.
	/// </summary>
	internal unsafe static void DestroyFileFindPointer([In] unique_ptr_file_find* self)
	{
		eka.filesystem.FileFind* find = *(eka.filesystem.FileFind**)self;
		if (find != null)
		{
			CloseFindHandle((find_handle_holder*)find);
			delete(find, 596u);
		}
	}

	/// <summary>
	/// The buffer owns heap memory only when its length is non-zero and its data pointer is not the
	/// inline storage at offset 16. With a deleter, ownership moves to it: the deleter's previous
	/// buffer is freed, and then it takes the pointer, the address of the allocator at offset 12 of
	/// this buffer, and length + 1 for the terminator. Without a deleter, the memory is freed right
	/// away through that allocator.
	/// </summary>
	internal unsafe static void ReleaseBuffer([In] eka_wide_string_buffer* self, [In] eka_wide_string_deleter* deleter)
	{
		uint length = (uint)(*(int*)((IntPtr)self + 8));
		bool ownsHeapBuffer = length > 0u && *(char**)self != (char*)((IntPtr)self + 16);
		if (ownsHeapBuffer)
		{
			if (deleter != null)
			{
				eka_wide_string_buffer* allocator = (eka_wide_string_buffer*)((IntPtr)self + 12);
				uint count = length;
				char* buffer = *(char**)self;
				FreeDeleterBuffer(deleter);
				*(char**)deleter = buffer;
				*(eka_wide_string_buffer**)((IntPtr)deleter + 4) = allocator;
				*(int*)((IntPtr)deleter + 8) = (int)count + 1;
			}
			else
			{
				FreeWithAllocator(*(int*)((IntPtr)self + 12), *(int*)self);
			}
		}
	}

	internal unsafe static void DestroyDeleter([In] eka_wide_string_deleter* self)
	{
		FreeDeleterBuffer(self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreRangesEqual([In] range_wchar* l, [In] range_wchar* r)
	{
		bool result;
		int leftEnd = *(int*)((IntPtr)l + 4);
		int leftBegin = *(int*)l;
		int rightBegin = *(int*)r;
		if (((*(int*)((IntPtr)r + 4) - rightBegin ^ leftEnd - leftBegin) & -2) != 0)
		{
			result = false;
		}
		else if (leftBegin == leftEnd)
		{
			result = true;
		}
		else
		{
			result = EqualChars((char*)leftBegin, (char*)leftEnd, (char*)rightBegin);
		}
		return result;
	}

	internal unsafe static void DestroyAat([In] aat* self)
	{
	}

	/// <summary>
	/// The disposition values are the Win32 CreateFileW codes: CREATE_NEW 1, CREATE_ALWAYS 2,
	/// OPEN_EXISTING 3, OPEN_ALWAYS 4 and TRUNCATE_EXISTING 5. Unknown values fall back to 3.
	/// </summary>
	internal unsafe static int OpenFileHandle([In] eka.windows.File* self, [In] char** name, [In] AccessMode accessMode, [In] CreateDisposition createDisposition, [In] FileFlags flags)
	{
		char* fileName = *name;
		uint disposition;
		switch (createDisposition)
		{
			case CreateDisposition.CreateAlways:
				disposition = 2u;
				break;
			case CreateDisposition.Create:
				disposition = 1u;
				break;
			case CreateDisposition.OpenAlways:
				disposition = 4u;
				break;
			case CreateDisposition.OpenExisting:
				disposition = 3u;
				break;
			case CreateDisposition.TruncateExisting:
				disposition = 5u;
				break;
			default:
				disposition = 3u;
				break;
		}
		uint flagsAndAttributes = ConvertToFileAttributes(flags);
		uint dwShareMode = ConvertToShareMode(accessMode);
		uint dwDesiredAccess = ConvertToDesiredAccess(accessMode);
		void* handle = CreateFileW(fileName, dwDesiredAccess, dwShareMode, null, disposition, flagsAndAttributes, null);
		// The old handle is closed after CreateFileW returns and before the new one is stored. A
		// failed open therefore still releases the old handle and leaves INVALID_HANDLE_VALUE in
		// the file.
		CloseFileHandle((eka.detail.FileHandleHolder*)self);
		*(void**)self = handle;
		if ((IntPtr)handle != new IntPtr(-1))
		{
			return 0;
		}
		// Returns 0 on success, otherwise the Win32 error translated by HResultFromWin32.
		return HResultFromWin32(GetLastError());
	}

	/// <summary>
	/// memmove copies the byte span, so the two ranges may overlap. It returns the end of the
	/// destination range.
	/// </summary>
	internal unsafe static char* CopyChars([In] char* _First, [In] char* _Last, [In] char* _Dest)
	{
		uint length = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, length);
		return (char*)((IntPtr)_Dest + (int)length);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsAbsolutePath([In] basic_string_wchar* path)
	{
		int result;
		if (!HasNetworkRoot(path) && !HasDriveRoot(path))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	internal unsafe static eka.filesystem.FileWalker.Stack.Entry** CopyPointers([In] eka.filesystem.FileWalker.Stack.Entry** _First, [In] eka.filesystem.FileWalker.Stack.Entry** _Last, [In] eka.filesystem.FileWalker.Stack.Entry** _Dest)
	{
		uint length = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, length);
		return (eka.filesystem.FileWalker.Stack.Entry**)((IntPtr)_Dest + (int)length);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualChars([In] char* _First1, [In] char* _Last1, [In] char* _First2, [In] wchar_equal_predicate* _Pred)
	{
		int remaining = (int)((byte*)_Last1 - (byte*)_First1);
		byte* left = (byte*)_First1;
		byte* right = (byte*)_First2;
		for (; remaining > 0; remaining--)
		{
			if (*left < *right || *left > *right)
			{
				return false;
			}
			left++;
			right++;
		}
		return true;
	}

	/// <summary>
	/// A null or empty input gives a length of 0, so outPath is assigned an empty string. The
	/// result is always 0.
	/// </summary>
	internal unsafe static int AssignCString([In] char* inPath, [In] basic_string_wchar* outPath)
	{
		char* cursor = inPath;
		uint length = 0u;
		if (inPath != null && *inPath != '\0')
		{
			do
			{
				length++;
				cursor++;
			}
			while (*cursor != '\0');
		}
		AssignChars(outPath, inPath, length);
		return 0;
	}

	internal unsafe static void DestroyIteratorBase([In] _Iterator_base12* self)
	{
	}

	/// <summary>
	/// The search handle is at offset 0 and the find data it fills is at offset 4. A return of 0
	/// means a new entry was read into that data.
	/// </summary>
	internal unsafe static int FindNextEntry([In] eka.windows.filesystem.FileFind* self)
	{
		int result;
		if (FindNextFileW(*(int*)self, (_WIN32_FIND_DATAW*)((IntPtr)self + 4)) != 0)
		{
			result = 0;
		}
		else
		{
			uint lastError = GetLastError();
			// Error 18 is ERROR_NO_MORE_FILES, which marks the normal end of the listing and maps
			// to 1. Any other error goes through HResultFromWin32.
			result = ((18u != lastError) ? HResultFromWin32(lastError) : 1);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDirectory([In] eka.windows.filesystem.FileType* self)
	{
		int result;
		uint attributes = (uint)(*(int*)self);
		if ((byte)(attributes >> 10 & 1u) == 0 && (attributes & 0x10u) != 0u)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsRegularFile([In] eka.windows.filesystem.FileType* self)
	{
		uint attributes = (uint)(*(int*)self);
		bool isReparsePoint = (attributes & 0x400u) != 0u;
		bool isDirectory = (attributes & 0x10u) != 0u;
		return !isReparsePoint && !isDirectory;
	}

	internal unsafe static void DestroyGroupableEntity([In] GroupableEntity* self)
	{
		DestroyEntity((Entity*)self);
	}

	internal unsafe static void DestroyPermanentSettings([In] PermanentSettings* self)
	{
		DestroyPermanentSettingsBase((PermanentSettingsBase*)self);
	}

	internal unsafe static void DestroyPermanentSettingsObject([In] PermanentSettingsObject* self)
	{
		DestroyPermanentSettingsBase((PermanentSettingsBase*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsUrlIgnored([In] WebAccountProviderImpl* self, [In] List<string> ignoredAccounts, string url)
	{
		if (string.IsNullOrWhiteSpace(url))
		{
			return false;
		}
		foreach (string ignoredPrefix in ignoredAccounts)
		{
			if (!string.IsNullOrWhiteSpace(ignoredPrefix) && url.StartsWith(ignoredPrefix))
			{
				return true;
			}
		}
		return false;
	}

	internal unsafe static string NormalizeUrl([In] WebAccountProviderImpl* self, string url)
	{
		Uri uri = null;
		string result;
		if (string.IsNullOrWhiteSpace(url))
		{
			result = string.Empty;
		}
		else
		{
			string wwwPrefix = "www.";
			string httpScheme = "http://";
			string absoluteUrl = url;
			if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
			{
				absoluteUrl = httpScheme + url;
			}
			uri = null;
			if (Uri.TryCreate(absoluteUrl, UriKind.Absolute, out uri))
			{
				char[] trimChars = new char[1] { '/' };
				string hostAndPath = uri.Host + uri.PathAndQuery;
				string normalized;
				if (!string.IsNullOrEmpty(hostAndPath))
				{
					normalized = hostAndPath.TrimEnd(trimChars).ToLower();
				}
				else
				{
					normalized = string.Empty;
				}
				string withoutPrefix = normalized;
				if (normalized.StartsWith(wwwPrefix))
				{
					withoutPrefix = normalized.Remove(0, wwwPrefix.Length);
				}
				result = withoutPrefix;
			}
			else
			{
				result = string.Empty;
			}
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsUrlIgnored([In] WebAccountProviderImpl* self, [In] basic_string_wchar* url)
	{
		List<string> list = GetIgnoredUrlPrefixes(self);
		string normalizedUrl = NormalizeUrl(self, new string(*(char**)url, 0, *(int*)((nint)url + 4) & int.MaxValue));
		return IsUrlIgnored(self, list, normalizedUrl);
	}

	/// <summary>
	/// Only the listed ints are zeroed. Any bytes between them keep their previous contents.
	/// </summary>
	internal unsafe static LoginValidationResult* ConstructLoginValidationResult([In] LoginValidationResult* self)
	{
		*(int*)self = 0;
		*(int*)((IntPtr)self + 12) = 0;
		*(int*)((IntPtr)self + 16) = 0;
		*(int*)((IntPtr)self + 20) = 0;
		*(int*)((IntPtr)self + 32) = 0;
		*(int*)((IntPtr)self + 36) = 0;
		*(int*)((IntPtr)self + 40) = 0;
		*(int*)((IntPtr)self + 52) = 0;
		*(int*)((IntPtr)self + 56) = 0;
		*(int*)((IntPtr)self + 60) = 0;
		*(int*)((IntPtr)self + 72) = 0;
		*(int*)((IntPtr)self + 76) = 0;
		return self;
	}

	internal unsafe static void DestroyOperateByCurrentUser([In] OperateByCurrentUserImpl* self)
	{
		DestroyOperateByCurrentUserBase((OperateByCurrentUserBase*)self);
	}

	internal unsafe static void DestroyOperateByCurrentUserObject([In] OperateByCurrentUserObject* self)
	{
		DestroyOperateByCurrentUserBase((OperateByCurrentUserBase*)self);
	}

	internal unsafe static void DestroySettingsExporter([In] SettingsExporter* self)
	{
		DestroySettingsExporterBase((SettingsExporterBase*)self);
	}

	internal unsafe static void DestroySettingsExporterObject([In] SettingsExporterObject* self)
	{
		DestroySettingsExporterBase((SettingsExporterBase*)self);
	}

	/// <summary>
	/// The acquire fence comes after the lock count is read. The function returns 1 while
	/// ModuleLockCount is non-zero and 0 once it reaches zero.
	/// </summary>
	internal static int ekaCanUnloadModule()
	{
		uint lockCount = ModuleLockCount;
		AtomicThreadFence(std.memory_order.memory_order_acquire);
		int result;
		if (lockCount != 0u)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Registers StaticCleanup with _atexit_m so that it runs at module exit. StaticCleanup has an
	/// empty body.
	/// </summary>
	internal unsafe static void RegisterStaticCleanup()
	{
		_atexit_m(&StaticCleanup);
	}

	internal static void StaticCleanup()
	{
	}

	/// <summary>
	/// The four sub-lookups are tried in order. Any result other than -2147483581 is returned at
	/// once, so an earlier lookup that claims a clsid hides the later ones. Otherwise the clsid is
	/// matched against the table below, and each match fetches its factory with the same second
	/// argument.
	/// </summary>
	internal unsafe static int ekaGetObjectFactory([In] IServiceLocator* sl, uint clsid, IObjectFactory** factory)
	{
		int result = ekaGetObjectFactory_kpm_machine_id_provider(sl, clsid, factory);
		if (result != -2147483581)
		{
			return result;
		}
		result = ekaGetObjectFactory_kpm_packet_header_filter(sl, clsid, factory);
		if (result != -2147483581)
		{
			return result;
		}
		result = ekaGetObjectFactory_common(sl, clsid, factory);
		if (result != -2147483581)
		{
			return result;
		}
		result = ekaGetObjectFactory_gt_hardware_id_provider(sl, clsid, factory);
		if (result != -2147483581)
		{
			return result;
		}
		if (clsid == 1470658538u)
		{
			return GetFactory57A877EA(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1510447525u)
		{
			return GetFactory5A0799A5(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1809857201u)
		{
			return GetFactory6BE03AB1(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 2400996014u)
		{
			return GetFactory8F1C4AAE(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 2932935460u)
		{
			return GetFactoryAED10B24(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 379580740u)
		{
			return GetFactory169FF144(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3575710580u)
		{
			return GetFactoryD5210374(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 982657519u)
		{
			return GetFactory3A9229EF(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3230339171u)
		{
			return GetFactoryC08B1063(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3299311771u)
		{
			return GetFactoryC4A7809B(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1256473296u)
		{
			return GetFactory4AE442D0(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4189667023u)
		{
			return GetFactoryF9B93ECF(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3768741915u)
		{
			return GetFactoryE0A2701B(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1149550052u)
		{
			return GetFactory4484BDE4(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 716782886u)
		{
			return GetFactory2AB93D26(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 2265324845u)
		{
			return GetFactory87061D2D(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3121910765u)
		{
			return GetFactoryBA1493ED(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 600693029u)
		{
			return GetFactory23CDD925(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1367478742u)
		{
			return GetFactory518211D6(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4122418309u)
		{
			return GetFactoryF5B71C85(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 166668413u)
		{
			return GetFactory09EF287D(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4025149117u)
		{
			return GetFactoryEFEAE6BD(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4003329965u)
		{
			return GetFactoryEE9DF7AD(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1018526953u)
		{
			return GetFactory3CB57CE9(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1757585512u)
		{
			return GetFactory68C2A068(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 566742664u)
		{
			return GetFactory21C7CE88(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1028005911u)
		{
			return GetFactory3D462017(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1510805495u)
		{
			return GetFactory5A0D0FF7(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3620474709u)
		{
			return GetFactoryD7CC0F55(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1107798356u)
		{
			return GetFactory4207A954(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3751125748u)
		{
			return GetFactoryDF95A2F4(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 2423310454u)
		{
			return GetFactory9070C876(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4184810710u)
		{
			return GetFactoryF96F24D6(sl, 2147973683u, (void**)factory);
		}
		*(int*)factory = 0;
		return -2147483581;
	}

	/// <summary>
	/// Each CreateInstance ignores its factory object and passes the locator, the interface id and
	/// the output slot straight to the matching CreateObject function, which produces the result.
	/// </summary>
	internal unsafe static int CreateInstance([In] Factory57A877EA* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject57A877EA(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory5A0799A5* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject5A0799A5(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory6BE03AB1* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject6BE03AB1(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory8F1C4AAE* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject8F1C4AAE(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryAED10B24* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectAED10B24(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory169FF144* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject169FF144(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryD5210374* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectD5210374(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory3A9229EF* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject3A9229EF(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryC08B1063* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectC08B1063(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryC4A7809B* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectC4A7809B(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory4AE442D0* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject4AE442D0(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryF9B93ECF* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectF9B93ECF(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryE0A2701B* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectE0A2701B(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory4484BDE4* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject4484BDE4(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory2AB93D26* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject2AB93D26(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory87061D2D* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject87061D2D(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryBA1493ED* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectBA1493ED(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory23CDD925* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject23CDD925(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory518211D6* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject518211D6(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryF5B71C85* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectF5B71C85(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory09EF287D* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject09EF287D(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryEFEAE6BD* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectEFEAE6BD(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryEE9DF7AD* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectEE9DF7AD(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory3CB57CE9* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject3CB57CE9(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory68C2A068* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject68C2A068(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory21C7CE88* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject21C7CE88(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory3D462017* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject3D462017(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory5A0D0FF7* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject5A0D0FF7(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryD7CC0F55* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectD7CC0F55(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] Factory4207A954* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObject4207A954(sl, iid, @out);
	}

	internal unsafe static int CreateInstance([In] FactoryDF95A2F4* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return CreateObjectDF95A2F4(sl, iid, @out);
	}
}
