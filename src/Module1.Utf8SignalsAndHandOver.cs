/*
 * Native-layout helpers that read and write objects through fixed byte offsets: vector and string
 * iterators, buffer and tree teardown, shared-pointer count releases, signal connection and
 * group-key helpers, UTF-8 conversion, wide-string search, and the duplicate-process hand-over.
 * DecodeUtf8 reverses what EncodeUtf8 writes for 1- to 4-byte sequences. The auto-buffer helpers
 * share one layout: PushBack compares size with capacity and reserves when full, UncheckedPushBack
 * fills the next slot, and DestroyAutoBuffer releases elements from the back before freeing heap
 * storage above ten elements. For the hand-over, NotifyHandOverState writes the state word that
 * GetHandOverStatus reads and posts to the window whose handle sits at offset 8, while
 * HandOverCommandLine and IsAnotherInstanceRunning test the same shared object at offset 4.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module1 {
	internal static unsafe kpm.ipm.IClient* GetClient(eka.ipm_client_ptr* holder) { 	
		return *(kpm.ipm.IClient**)holder; }

	/// <summary>
	/// Copies the second word of the vector, at offset 4, into the iterator as its end. GetBegin
	/// below copies the first word instead.
	/// </summary>
	internal static unsafe std.byte_vector_iterator* GetEnd(std.byte_vector* vector, std.byte_vector_iterator* result) { 	
		*(int*)result = *(int*)((byte*)vector + 4);
		return result; }

	internal static unsafe std.byte_vector_iterator* GetBegin(std.byte_vector* vector, std.byte_vector_iterator* result) { 	
		*(int*)result = *(int*)vector;
		return result; }

	internal static unsafe void Destroy(std.byte_vector* vector) { 	
		Tidy(vector); }

	internal static unsafe void DestroyAfaHolder(eka.afa* holder) { 	

	}

	internal static unsafe eka.ipm_mode_holder* ConstructModeHolder(eka.ipm_mode_holder* holder, kpm.ipm.mode.Enum value) { 	
		*(int*)holder = (int)value;
		return holder; }

	/// <summary>
	/// The end is the start pointer at offset 0 plus the length at offset 4 times two bytes per
	/// wide character. For a start of 0x1000 and a length of 3, the iterator holds 0x1006.
	/// </summary>
	internal static unsafe std.eka_wstring_iterator* EkaStringEnd(eka.types.basic_string_wchar* range, std.eka_wstring_iterator* result) { 	
		*(int*)result = *(int*)((byte*)range + 4) * 2 + *(int*)range;
		return result; }

	/// <summary>
	/// Frees only when the data pointer in the first word is non-null, passing along the allocator
	/// word at offset 12. FreeAffBuffer and FreeCombinedCriteriaBuffer follow the same pattern.
	/// </summary>
	internal static unsafe void FreeAfdBuffer(eka.types.afd* vector) { 	
		var data = (uint)(*(int*)vector);
		if (data != 0) 
			FreeWithAllocator(*(int*)((byte*)vector + 12), data); }

	/// <summary>
	/// Releases the block from the first word up to the capacity end word at offset 8. It then
	/// zeroes all three words, so a second call sees a null start and does nothing.
	/// </summary>
	internal static unsafe void Tidy(std.byte_vector* vector) { 	
		var first = (uint)(*(int*)vector);
		if (first != 0) { 	
			Deallocate((void*)first, (uint)(*(int*)((byte*)vector + 8)) - first, 1);
			*(int*)vector = 0;
			*(int*)((byte*)vector + 4) = 0;
			*(int*)((byte*)vector + 8) = 0; } }

	/// <summary>
	/// Destroys each 104-byte element from begin to end, then sets the end word equal to begin. The
	/// vector is left empty but keeps its storage for reuse.
	/// </summary>
	internal static unsafe void ClearAgreementInfos(eka.types.vector_agreement_info* vector) { 	
		var current = *(agreements_manager.AgreementInfo**)vector;
		var end = *(agreements_manager.AgreementInfo**)((byte*)vector + 4);
		while (current != end) { 	
			DestroyAgreementInfo(current);
			current = (agreements_manager.AgreementInfo*)((byte*)current + 104); }
		*(int*)((byte*)vector + 4) = *(int*)vector; }

	internal static unsafe void FreeAffBuffer(eka.types.aff* vector) { 	
		var data = (uint)(*(int*)vector);
		if (data != 0) 
			FreeWithAllocator(*(int*)((byte*)vector + 12), data); }

	/// <summary>
	/// Same walk as ClearAgreementInfos with a 32-byte stride: each narrow string is destroyed
	/// before end is reset to begin.
	/// </summary>
	internal static unsafe void ClearNarrowStrings(eka.types.vector_basic_string_char* vector) { 	
		var current = *(eka.types.basic_string_char**)vector;
		var end = *(eka.types.basic_string_char**)((byte*)vector + 4);
		while (current != end) { 	
			DestroyEkaString(current, 0);
			current = (eka.types.basic_string_char*)((byte*)current + 32); }
		*(int*)((byte*)vector + 4) = *(int*)vector; }

	internal static unsafe void RegisterAtExitCleanup() { 	
		_atexit_m(&AtExitCleanup); }

	/// <summary>
	/// Counts the literal up to its terminator and rejects a length that differs from the one at
	/// offset 4 before reading any bytes. Only then does it compare byte by byte. A null literal
	/// counts as length zero, so it matches only an empty string. Example: "abc" against "abd"
	/// passes the length check and fails at index 2.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NarrowStringEquals(eka.types.basic_string_char* text, sbyte* literal) { 	
		uint length = 0;
		if (literal != null) 
			while (literal[length] != 0) 
				length++;
		if (*(int*)((byte*)text + 4) != (int)length) 
			return false;
		var data = *(sbyte**)text;
		for (uint i = 0; i < length; i++) 
			if (data[i] != literal[i]) 
				return false;
		return true; }

	internal static void AtExitCleanup() { 	

	}

	/// <summary>
	/// With a non-null start, walks backward from the end word in 32-byte steps, destroying strings
	/// from last to first. A null start means nothing was built, and the loop is skipped.
	/// </summary>
	internal static unsafe void DestroyNarrowStringRange(eka.basic_string_char_range* range) { 	
		var first = *(eka.types.basic_string_char**)range;
		if (first != null) { 	
			var current = *(eka.types.basic_string_char**)((byte*)range + 4);
			while (current != first) { 	
				current = (eka.types.basic_string_char*)((byte*)current - 32);
				DestroyEkaString(current, 0); } } }

	/// <summary>
	/// The byte count is the distance between the two pointers. memmove allows the source and
	/// destination ranges to overlap. The returned pointer lies just past the last copied byte, so
	/// calls can be chained.
	/// </summary>
	internal static unsafe byte* CopyBytes(byte* _First, byte* _Last, byte* _Dest) { 	
		var _Count = (uint)(_Last - _First);
		Module1.memmove(_Dest, _First, _Count);
		return _Dest + _Count; }

	/// <summary>
	/// Reads the lead byte to choose the sequence length and checks that the last byte of the
	/// sequence lies before e. It returns the number of bytes used, or 0 when the sequence is
	/// incomplete or the lead byte fits no form; wc is not written when 0 is returned. Only the low
	/// six bits of each following byte enter the result.
	/// </summary>
	internal static unsafe uint DecodeUtf8(sbyte* s, sbyte* e, uint* wc) { 	
		var _S0 = *s;
		if ((_S0 & 0x80) == 0) { 	/* one byte sequence */
			*wc = (uint)_S0;
			return 1; }			
		
		// Example: bytes C3 A9 give (0x03 << 6) | 0x29 = 0xE9, returned with length 2.
		if ((_S0 & 0xe0) == 0xc0) { 	/* two byte sequence */
			var s1 = s + 1;
			if (e <= s1) 		/* sequence incomplete */
				return 0;
			*wc = (uint)(((_S0 & 0x1f) << 6) | 
				(*s1 & 0x3f));
			return 2; }
		else if ((_S0 & 0xf0) == 0xe0) { 	/* three byte sequence */
			var s2 = (s + 2);
			if (e <= s2) 		/* sequence incomplete */
				return 0;
			*wc = (uint)(((((_S0 & 0xf) << 6) | 
				(*(s + 1) & 0x3f)) << 6) | 
				(*s2 & 0x3f));
			return 3; }
		else if ((_S0 & 0xf8) == 0xf0) { 	/* four byte sequence */
			var s3 = (s + 3);
			if (e <= s3) 		/* sequence incomplete */
				return 0;
			*wc = (uint)(((((((_S0 & 0x7) << 6) | 
				(*(s + 1) & 0x3f)) << 6) | 
				(*(s + 2) & 0x3f)) << 6) | 
				(*s3 & 0x3f));
			return 4; }
		return 0; }

	/// <summary>
	/// Returns how many UTF-8 bytes EncodeUtf8 writes for wc. The ranges match EncodeUtf8, so callers can size a
	/// buffer first.
	/// </summary>
	internal static uint Utf8Length(uint wc) { 	
		if (wc <= 0x7f) 		/* single byte sequence */
			return 1;
		else if (wc <= 0x7ff) 		/* two byte sequence */
			return 2;
		else if (wc <= 0xffff) 		/* three byte sequence */
			return 3;
		else if (wc <= 0x10ffff) 		/* four byte sequence */
			return 4;
		// Values above 0x10FFFF count as one byte, while EncodeUtf8 writes nothing for them and returns
		// 0.
		return 1; }

	/// <summary>
	/// Writes one to four bytes into s and returns the count; the caller must provide room for
	/// them. The masks such as 0xffffffc0 leave only the lead or continuation marker bits (0xC0,
	/// 0x80) in the low byte kept by the sbyte cast. Example: 0x20AC is written as E2 82 AC, from
	/// (0x2000 &gt;&gt; 12) | 0xE0, (0x0080 &gt;&gt; 6) | 0x80 and 0x2C | 0x80.
	/// </summary>
	internal static unsafe uint EncodeUtf8(uint wc, sbyte *s) { 	
		if (wc <= 0x7f) { 	/* single byte sequence */
			*s = (sbyte)wc;
			return 1; }
		else if (wc <= 0x7ff) { 	/* two byte sequence */
			*s = (sbyte)((((int)wc & 0x7c0) >> 6) | 
				0xffffffc0);
			*(s + 1) = (sbyte)((wc & 0x3f) | 
				0xffffff80);
			return 2; }
		else if (wc <= 0xffff) { 	/* three byte sequence */
			*s = (sbyte)((((int)wc & 0xf000) >> 12) | 
				0xffffffe0);
			*(s + 1) = (sbyte)((((int)wc & 0xfc0) >> 6) | 
				0xffffff80);
			*(s + 2) = (sbyte)((wc & 0x3f) | 
				0xffffff80);
			return 3; }
		else if (wc <= 0x10ffff) { 	/* four byte sequence */
			*s = (sbyte)((((int)wc & 0x1c0000) >> 18) | 
				0xfffffff0);
			*(s + 1) = (sbyte)((((int)wc & 0x3f000) >> 12) | 
				0xffffff80);
			*(s + 2) = (sbyte)((((int)wc & 0xfc0) >> 6) | 
				0xffffff80);
			*(s + 3) = (sbyte)((wc & 0x3f) | 
				0xffffff80);
			return 4; }
		return 0; }

	/// <summary>
	/// Returns a pointer to the terminating zero. For a null input the count stays 0, and null is
	/// returned.
	/// </summary>
	internal static unsafe sbyte* CStringEnd(sbyte* str) { 	
		uint sz = 0;
		if (str != null) 
			while (str[sz] != 0) 
				sz++;
		return str + sz; }

	/// <summary>
	/// Forwards to the overload that takes a level, using the Info trace level.
	/// </summary>
	internal static unsafe int TraceHeader(eka.ITracer* tracer, sbyte* traceHeader) { 	
		return TraceHeader(tracer, eka.ITracer.TraceLevel.Info, traceHeader); }

	internal static unsafe void DestroyCheckFailedException(eka.CheckFailedException *x) { 	
		DestroyEkaException((eka.Exception*)x); }

	internal static unsafe void DestroyAgjException(eka.agj *x) { 	
		DestroyEkaException((eka.Exception*)x); }

	/// <summary>
	/// Waits in non-alertable mode and maps the result. 0 (signaled) gives 0, 258 (timeout) gives
	/// 1, and 128 (abandoned) gives a fixed failure code. Any other result, including a failed
	/// wait, is turned into an HRESULT from GetLastError.
	/// </summary>
	internal static unsafe int WaitOnHandle(eka.detail.WaitableHandleHolder *handle, uint timeout) { 	
		switch (WaitForSingleObjectEx(*(void**)handle, timeout, 0)) { 	

		case 0 : 
			return 0;
		
		case 128 : 
			return -2147417850;

		case 258 : 
			return 1;
		
		default: 
			return HResultFromWin32(GetLastError());
		} }

	/// <summary>
	/// Compares the type_info data that follows the vtable pointer at offset 4. A zero result from
	/// __std_type_info_compare means the two index the same type.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TypeIndexEquals(boost.typeindex.stl_type_index *lhs, boost.typeindex.stl_type_index *rhs) { 	
		var lhsInfo = *(type_info**)lhs;
		var rhsInfo = *(type_info**)rhs;
		if (0 != 
			__std_type_info_compare(
				(__std_type_info_data*)((byte*)lhsInfo + 4), 
				(__std_type_info_data*)((byte*)rhsInfo + 4)))
			return false;
		return true; }

	internal static unsafe void DestroyScopeGuard(boost.multi_index.detail.scope_guard_impl_base *guard) { 	

	}

	/// <summary>
	/// The counter pointer sits in the second word, at offset 4; a null counter means an empty
	/// pointer, and nothing is released. The other ReleaseSharedCount overloads use the same
	/// layout.
	/// </summary>
	internal static unsafe void ReleaseSharedCount(boost.shared_ptr_void *shm) { 	
		var count = *(uint*)((byte*)shm + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	internal static unsafe void DestroyConnection(boost.signals2.connection *connection) { 	
		DestroyConnection((boost.weak_ptr_connection_body*)connection); }

	internal static unsafe void DestroyCriticalSection(eka.CriticalSection *cs) { 	
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)cs); }

	/// <summary>
	/// Writes zero only when the flag byte is set, so a clear flag is left unwritten. ClearFlag
	/// works the same way.
	/// </summary>
	internal static unsafe void ResetOptional(boost.rh *flag) { 	
		if (*(byte*)flag != 0) 
			*(sbyte*)flag = 0; }

	internal static unsafe void ReleaseSharedCount(boost.ri *wrapper) { 	
		var count = *(uint*)((byte*)wrapper + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	/// <summary>
	/// Posts message 18, WM_QUIT in Win32, with zero parameters to the window whose handle is
	/// stored at offset 8.
	/// </summary>
	internal static unsafe void PostQuitToWindow(kpm.DuplicateProcessManager *dpm) { 	
		PostMessageW(*(HWND__**)((byte*)dpm + 8), 
			18, 
			0, 0); }

	/// <summary>
	/// Sets the state word at offset 0, which GetHandOverStatus reads: 13 sets it to 1, and 14 or
	/// 16 clear it. Only these three codes post message 32770 to the window at offset 8. Any other
	/// code returns without changing the state or posting.
	/// </summary>
	internal static unsafe void NotifyHandOverState(kpm.DuplicateProcessManager *dpm, uint wParam, int lParam) { 	
		switch (wParam) { 	

		case 13 : 
			*(int*)dpm = 1;
			break;
		
		case 14 : 
			*(int*)dpm = 0;
			break;

		case 16 : 
			*(int*)dpm = 0;
			break;
		
		default: 
			return;
		}
		PostMessageW(*(HWND__**)((byte*)dpm + 8), 
				32770, 
				0, 0); }

	/// <summary>
	/// Starts a new thread running the duplicate check for this manager, then marks the instance
	/// with the word at offset 56. The thread is not joined, so the call returns right after
	/// starting it.
	/// </summary>
	internal static unsafe void StartAsRunningInstance(kpm.DuplicateProcessManager *dpm) { 	
		new System.Threading.Thread(new System.Threading.ThreadStart(new kpm.DuplicateChecker(dpm).StartDuplcatedProcessCheck)).Start();
		MarkRunningInstance(*(int*)((byte*)dpm + 56)); }

	/// <summary>
	/// When the shared object is available, this copy hands the command line over to the running
	/// instance through WriteHandOver if CanHandOver allows it, and otherwise signals through AddPendingSignals. ReleaseHandOverChannel runs in every
	/// case.
	/// </summary>
	internal static unsafe void HandOverCommandLine(kpm.DuplicateProcessManager *dpm, std.wstring *cmdLine) { 	
		// TakeHandOverChannel runs before CanHandOver and before either the write or the pending
		// signal. With no running instance, all three are skipped.
		if (HasRunningInstance(*(int*)((byte*)dpm + 4))) { 	
			TakeHandOverChannel(dpm);
			if (CanHandOver(dpm, cmdLine)) 
				WriteHandOver(dpm, cmdLine);
			else 
				AddPendingSignals(*(int*)((byte*)dpm + 4), 1, 0);
		}
		ReleaseHandOverChannel(dpm, cmdLine); }

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsAnotherInstanceRunning(kpm.DuplicateProcessManager *dpm) { 	
		if (HasRunningInstance(*(int*)((byte*)dpm + 4))) 
			return true;
		return false; }

	/// <summary>
	/// Returns a fixed negative status while the state word is nonzero, which holds after code 13
	/// reached NotifyHandOverState. It returns 0 once code 14 or 16 has cleared the word.
	/// </summary>
	internal static unsafe int GetHandOverStatus(kpm.DuplicateProcessManager *dpm) { 	
		if (*(int*)dpm != 0) 
			return -2147483573;
		return 0; }

	/// <summary>
	/// Deletes the held pointer only when it is non-null.
	/// </summary>
	internal static unsafe void DestroyAgtPointer(std.agt *holder) { 	
		var ptr = *(void**)holder;
		if (ptr != null) 
			delete(ptr, 1); }

	/// <summary>
	/// Hands the stored pointer to DeleteInterprocessMessaging, which ignores null.
	/// </summary>
	internal static unsafe void DestroyMessagingPointer(boost.scoped_ptr_messaging *ptr) { 	
		DeleteInterprocessMessaging(*(kpm.ui.InterprocessMessaging**)ptr); }

	internal static unsafe boost.scoped_ptr_messaging *ConstructMessagingPointer(boost.scoped_ptr_messaging *ptr, kpm.ui.InterprocessMessaging *p) { 	
		*(kpm.ui.InterprocessMessaging**)ptr = p;
		return ptr; }

	internal static unsafe void DestroyBufferMembers(boost.signals2.detail.auto_buffer_shared_ptr.members_type *members) { 	

	}

	internal static unsafe void FreeCombinedCriteriaBuffer(eka.types.vector_combined_criteria *combinedCriteriaVector) { 	
		var data = (uint)(*(int*)combinedCriteriaVector);
		if (data != 0) 
			FreeWithAllocator(*(int*)((byte*)combinedCriteriaVector + 12), data); }

	/// <summary>
	/// Frees one 28-byte node whose pointer is in the first word. EraseSubtree frees tree nodes of
	/// the same size.
	/// </summary>
	internal static unsafe void FreeSentinel(std.signals2_ptr_map_base_a *node) { 	
		Deallocate(*(void**)node, 1, 28); }

	internal static unsafe void FreeSentinel(std.signals2_ptr_map_base_b *node) { 	
		Deallocate(*(void**)node, 1, 28); }

	internal static unsafe void DestroyUzHolder(boost.uz *holder) { 	

	}

	/// <summary>
	/// Returns the index of the first place where the _Count characters at _Ptr occur at or after
	/// _Off, or uint.MaxValue when there is none. An empty pattern matches at _Off as long as _Off
	/// does not exceed the size. The size is at offset 16 and the capacity at offset 20; with a
	/// capacity of 8 or more, the characters live behind the pointer at offset 0, otherwise inline
	/// at the start.
	/// </summary>
	internal static unsafe uint Find(std.wstring *str, char *_Ptr, uint _Off, uint _Count) { 
		var size = *(uint*)((byte*)str + 16);
		if (_Count == 0 && _Off <= size) 
			return _Off;

		if (_Off < size) { 	
			var remaining = size - _Off;
			if (_Count <= remaining) { 	
				// remaining becomes the number of start positions where the whole pattern still
				// fits, so no compare reads past the end. Example: size 5, _Off 1 and _Count 2
				// give 4 - 2 + 1 = 3 candidate starts.
				remaining = remaining - _Count + 1;
				var data = 8 <= *(uint*)((byte*)str + 20) ? *(char**)str : (char*)str;
				var position = data + _Off;
				// Each round scans for the pattern's first character among the remaining
				// candidates and then compares the whole pattern. On a mismatch, the search
				// resumes one past that candidate. Example: in "abcab" from offset 1 for "ab", the
				// scan skips 'b' and 'c', finds 'a' at index 3, and returns 3.
				while (remaining != 0) { 	
					var match = position;
					var left = remaining;
					while (*match != *_Ptr) { 	
						match++;
						if (--left == 0) 
							return uint.MaxValue; }
					if (CompareWide(match, _Ptr, _Count) == 0) 
						return (uint)(match - data);
					remaining -= (uint)(match - position) + 1;
					position = match + 1; } } }
		return uint.MaxValue; }

	internal static unsafe void ReleaseSharedCount(boost.vf *wrapper) { 	
		var count = *(uint*)((byte*)wrapper + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	internal static unsafe void ReleaseSharedCount(boost.vh *x) { 	
		var count = *(uint*)((byte*)x + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	/// <summary>
	/// UnlockMutex and LockMutex both use the critical section pointer at offset 28 of the
	/// connection body, and each enter must be paired with a leave.
	/// </summary>
	internal static unsafe void UnlockMutex(boost.signals2.detail.connection_body_vu *body) { 	
		LeaveCriticalSection(*(_RTL_CRITICAL_SECTION**)((byte*)body + 28)); }

	internal static unsafe void LockMutex(boost.signals2.detail.connection_body_vu *body) { 	
		EnterCriticalSection(*(_RTL_CRITICAL_SECTION**)((byte*)body + 28)); }

	/// <summary>
	/// Copies the tree's first word into the result as its end iterator. The other GetEnd overloads
	/// for these maps do the same.
	/// </summary>
	internal static unsafe std.signals2_ptr_map1_iter_a *GetEnd(std.signals2_ptr_map1 *tree, std.signals2_ptr_map1_iter_a *result) { 	
		*(int*)result = *(int*)tree;
		return result; }

	internal static unsafe std.signals2_ptr_map2_iter_a *GetEnd(std.signals2_ptr_map2 *tree, std.signals2_ptr_map2_iter_a *result) { 	
		*(int*)result = *(int*)tree;
		return result; }

	/// <summary>
	/// Releases the live elements first, then frees storage only when the capacity exceeds 10. At
	/// 10 or below, elements sit in the inline area and nothing is freed. The size is at 88, the
	/// capacity at 80, and the data pointer at 84.
	/// </summary>
	internal static unsafe void DestroyAutoBuffer(boost.signals2.detail.auto_buffer_shared_ptr *buffer, boost.false_type *x) { 	
		var count = *(uint*)((byte*)buffer + 88);
		if (0 != count) 
			DestroyLastSharedPointers(buffer, count, x);
		var capacity = *(uint*)((byte*)buffer + 80);
		if (capacity > 10) 
			Deallocate(*(void**)((byte*)buffer + 84), capacity, 8);
	}

	internal static unsafe void ReleaseSharedCount(boost.vp *ptr_closed_holder) { 	
		var count = *(uint*)((byte*)ptr_closed_holder + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	internal static unsafe void ReleaseSharedCount(boost.wd *x) { 	
		var count = *(uint*)((byte*)x + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	internal static unsafe void ClearFlag(boost.we *flag) { 	
		if (*(byte*)flag != 0) 
			*(sbyte*)flag = 0; }

	internal static unsafe std.pg *CopyIterator(std.wl *source, std.pg *result) { 	
		*(int*)result = *(int*)source;
		return result; }

	internal static unsafe std.pi *CopyIterator(std.wm *source, std.pi *result) { 	
		*(int*)result = *(int*)source;
		return result; }

	/// <summary>
	/// Starts at the last element (data + size * 8 - 8) and steps back over n elements of 8 bytes,
	/// releasing each counter at offset 4. Example: size 3 and n 2 release elements 2 and 1 and
	/// leave element 0.
	/// </summary>
	internal static unsafe void DestroyLastSharedPointers(boost.signals2.detail.auto_buffer_shared_ptr *buffer, uint n, boost.false_type *tag) { 	
		var p = (boost.shared_ptr_void*)(*(byte**)((byte*)buffer + 84) + *(uint*)((byte*)buffer + 88) * 8 - 8);
		var limit = (boost.shared_ptr_void*)((byte*)p - n * 8);

		while (p > limit) {
			var count = *(uint*)((byte*)p + 4);
			if (count != 0) 
				ReleaseUseReference(count);
			p = (boost.shared_ptr_void*)((byte*)p - 8);
		}
	}

	internal static unsafe void DestroyBufferMembers(boost.signals2.detail.auto_buffer_shared_variant.members_type *members) { 	

	}

	/// <summary>
	/// A node whose byte at offset 13 is zero is a real node, and the head sentinel ends the loop.
	/// For each node, it recurses into the subtree at offset 8, releases the counter at offset 24,
	/// frees the 28-byte node, and continues with the subtree at offset 0. The next pointer is read
	/// before the free, and recursion depth follows only one side.
	/// </summary>
	internal static unsafe void EraseSubtree(std.signals2_ptr_map1 *tree, std.signals2_ptr_map1_node *_Rootnode) { 	
		var _Pnode = _Rootnode;
		while (*(sbyte*)((byte*)_Pnode + 13) == 0) { 	
			EraseSubtree(tree, *(std.signals2_ptr_map1_node**)((byte*)_Pnode + 8));
			var next = *(std.signals2_ptr_map1_node**)_Pnode;
			var count = *(uint*)((byte*)_Pnode + 24);
			if (count != 0) 
				ReleaseUseReference(count);
			Deallocate(_Pnode, 1, 28);
			_Pnode = next; } }

	/// <summary>
	/// Same walk as the map1 overload, over the other map's nodes.
	/// </summary>
	internal static unsafe void EraseSubtree(std.signals2_ptr_map2 *tree, std.signals2_ptr_map2_node *_Rootnode) { 	
		var _Pnode = _Rootnode;
		while (*(sbyte*)((byte*)_Pnode + 13) == 0) { 	
			EraseSubtree(tree, *(std.signals2_ptr_map2_node**)((byte*)_Pnode + 8));
			var next = *(std.signals2_ptr_map2_node**)_Pnode;
			var count = *(uint*)((byte*)_Pnode + 24);
			if (count != 0) 
				ReleaseUseReference(count);
			Deallocate(_Pnode, 1, 28);
			_Pnode = next; } }

	internal static unsafe void Destroy(boost.xa *holder) { 	

	}

	internal static unsafe void ReleaseSharedCount(boost.wk *wrapper) { 	
		var count = *(uint*)((byte*)wrapper + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	internal static unsafe void ReleaseSharedCount(boost.wh *wrapper) { 	
		var count = *(uint*)((byte*)wrapper + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	/// <summary>
	/// Same as DestroyAutoBuffer, but for 12-byte elements with size at offset 128 and capacity at offset 120.
	/// </summary>
	internal static unsafe void DestroyVariantBuffer(boost.signals2.detail.auto_buffer_shared_variant *buffer, boost.false_type *x) { 	
		var count = *(uint*)((byte*)buffer + 128);
		if (0 != count) 
			DestroyBackVariants(buffer, count, x);
		var capacity = *(uint*)((byte*)buffer + 120);
		if (capacity > 10) 
			Deallocate(*(void**)((byte*)buffer + 124), capacity, 12);
		return;  }

	/// <summary>
	/// Frees only heap storage; a capacity of 10 or less means the storage is inline.
	/// </summary>
	internal static unsafe void FreeVariantStorage(boost.signals2.detail.auto_buffer_shared_variant *buffer, boost.void_shared_ptr_variant *where, uint capacity_arg) { 	
		if (capacity_arg > 10) 
			Deallocate(where, capacity_arg, 12); }

	/// <summary>
	/// Releases the counter held at offset 12 before freeing the 16-byte object. A null pointer is
	/// ignored.
	/// </summary>
	internal static unsafe void DeleteInterprocessMessaging(kpm.ui.InterprocessMessaging *x) {
		if (x != null) { 	
			var count = *(uint*)((byte*)x + 12);
			if (count != 0) 
				ReleaseUseReference(count);
			delete(x, 16); } }

	/// <summary>
	/// A negative which marks backup storage and is mapped back with -1 - which, so -2 becomes 1.
	/// Both values go to DestroySharedAlternative along with the stored value at offset 4.
	/// </summary>
	internal static unsafe void DestroySharedVariant(boost.void_shared_ptr_variant *x, boost.detail.variant.destroyer *visitor) { 	
		var which = *(int*)x;
		var w = which < 0 ? -1 - which : which;
		DestroySharedAlternative(which, w, visitor, (byte*)x + 4, default(boost.mpl.false_), default(boost.void_shared_ptr_variant.has_fallback_type_), null, null); }

	/// <summary>
	/// Stores first in the first word and second in the second, the reverse of the argument order.
	/// </summary>
	internal static unsafe std.int_uint_ptr_pair *ConstructPair(std.int_uint_ptr_pair *pair, uint *second, int *first) { 	
		*(int**)pair = first;
		*(uint**)((byte*)pair + 4) = second;
		return pair;
	}

	/// <summary>
	/// Only when the lock is held and the connection is still marked connected: the flag is cleared
	/// first so that the release in ReleaseConnectionSlot runs once.
	/// </summary>
	internal static unsafe void NolockDisconnect(boost.signals2.detail.connection_body_vn *body, boost.signals2.detail.garbage_collecting_lock *lock_arg) { 	
		var l = *(uint*)((byte*)body + 20);
		if (l != 0 && HasUseReferences(l) && *((byte*)body + 12) != 0) { 	
			*((byte*)body + 12) = 0;
			ReleaseConnectionSlot((boost.signals2.detail.connection_body_base*)body, lock_arg); } }

	internal static unsafe void NolockDisconnect(boost.signals2.detail.connection_body_vu *body, boost.signals2.detail.garbage_collecting_lock *lock_arg) { 	
		var l = *(uint*)((byte*)body + 20);
		if (l != 0 && HasUseReferences(l) && *((byte*)body + 12) != 0) { 	
			*((byte*)body + 12) = 0;
			ReleaseConnectionSlot((boost.signals2.detail.connection_body_base*)body, lock_arg); } }

	internal static unsafe void ReleaseSharedCount(boost.shared_ptr_signals2_tj *wp) { 	
		var count = *(uint*)((byte*)wp + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	internal static unsafe void ReleaseSharedCount(boost.shared_ptr_signals2_tg *wp) { 	
		var count = *(uint*)((byte*)wp + 4);
		if (count != 0) 
			ReleaseUseReference(count); }

	internal static unsafe std.signals2_ptr_map1_iter_b *GetEnd(std.signals2_ptr_map1 *tree, std.signals2_ptr_map1_iter_b *result) { 	
		*(int*)result = *(int*)tree;
		return result; }

	internal static unsafe std.signals2_ptr_map2_iter_b *GetEnd(std.signals2_ptr_map2 *tree, std.signals2_ptr_map2_iter_b *result) { 	
		*(int*)result = *(int*)tree;
		return result; }

	internal static unsafe void UnlockCriticalSection(eka.critical_section_guard *cs) { 	
		LeaveCriticalSection(*(_RTL_CRITICAL_SECTION**)cs); }

	/// <summary>
	/// Orders keys by the first int. When the first ints are equal, the int at offset 8 decides
	/// only if that first int is 1. Example: (1, 5) is less than (1, 7), while (0, 5) and (0, 7)
	/// are equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsGroupKeyLess(boost.signals2.detail.group_key_less *comparer, std.signal_group_key *key1, std.signal_group_key *key2) { 	
		var l = *(int*)key1;
		var r = *(int*)key2;
		if (l != r) 
			return l < r;
		else { 	
			if (l != 1) 
				return false;
			else 
				return *(int*)((byte*)key1 + 8) < *(int*)((byte*)key2 + 8);
		} }

	/// <summary>
	/// When the size at 128 equals the capacity at 120, the buffer is reserved for one more element
	/// before appending. Otherwise it appends at once.
	/// </summary>
	internal static unsafe void PushBack(boost.signals2.detail.auto_buffer_shared_variant *buffer, boost.void_shared_ptr_variant *x) { 	
		var sz = *(uint*)((byte*)buffer + 128);
		if (sz == *(uint*)((byte*)buffer + 120)) { 	
			ReserveAutoBuffer(buffer, sz + 1);
			UncheckedPushBack(buffer, x); }
		else 
			UncheckedPushBack(buffer, x);
		return;  }

	/// <summary>
	/// Same as the variant overload, with the size at 88 and the capacity at 80.
	/// </summary>
	internal static unsafe void PushBack(boost.signals2.detail.auto_buffer_shared_ptr *buffer, boost.shared_ptr_void *x) { 	
		var sz = *(uint*)((byte*)buffer + 88);
		if (sz == *(uint*)((byte*)buffer + 80)) { 	
			ReserveAutoBuffer(buffer, sz + 1);
			UncheckedPushBack(buffer, x); }
		else 
			UncheckedPushBack(buffer, x);
		return;  }

	/// <summary>
	/// The slot is data + size * 12. The size grows only after CopySharedVariant returns, so a
	/// throwing copy leaves the count unchanged.
	/// </summary>
	internal static unsafe void UncheckedPushBack(boost.signals2.detail.auto_buffer_shared_variant *buffer, boost.void_shared_ptr_variant *x) { 	
		var size = (int*)((byte*)buffer + 128);
		var where_ = (boost.void_shared_ptr_variant*)(*(byte**)((byte*)buffer + 124) + *size * 12);
		var guard_ = false;
		try { 	
			if (where_ != null) 
				CopySharedVariant(where_, x);
			guard_ = true; }
		finally { 	
			if (!guard_) 
				delete(where_, where_); }
		*size = *size + 1;
	}

	/// <summary>
	/// A new_capacity above 10 gets allocated storage; otherwise the buffer's own start is used as
	/// inline storage. The current size elements are copied from the data pointer at 84 into the
	/// returned storage.
	/// </summary>
	internal static unsafe boost.shared_ptr_void *CopyToNewStorage(boost.signals2.detail.auto_buffer_shared_ptr *buffer, uint new_capacity, boost.true_type *tag) { 	
		boost.shared_ptr_void *new_storage_;
		if (new_capacity > 10) 
			new_storage_ = (boost.shared_ptr_void*)Allocate(new_capacity, 8, true);
		else 
			new_storage_ = (boost.shared_ptr_void*)buffer;
		var first = *(byte**)((byte*)buffer + 84);
		UninitializedCopySharedPtrs(first, first + *(uint*)((byte*)buffer + 88) * 8, new_storage_);
		return new_storage_; }

	/// <summary>
	/// Keys are equivalent when neither is less than the other under the same order as
	/// IsGroupKeyLess. Example: (0, 5) and (0, 7) are equivalent, while (1, 5) and (1, 7) are not.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreGroupKeysEquivalent(boost.signals2.detail.grouped_list_vr *comparer, std.signal_group_key *arg1, std.signal_group_key *arg2) { 	
		var l = *(int*)arg1;
		var r = *(int*)arg2;

		bool less;
		if (l != r) 
			less = l < r;
		else 
			less = l == 1 && *(int*)((byte*)arg1 + 8) < *(int*)((byte*)arg2 + 8);
		if (less) 
			return false;

		bool greater;
		if (r != l) 
			greater = r < l;
		else 
			greater = r == 1 && *(int*)((byte*)arg2 + 8) < *(int*)((byte*)arg1 + 8);
		return !greater; }

	/// <summary>
	/// Searches the string held by the lambda context for the whole pattern, starting at index 0.
	/// An empty pattern matches at 0 and gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ContainsPattern(kpm.ah.__l2.ContainsPatternLambda *context, std.wstring *pattern) { 	
		var text = *(std.wstring**)context;
		var length = *(uint*)((byte*)pattern + 16);
		var data = 8 <= *(uint*)((byte*)pattern + 20) ? *(char**)pattern : (char*)pattern;
		return Find(text, data, 0, length) != uint.MaxValue; }

	/// <summary>
	/// Uses the same which mapping as DestroySharedVariant and returns whether the tracked weak
	/// alternative has expired.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsTrackedObjectExpired(boost.void_weak_ptr_variant *x, boost.detail.variant.invoke_expired_visitor *visitor) { 	
		var which = *(int*)x;
		var w = which < 0 ? -1 - which : which;
		return IsWeakAlternativeExpired(which, w, visitor, (byte*)x + 4, default(boost.mpl.false_), default(boost.void_weak_ptr_variant.has_fallback_type_), null, null); }

	/// <summary>
	/// Appends n elements of 24 bytes each. The fast path fills spare capacity in place. The limit
	/// keeps n * 24 from overflowing uint; larger counts, or too little room, go to ReallocAppendWStrings.
	/// </summary>
	internal static unsafe void AppendElements(eka.types.vector_std_wstring *vector, eka.vector_detail.wstring_range_inserter *inserter, uint n) { 	
		if ((n <= 178956970)) { 	
			var last = *(std.wstring**)((byte*)vector + 4);
			var _Tempsize = n * 24;
			if ((uint)(*(byte**)((byte*)vector + 8) - (byte*)last) >= _Tempsize) { 	
				ConstructFromInserter(inserter, last, n);
				*(int*)((byte*)vector + 4) = *(int*)((byte*)vector + 4) + (int)_Tempsize;
				return; }
		}ReallocAppendWStrings(vector, inserter, n);
		return;}

	/// <summary>
	/// Logical alternative 0 is a plain shared pointer whose counter at offset 4 is released.
	/// Alternative 1 is destroyed as a foreign shared pointer. Any other value aborts the process.
	/// </summary>
	internal static unsafe void DestroySharedAlternative(int internal_which, int logical_which, boost.detail.variant.destroyer *visitor, void *storage, boost.mpl.false_ tag, boost.void_shared_ptr_variant.has_fallback_type_ no_backup_flag, boost.mpl.first_which *first, boost.detail.variant.shared_variant_step *last) { 

		switch (logical_which) { 	
		case 0:
		{ 	
			var count = *(uint*)((byte*)storage + 4);
			if (count != 0) 
				ReleaseUseReference(count);
			break; }
		case 1:
			DestroyForeignSharedPtr((boost.signals2.detail.foreign_void_shared_ptr*)storage, 0);
			break;
		default:
			abort();
			break;
		} }

	internal static unsafe std.group_key_ref *WrapPointer(std.group_key_ref *holder, std.signal_group_key *p) { 	
		*(std.signal_group_key**)holder = p;
		return holder; }

	/// <summary>
	/// These counted holders return null from every deleter query. Dispose deletes the grouped list
	/// whose pointer is at offset 12.
	/// </summary>
	internal static unsafe void *GetUntypedDeleter(boost.detail.sp_counted_impl_grouped_list_vr *holder) { 	
		return null; }

	internal static unsafe void *GetDeleter(boost.detail.sp_counted_impl_grouped_list_vr *holder, type_info *typeInfo) { 	
		return null; }

	internal static unsafe void *GetLocalDeleter(boost.detail.sp_counted_impl_grouped_list_vr *holder, type_info *typeInfo) { 	
		return null; }

	internal static unsafe void Dispose(boost.detail.sp_counted_impl_grouped_list_vr *holder) { 	
		DeleteGroupedList(*(boost.signals2.detail.grouped_list_vr**)((byte*)holder + 12)); }

	internal static unsafe void *GetUntypedDeleter(boost.detail.sp_counted_impl_grouped_list_vl *holder) { 	
		return null; }

	internal static unsafe void *GetDeleter(boost.detail.sp_counted_impl_grouped_list_vl *holder, type_info *typeInfo) { 	
		return null; }

	internal static unsafe void *GetLocalDeleter(boost.detail.sp_counted_impl_grouped_list_vl *holder, type_info *typeInfo) { 	
		return null; }

	internal static unsafe void Dispose(boost.detail.sp_counted_impl_grouped_list_vl *holder) { 	
		DeleteGroupedList(*(boost.signals2.detail.grouped_list_vl**)((byte*)holder + 12)); }

	internal static unsafe void EnableSharedFromThis(boost.shared_ptr_signals2_tg *ppx, boost.signals2.tg *p) { 

	}

	/// <summary>
	/// Copy-constructs n 24-byte strings, starting at the inserter's first element, into
	/// uninitialized memory at ptr.
	/// </summary>
	internal static unsafe void ConstructFromInserter(eka.vector_detail.wstring_range_inserter *inserter, std.wstring *ptr, uint n) { 	
		var first = *(int*)inserter;
		UninitializedCopyWStrings(first, (int)(n * 24) + first, ptr);
		return; }

	/// <summary>
	/// Destroys the connection list before freeing the 24-byte object. A null pointer is ignored.
	/// </summary>
	internal static unsafe void DeleteGroupedList(boost.signals2.detail.grouped_list_vl *x) { 	
		if (x != null) { 	
			DestroyConnectionList(x);
			delete(x, 24); } }

	internal static unsafe void DeleteGroupedList(boost.signals2.detail.grouped_list_vr *x) { 	
		if (x != null) { 	
			DestroyConnectionList(x);
			delete(x, 24); } }

	internal static unsafe std.uint_ptr_holder *WrapPointer(std.uint_ptr_holder *holder, uint *value) { 	
		*(uint**)holder = value;
		return holder; }

	internal static unsafe void *GetUntypedDeleter(boost.detail.aab *holder) { 	
		return null; }

	internal static unsafe void *GetDeleter(boost.detail.aab *holder, type_info *typeInfo) { 	
		return null; }

	internal static unsafe void *GetLocalDeleter(boost.detail.aab *holder, type_info *typeInfo) { 	
		return null; }

	/// <summary>
	/// Passes the word at offset 12 to CheckedDelete.
	/// </summary>
	internal static unsafe void Dispose(boost.detail.aab *holder) { 	
		CheckedDelete(*(int*)((byte*)holder + 12)); }

	internal static unsafe void *GetUntypedDeleter(boost.detail.aad *holder) { 	
		return null; }

	internal static unsafe void *GetDeleter(boost.detail.aad *holder, type_info *typeInfo) { 	
		return null; }

	internal static unsafe void *GetLocalDeleter(boost.detail.aad *holder, type_info *typeInfo) { 	
		return null; }

	internal static unsafe void *GetUntypedDeleter(boost.detail.sp_counted_impl_invocation_state_uw *holder) { 	
		return null; }

	internal static unsafe void *GetDeleter(boost.detail.sp_counted_impl_invocation_state_uw *holder, type_info *typeInfo) { 	
		return null; }
}
