/*
 * Provides native-layout helpers for a tray-menu UI that bridges to a managed entry point. The
 * helpers work on raw offsets into shared-pointer count blocks, signal group keys, wide and narrow
 * strings, vectors, tree maps and hash tables. Vectors are read as three words: first element, end
 * of used elements, and end of capacity. Clear keeps the buffer, Tidy frees it, and MoveConstruct
 * hands it over. Menus are built by appending to the handle held in a submenu's first word. Events
 * reach the UI thread as posted window messages, and a message loop waits and dispatches until
 * told to stop.
 */
using System.Runtime.InteropServices;


internal partial class Module1
{
	internal unsafe static void LockMutex(boost.signals2.detail.connection_body_vn* mutex)
	{
		// The critical section is found through the word at offset 28 of the connection body.
		// Every caller that locks through this must release the same section.
		Module1.EnterCriticalSection(*(int*)((int)mutex + 28));
	}

	internal unsafe static void ReleaseSharedCount(boost.wb* pointer)
	{
		// The second word of a shared pointer is its count block. Zero means the pointer owns
		// nothing, so nothing is released.
		uint counter = (uint)(*(int*)((int)pointer + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreGroupKeysEquivalent(boost.signals2.detail.grouped_list_vl* comparer, std.signal_group_key* left, std.signal_group_key* right)
	{
		// The first word of a key selects its kind. Only keys of kind 1 carry a group number at
		// offset 8, which breaks ties between keys of the same kind.
		int leftGroup = *(int*)left;
		int rightGroup = *(int*)right;
		bool leftIsLess;
		if (leftGroup != rightGroup)
		{
			leftIsLess = leftGroup < rightGroup;
		}
		else
		{
			leftIsLess = leftGroup == 1 && *(int*)((int)left + 8) < *(int*)((int)right + 8);
		}
		// Keys are equivalent when neither orders before the other. With both keys of kind 1
		// holding 5 and 5, neither test is true and the result is true. With kinds 0 and 2, the
		// left key is less and the result is false.
		if (leftIsLess)
		{
			return false;
		}
		bool rightIsLess;
		if (rightGroup != leftGroup)
		{
			rightIsLess = rightGroup < leftGroup;
		}
		else
		{
			rightIsLess = rightGroup == 1 && *(int*)((int)right + 8) < *(int*)((int)left + 8);
		}
		return !rightIsLess;
	}

	internal unsafe static void* GetUntypedDeleter(boost.detail.sp_counted_impl_process_guard* counted)
	{
		return null;
	}

	internal unsafe static void* GetDeleter(boost.detail.sp_counted_impl_process_guard* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetLocalDeleter(boost.detail.sp_counted_impl_process_guard* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void Dispose(boost.detail.sp_counted_impl_process_guard* counted)
	{
		// The guard pointer sits at offset 12 of the count block, after the count block's own
		// fields.
		Module1.DeleteDuplicateProcessGuard((kpm.product_helper.DuplicateProcessGuard*)(*(int*)((int)counted + 12)));
	}

	internal unsafe static void DeleteDuplicateProcessGuard(kpm.product_helper.DuplicateProcessGuard* guard)
	{
		if (guard != null)
		{
			// The guard's first word is a Win32 handle. It is closed before the 4-byte guard
			// object is freed.
			Module1.CloseHandle((void*)(*(int*)guard));
			Module1.delete(guard, 4u);
		}
	}

	internal unsafe static void EnableSharedFromThis(boost.shared_ptr_signals2_tj* ppx, boost.signals2.tj* p)
	{
	}

	internal unsafe static void* GetUntypedDeleter(boost.detail.sp_counted_impl_mapped_view* counted)
	{
		return null;
	}

	internal unsafe static void* GetDeleter(boost.detail.sp_counted_impl_mapped_view* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetLocalDeleter(boost.detail.sp_counted_impl_mapped_view* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void Dispose(boost.detail.sp_counted_impl_mapped_view* counted)
	{
		Module1.UnmapSharedBlock(*(int*)((int)counted + 12));
	}

	internal unsafe static void* GetUntypedDeleter(boost.detail.aae* counted)
	{
		return null;
	}

	internal unsafe static void* GetDeleter(boost.detail.aae* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetLocalDeleter(boost.detail.aae* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetStoredDeleter(boost.detail.aaj* counted)
	{
		// The stored deleter lives inline at offset 16 of the count block, so its address is
		// returned and not a copy.
		return (void*)((int)counted + 16);
	}

	internal unsafe static void VisitTrackedObjects(boost._bi.bvc* binder, boost.signals2.detail.tracked_objects_visitor* visitor)
	{
	}

	internal unsafe static void* GetUntypedDeleter(boost.detail.aap* counted)
	{
		return null;
	}

	internal unsafe static void* GetDeleter(boost.detail.aap* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetLocalDeleter(boost.detail.aap* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void Dispose(boost.detail.aap* counted)
	{
		// The owned object at offset 12 is freed with a size of 1 byte.
		Module1.delete((void*)(*(int*)((int)counted + 12)), 1u);
	}

	internal unsafe static void* GetUntypedDeleter(boost.detail.sp_counted_impl_signal_impl_uv* counted)
	{
		return null;
	}

	internal unsafe static void* GetDeleter(boost.detail.sp_counted_impl_signal_impl_uv* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetLocalDeleter(boost.detail.sp_counted_impl_signal_impl_uv* counted, type_info* type)
	{
		return null;
	}

	internal unsafe static void Dispose(boost.detail.sp_counted_impl_signal_impl_uv* counted)
	{
		// The signal implementation is deleted through DeleteSignalImpl, which ignores a null
		// pointer.
		Module1.DeleteSignalImpl((boost.signals2.detail.signal_impl_uv*)(*(int*)((int)counted + 12)));
	}

	internal unsafe static void FreeNode(std.signals2_ptr_map2* tree, std.signals2_ptr_map2_node* _Newnode)
	{
		// The node's value starts at offset 16, and the shared pointer sits 4 bytes into it. That
		// shared pointer's count block is released before the 28-byte node is freed, so the node
		// never outlives its reference.
		std.signals2_ptr_map2_value* value = (std.signals2_ptr_map2_value*)((int)_Newnode + 16);
		boost.shared_ptr_signals2_tj* counted = (boost.shared_ptr_signals2_tj*)((int)value + 4);
		uint counter = (uint)(*(int*)((int)counted + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
		Module1.Deallocate(_Newnode, 1u, 28u);
	}

	internal unsafe static void DeleteSignalImpl(boost.signals2.detail.signal_impl_uv* impl)
	{
		if (impl != null)
		{
			// The implementation's members are torn down before its 20-byte block is freed.
			Module1.DestroySignalImpl(impl);
			Module1.delete(impl, 20u);
		}
	}

	internal unsafe static void DeleteSignal(boost.signals2.vm* signal)
	{
		Module1.delete(signal, 1u);
	}

	internal unsafe static void RunMessageLoop(kpm.ui.MessageLoop* loop)
	{
		// The call has no handles and an infinite timeout, so it returns only for queued messages
		// or on WAIT_FAILED (uint.MaxValue).
		uint waitResult = Module1.MsgWaitForMultipleObjects(0u, null, 0, uint.MaxValue, 1535u);
		if (waitResult != uint.MaxValue)
		{
			// A result of 0 means messages are waiting. The loop then continues only while
			// DispatchPendingMessages returns true, and false ends the loop. Any other non-failure
			// result just waits again.
			while (waitResult != 0u || Module1.DispatchPendingMessages(loop))
			{
				waitResult = Module1.MsgWaitForMultipleObjects(0u, null, 0, uint.MaxValue, 1535u);
				if (waitResult == uint.MaxValue)
				{
					break;
				}
			}
		}
	}

	internal unsafe static uint ReverseFind(std.wstring* str, char* _Ptr, uint _Off, uint _Count)
	{
		// The string keeps its length at offset 16 and its capacity at offset 20.
		uint size = (uint)(*(int*)((int)str + 16));
		if (_Count == 0u)
		{
			// An empty needle matches at the requested offset, clamped to the length. With length
			// 4 and offset 9, the result is 4.
			if (_Off < size)
			{
				return _Off;
			}
			return size;
		}
		if (_Count <= size)
		{
			// The last position where the whole needle still fits. With length 10 and a needle of
			// 3, this is 7, so a start offset of 20 is clamped to 7.
			uint lastStart = size - _Count;
			uint position;
			if (_Off < lastStart)
			{
				position = _Off;
			}
			else
			{
				position = lastStart;
			}
			char* data;
			// A capacity of 8 or more means the characters are on the heap, reached through the
			// first word. Below that, they are stored inline in the string object.
			if (8u <= (uint)(*(int*)((int)str + 20)))
			{
				data = (char*)(*(int*)str);
			}
			else
			{
				data = (char*)str;
			}
			char* current = data + position;
			// The first character is checked before the full compare to skip most positions
			// cheaply. The scan moves backward and returns uint.MaxValue once position 0 has
			// failed.
			while (*current != *_Ptr || Module1.CompareWide(current, _Ptr, _Count) != 0)
			{
				if (current == data)
				{
					return uint.MaxValue;
				}
				current--;
			}
			return (uint)(current - data);
		}
		return uint.MaxValue;
	}

	internal unsafe static boost.algorithm.detail.first_finder_wchar* MakeSearchRange(boost.algorithm.detail.first_finder_wchar* range, g.search_wchar_array* Search)
	{
		g.search_wchar_array* terminator = Search;
		// The loop walks 2-byte characters to the zero terminator. An empty string leaves the
		// terminator equal to the start, so the range is empty.
		if (*(short*)Search != 0)
		{
			do
			{
				terminator = (g.search_wchar_array*)((int)terminator + 2);
			}
			while (*(short*)terminator != 0);
		}
		// The byte distance is halved and doubled again so the end lands on a whole character. For
		// "ab" the terminator is at +4, giving an end of Search+4.
		g.search_wchar_array* end = (g.search_wchar_array*)(((int)terminator - (int)Search >> 1) * 2 + (int)Search);
		*(int*)range = (int)Search;
		*(int*)((int)range + 4) = (int)end;
		return range;
	}

	internal unsafe static boost.algorithm.detail.const_formatter_wchar* MakeFormatRange(boost.algorithm.detail.const_formatter_wchar* range, g.format_wchar_array* Format)
	{
		g.format_wchar_array* terminator = Format;
		if (*(short*)Format != 0)
		{
			do
			{
				terminator = (g.format_wchar_array*)((int)terminator + 2);
			}
			while (*(short*)terminator != 0);
		}
		*(int*)range = (int)Format;
		*(int*)((int)range + 4) = ((int)terminator - (int)Format >> 1) * 2 + (int)Format;
		return range;
	}

	internal unsafe static void Destroy(std.bvt* buffer)
	{
	}

	internal unsafe static void Destroy(std.bvu* stream)
	{
	}

	internal unsafe static void Destroy(std.bwb* value)
	{
	}

	internal unsafe static void ReleaseBuffer(std.eight_byte_block_owner* buffer)
	{
		// The 8-byte block is freed and the owner's pointer is zeroed, so a second release passes
		// null.
		Module1.Deallocate((void*)(*(int*)buffer), 1u, 8u);
		*(int*)buffer = 0;
	}

	internal unsafe static void DecrementNesting(std.nesting_depth_state* state)
	{
		*(int*)((int)state + 16) = *(int*)((int)state + 16) + -1;
		if (*(int*)((int)state + 16) == 0)
		{
			*(int*)((int)state + 12) = 0;
		}
	}

	internal unsafe static void Destroy(boost.range_detail.bvy*** range)
	{
	}

	internal unsafe static void DecrementNestingAndCount(std.nesting_depth_state* state)
	{
		*(int*)((int)state + 16) = *(int*)((int)state + 16) + -1;
		if (*(int*)((int)state + 16) == 0)
		{
			*(int*)((int)state + 12) = 0;
			return;
		}
		*(int*)((int)state + 12) = *(int*)((int)state + 12) + 1;
	}

	internal unsafe static std.wstring_mutable_iterator* Copy(std.wstring_mutable_iterator* result, std.wstring_mutable_iterator _First, std.wstring_mutable_iterator _Last, std.wstring_mutable_iterator _Dest)
	{
		Module1.CopyCharsUnchecked(result, _First, _Last, _Dest);
		return result;
	}

	internal unsafe static void AppendRange(std.wstring* str, std.wchar_append_iterator _First, std.wchar_append_iterator _Last, std.forward_iterator_tag tag)
	{
		// The full character count is reserved up front, so the per-character appends that follow
		// do not reallocate along the way.
		uint newsize = (uint)Module1.CharDistance(_First, _Last);
		Module1.ReserveWString(str, newsize);
		Module1.AppendEachChar(str, _First, _Last, default(std.input_iterator_tag));
	}

	internal unsafe static char** CopyPointers(char** _First, char** _Last, char** _Dest)
	{
		// Lengths are in bytes. memmove tolerates overlapping source and destination, and the
		// return value is one past the last copied slot. For example, 3 pointers move 12 bytes and
		// return _Dest+12.
		uint byteCount = (uint)((int)_Last - (int)_First);
		Module1.memmove(_Dest, _First, byteCount);
		return (char**)(byteCount + (uint)_Dest);
	}

	internal unsafe static kpm.ui.tray.Submenu* AddItem(kpm.ui.tray.Submenu* menu, uint navigationTarget, char* localizedString, [MarshalAs(UnmanagedType.U1)] bool enabled)
	{
		if (enabled)
		{
			Module1.AppendMenuW(*(int*)menu, 0u, navigationTarget, localizedString);
			return menu;
		}
		// The disabled branch passes flag 1 and command id 0 in place of the navigation target, so
		// the entry carries no target.
		Module1.AppendMenuW(*(int*)menu, 1u, 0u, localizedString);
		return menu;
	}

	internal unsafe static kpm.ui.tray.Submenu* AddSeparator(kpm.ui.tray.Submenu* menu)
	{
		// Flag 2048 with a null string appends a separator line and no command.
		Module1.AppendMenuW(*(int*)menu, 2048u, 0u, null);
		return menu;
	}

	internal unsafe static kpm.ui.tray.PopupMenu* ConstructPopupMenu(kpm.ui.tray.PopupMenu* menu, kpm.ui.tray.Localizer* localizer)
	{
		// A new popup menu handle is created and set up through ConstructSubmenu, so a popup menu
		// is laid out as a submenu, with its handle in the first word.
		Module1.ConstructSubmenu((kpm.ui.tray.Submenu*)menu, Module1.CreatePopupMenu(), localizer);
		return menu;
	}

	internal unsafe static uint ShowPopupMenu(kpm.ui.tray.PopupMenu* menu, int x, int y, HWND__* parentWindow)
	{
		// The tracking result is passed back as the chosen command value, and 0 comes back when
		// nothing is picked.
		return (uint)Module1.TrackPopupMenu(*(int*)menu, 384u, x, y, 0, parentWindow, null);
	}

	internal unsafe static void Clear(std.vector_submenu* vector)
	{
		kpm.ui.tray.Submenu* first = (kpm.ui.tray.Submenu*)(*(int*)vector);
		kpm.ui.tray.Submenu* last = (kpm.ui.tray.Submenu*)(*(int*)((int)vector + 4));
		kpm.ui.tray.Submenu* current = first;
		if (current != last)
		{
			// Submenus are 44 bytes each. Each one is destroyed in place, without freeing the
			// buffer.
			do
			{
				Module1.DestroySubmenu(current, 0u);
				current = (kpm.ui.tray.Submenu*)((int)current + 44);
			}
			while (current != last);
		}
		*(int*)((int)vector + 4) = *(int*)vector;
	}

	internal unsafe static std.vector_submenu_iterator* GetEnd(std.vector_submenu* vector, std.vector_submenu_iterator* iterator)
	{
		*(int*)iterator = *(int*)((int)vector + 4);
		return iterator;
	}

	internal unsafe static std.vector_submenu_iterator* GetBegin(std.vector_submenu* vector, std.vector_submenu_iterator* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal unsafe static void PushBack(std.vector_submenu* vector, kpm.ui.tray.Submenu* _Val)
	{
		uint last = (uint)(*(int*)((int)vector + 4));
		// The value may point into this vector's own storage. Growing can move that storage, so
		// its index is saved first and the source is found again after growth.
		if ((uint)_Val < last && (uint)(*(int*)vector) <= (uint)_Val)
		{
			// Element size is 44 bytes. For a value 88 bytes past the start, the index is 2.
			uint index = (uint)(((int)_Val - *(int*)vector) / 44);
			// The end reaching the capacity word at offset 8 means the vector is full and must
			// grow by at least one element.
			if ((int)last == *(int*)((int)vector + 8))
			{
				Module1.GrowSubmenuVector(vector, 1u);
			}
			kpm.ui.tray.Submenu* slot = (kpm.ui.tray.Submenu*)(*(int*)((int)vector + 4));
			// The new element is built in the raw slot just past the end, and the end then
			// advances by one 44-byte element.
			if (slot != null)
			{
				Module1.CopySubmenu(slot, (kpm.ui.tray.Submenu*)((int)(index * 44u) + *(int*)vector));
			}
			*(int*)((int)vector + 4) = *(int*)((int)vector + 4) + 44;
			return;
		}
		if ((int)last == *(int*)((int)vector + 8))
		{
			Module1.GrowSubmenuVector(vector, 1u);
		}
		kpm.ui.tray.Submenu* destination = (kpm.ui.tray.Submenu*)(*(int*)((int)vector + 4));
		if (destination != null)
		{
			Module1.CopySubmenu(destination, _Val);
		}
		*(int*)((int)vector + 4) = *(int*)((int)vector + 4) + 44;
	}

	internal unsafe static std.mapped_dword_iterator* GetEnd(std.mapped_dword_vector* vector, std.mapped_dword_iterator* iterator)
	{
		*(int*)iterator = *(int*)((int)vector + 4);
		return iterator;
	}

	internal unsafe static std.mapped_dword_iterator* GetBegin(std.mapped_dword_vector* vector, std.mapped_dword_iterator* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal unsafe static void Destroy(std.mapped_dword_vector* vector)
	{
		Module1.Tidy(vector);
	}

	internal unsafe static std.dword_element_iterator* GetEnd(std.dword_element_vector* vector, std.dword_element_iterator* iterator)
	{
		*(int*)iterator = *(int*)((int)vector + 4);
		return iterator;
	}

	internal unsafe static std.dword_element_iterator* GetBegin(std.dword_element_vector* vector, std.dword_element_iterator* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal unsafe static void Destroy(std.dword_element_vector* vector)
	{
		Module1.Tidy(vector);
	}

	internal unsafe static void Tidy(std.vector_submenu* vector)
	{
		// A null start means no buffer was ever allocated, or it was handed off by MoveConstruct,
		// so there is nothing to free.
		uint first = (uint)(*(int*)vector);
		if (first != 0u)
		{
			kpm.ui.tray.Submenu* last = (kpm.ui.tray.Submenu*)(*(int*)((int)vector + 4));
			kpm.ui.tray.Submenu* current = (kpm.ui.tray.Submenu*)first;
			if (current != last)
			{
				do
				{
					Module1.DestroySubmenu(current, 0u);
					current = (kpm.ui.tray.Submenu*)((int)current + 44);
				}
				while (current != last);
			}
			first = (uint)(*(int*)vector);
			// The capacity in elements comes from the capacity word. For example, 440 bytes past
			// the start gives 10 slots of 44 bytes to return.
			Module1.Deallocate((void*)first, (uint)((*(int*)((int)vector + 8) - (int)first) / 44), 44u);
			*(int*)vector = 0;
			*(int*)((int)vector + 4) = 0;
			*(int*)((int)vector + 8) = 0;
		}
	}

	internal unsafe static void Tidy(std.mapped_dword_vector* vector)
	{
		uint first = (uint)(*(int*)vector);
		if (first != 0u)
		{
			// Elements here are 4-byte words, so the capacity in bytes shifted right by 2 gives
			// the slot count.
			Module1.Deallocate((void*)first, (uint)((int)((uint)(*(int*)((int)vector + 8)) - first) >> 2), 4u);
			*(int*)vector = 0;
			*(int*)((int)vector + 4) = 0;
			*(int*)((int)vector + 8) = 0;
		}
	}

	internal unsafe static void Tidy(std.dword_element_vector* vector)
	{
		uint first = (uint)(*(int*)vector);
		if (first != 0u)
		{
			Module1.Deallocate((void*)first, (uint)((int)((uint)(*(int*)((int)vector + 8)) - first) >> 2), 4u);
			*(int*)vector = 0;
			*(int*)((int)vector + 4) = 0;
			*(int*)((int)vector + 8) = 0;
		}
	}

	internal unsafe static std.vector_submenu* MoveConstruct(std.vector_submenu* vector, std.vector_submenu* _Right)
	{
		*(int*)vector = *(int*)_Right;
		*(int*)((int)vector + 4) = *(int*)((int)_Right + 4);
		*(int*)((int)vector + 8) = *(int*)((int)_Right + 8);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
		*(int*)((int)_Right + 8) = 0;
		return vector;
	}

	internal unsafe static std.mapped_dword_vector* MoveConstruct(std.mapped_dword_vector* vector, std.mapped_dword_vector* _Right)
	{
		*(int*)vector = *(int*)_Right;
		*(int*)((int)vector + 4) = *(int*)((int)_Right + 4);
		*(int*)((int)vector + 8) = *(int*)((int)_Right + 8);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
		*(int*)((int)_Right + 8) = 0;
		return vector;
	}

	internal unsafe static std.dword_element_vector* MoveConstruct(std.dword_element_vector* vector, std.dword_element_vector* _Right)
	{
		*(int*)vector = *(int*)_Right;
		*(int*)((int)vector + 4) = *(int*)((int)_Right + 4);
		*(int*)((int)vector + 8) = *(int*)((int)_Right + 8);
		*(int*)_Right = 0;
		*(int*)((int)_Right + 4) = 0;
		*(int*)((int)_Right + 8) = 0;
		return vector;
	}

	internal unsafe static HICON__** CopyPointers(HICON__** _First, HICON__** _Last, HICON__** _Dest)
	{
		uint byteCount = (uint)((int)_Last - (int)_First);
		Module1.memmove(_Dest, _First, byteCount);
		return (HICON__**)(byteCount + (uint)_Dest);
	}

	internal unsafe static HBITMAP__** CopyPointers(HBITMAP__** _First, HBITMAP__** _Last, HBITMAP__** _Dest)
	{
		uint byteCount = (uint)((int)_Last - (int)_First);
		Module1.memmove(_Dest, _First, byteCount);
		return (HBITMAP__**)(byteCount + (uint)_Dest);
	}

	internal unsafe static void ReleaseSharedCount(boost.rd* pointer)
	{
		uint counter = (uint)(*(int*)((int)pointer + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CanShowMenu(kpm.ui.tray.TrayIcon* trayIcon)
	{
		return true;
	}

	internal unsafe static void FillMenu(kpm.ui.tray.TrayIcon* trayIcon, kpm.ui.tray.Submenu* menu)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HandleMenuCommand(kpm.ui.tray.TrayIcon* trayIcon, uint result)
	{
		return false;
	}

	internal unsafe static int GetIconSize(kpm.ui.tray.TrayIcon* trayIcon)
	{
		HWND__* desktopWindow = Module1.GetDesktopWindow();
		HDC__* dc = Module1.GetDC(desktopWindow);
		// Device capability 90 is read from the desktop DC, and the DC is released before the
		// result is used. A reading of 120, for example, is above 96 and selects 32-pixel icons.
		bool flag = Module1.GetDeviceCaps(dc, 90) > 96;
		Module1.ReleaseDC(desktopWindow, dc);
		if (flag)
		{
			return 32;
		}
		// Below that reading, the byte flag at offset 85 chooses 13 pixels over 16.
		if (*(byte*)((int)trayIcon + 85) != 0)
		{
			return 13;
		}
		return 16;
	}

	internal unsafe static void UpdateIcon(kpm.ui.tray.TrayIcon* trayIcon)
	{
		// Only when the byte at offset 84 is set is the icon removed and added again, so that it
		// picks up new state. Otherwise the call does nothing.
		if (*(byte*)((int)trayIcon + 84) != 0)
		{
			Module1.RemoveTrayIcon(trayIcon);
			Module1.AddTrayIcon(trayIcon);
		}
	}

	internal unsafe static std.dword_vector_map_iterator* GetBegin(std.dword_vector_map* container, std.dword_vector_map_iterator* iterator)
	{
		*(int*)iterator = *(int*)container;
		return iterator;
	}

	internal unsafe static std.list_32byte_nodes* Construct(std.list_32byte_nodes* list)
	{
		*(int*)list = 0;
		*(int*)((int)list + 4) = 0;
		*(int*)list = (int)Module1.BuyListHead((std.list_32byte_nodes_base*)list);
		return list;
	}

	internal unsafe static std.bww* GetBegin(std.boc* container, std.bww* iterator)
	{
		*(int*)iterator = *(int*)container;
		return iterator;
	}

	internal unsafe static void FreeSentinel(std.bxb* container)
	{
		// Frees the 32-byte head node held in the first word. The other nodes are not touched.
		Module1.Deallocate((void*)(*(int*)container), 1u, 32u);
	}

	internal unsafe static void FreeSentinel(std.list_32byte_nodes_base* container)
	{
		Module1.Deallocate((void*)(*(int*)container), 1u, 32u);
	}

	internal unsafe static std.string_hash_list_base* Construct(std.string_hash_list_base* map)
	{
		*(int*)map = 0;
		*(int*)((int)map + 4) = 0;
		*(int*)map = (int)Module1.BuyHashListNode(map, 0, 0);
		return map;
	}

	internal unsafe static void EraseSubtree(std.dword_vector_map* tree, std.dword_vector_map_node* _Rootnode)
	{
		std.dword_vector_map_node* next = _Rootnode;
		// The byte at offset 13 marks the sentinel node, which ends the walk. Right subtrees
		// (offset 8) are erased by recursion, while the left chain (offset 0) is followed in a
		// loop, which keeps recursion depth to one path.
		if (*(sbyte*)((int)_Rootnode + 13) == 0)
		{
			do
			{
				Module1.EraseSubtree(tree, (std.dword_vector_map_node*)(*(int*)((int)next + 8)));
				next = (std.dword_vector_map_node*)(*(int*)next);
				// The value starts at offset 16. Its mapped vector, 4 bytes in, is freed before
				// the 32-byte node itself.
				std.dword_vector_map_value* value = (std.dword_vector_map_value*)((int)_Rootnode + 16);
				Module1.Tidy((std.mapped_dword_vector*)((int)value + 4));
				Module1.Deallocate(_Rootnode, 1u, 32u);
				_Rootnode = next;
			}
			while (*(sbyte*)((int)next + 13) == 0);
		}
	}

	internal unsafe static std.bxj* MakeIterator(std.bxj* iterator, int* node)
	{
		*(int*)iterator = (int)node;
		return iterator;
	}

	internal unsafe static void FreeNode(std.dword_vector_map* tree, std.dword_vector_map_node* _Newnode)
	{
		std.dword_vector_map_value* value = (std.dword_vector_map_value*)((int)_Newnode + 16);
		Module1.Tidy((std.mapped_dword_vector*)((int)value + 4));
		Module1.Deallocate(_Newnode, 1u, 32u);
	}

	internal unsafe static void VisitTrackedObjects(boost._bi.bwt* binder, boost.signals2.detail.tracked_objects_visitor* visitor)
	{
	}

	internal unsafe static void VisitTrackedObjects(boost._bi.bwu* binder, boost.signals2.detail.tracked_objects_visitor* visitor)
	{
	}

	internal unsafe static void ReleaseSharedCount(boost.bjm* pointer)
	{
		uint counter = (uint)(*(int*)((int)pointer + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
	}

	internal unsafe static void ReleaseSharedCount(boost.bjn* pointer)
	{
		uint counter = (uint)(*(int*)((int)pointer + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
	}

	internal unsafe static void ReleaseSharedCount(boost.bjo* pointer)
	{
		uint counter = (uint)(*(int*)((int)pointer + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
	}

	internal unsafe static void ReleaseSharedCount(boost.bjp* pointer)
	{
		uint counter = (uint)(*(int*)((int)pointer + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
	}

	internal unsafe static void PushBack(std.wstring_vector* vector, std.wstring* _Val)
	{
		int last = *(int*)((int)vector + 4);
		// This is the same self-aliasing guard as the submenu PushBack, with 24-byte string
		// elements.
		if ((uint)_Val < (uint)last && (uint)(*(int*)vector) <= (uint)_Val)
		{
			int index = ((int)_Val - *(int*)vector) / 24;
			if (last == *(int*)((int)vector + 8))
			{
				Module1.GrowWStringVector(vector, 1u);
			}
			std.wstring* slot = (std.wstring*)(*(int*)((int)vector + 4));
			std.wstring* source = (std.wstring*)(index * 24 + *(int*)vector);
			if (slot != null)
			{
				// If copying into the raw slot throws, the slot is released and the exception is
				// passed on, and the end word is never advanced.
				try
				{
					Module1.CopyConstructWString(slot, source);
				}
				catch
				{
					Module1.delete(slot, slot);
					throw;
				}
			}
			*(int*)((int)vector + 4) = *(int*)((int)vector + 4) + 24;
			return;
		}
		if (last == *(int*)((int)vector + 8))
		{
			Module1.GrowWStringVector(vector, 1u);
		}
		// For a value from outside the vector, the string is copy-constructed straight into the
		// slot past the end.
		Module1.ConstructWStringCopy((std.wstring_allocator*)vector, *(int*)((int)vector + 4), _Val);
		*(int*)((int)vector + 4) = *(int*)((int)vector + 4) + 24;
	}

	internal unsafe static void Clear(std.vector_recent_account_data* vector)
	{
		kpm.ui.tray.RecentAccountData* first = (kpm.ui.tray.RecentAccountData*)(*(int*)vector);
		kpm.ui.tray.RecentAccountData* last = (kpm.ui.tray.RecentAccountData*)(*(int*)((int)vector + 4));
		kpm.ui.tray.RecentAccountData* current = first;
		if (current != last)
		{
			do
			{
				Module1.DestroyRecentAccountData(current, 0u);
				// Recent account entries are 52 bytes apart.
				current = (kpm.ui.tray.RecentAccountData*)((int)current + 52);
			}
			while (current != last);
		}
		*(int*)((int)vector + 4) = *(int*)vector;
	}

	internal unsafe static std.recent_account_iterator* GetEnd(std.vector_recent_account_data* vector, std.recent_account_iterator* iterator)
	{
		*(int*)iterator = *(int*)((int)vector + 4);
		return iterator;
	}

	internal unsafe static std.recent_account_iterator* GetBegin(std.vector_recent_account_data* vector, std.recent_account_iterator* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal unsafe static void Destroy(std.vector_recent_account_data* vector)
	{
		Module1.Tidy(vector);
	}

	internal unsafe static std.recent_account_vector_iterator* GetEnd(std.bks* vector, std.recent_account_vector_iterator* iterator)
	{
		*(int*)iterator = *(int*)((int)vector + 4);
		return iterator;
	}

	internal unsafe static std.recent_account_vector_iterator* GetBegin(std.bks* vector, std.recent_account_vector_iterator* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal unsafe static void Destroy(std.bks* vector)
	{
		Module1.DestroyRecentAccountVector(vector);
	}

	internal unsafe static void Tidy(std.vector_recent_account_data* vector)
	{
		uint first = (uint)(*(int*)vector);
		if (first != 0u)
		{
			kpm.ui.tray.RecentAccountData* last = (kpm.ui.tray.RecentAccountData*)(*(int*)((int)vector + 4));
			kpm.ui.tray.RecentAccountData* current = (kpm.ui.tray.RecentAccountData*)first;
			if (current != last)
			{
				do
				{
					Module1.DestroyRecentAccountData(current, 0u);
					current = (kpm.ui.tray.RecentAccountData*)((int)current + 52);
				}
				while (current != last);
			}
			first = (uint)(*(int*)vector);
			// The capacity in elements is the capacity word's byte distance divided by 52.
			Module1.Deallocate((void*)first, (uint)((*(int*)((int)vector + 8) - (int)first) / 52), 52u);
			*(int*)vector = 0;
			*(int*)((int)vector + 4) = 0;
			*(int*)((int)vector + 8) = 0;
		}
	}

	internal unsafe static std.vector_submenu_const_iterator* GetEnd(std.vector_submenu* vector, std.vector_submenu_const_iterator* iterator)
	{
		*(int*)iterator = *(int*)((int)vector + 4);
		return iterator;
	}

	internal unsafe static std.vector_submenu_const_iterator* GetBegin(std.vector_submenu* vector, std.vector_submenu_const_iterator* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal unsafe static std.mapped_dword_const_iterator* GetEnd(std.mapped_dword_vector* vector, std.mapped_dword_const_iterator* iterator)
	{
		*(int*)iterator = *(int*)((int)vector + 4);
		return iterator;
	}

	internal unsafe static std.mapped_dword_const_iterator* GetBegin(std.mapped_dword_vector* vector, std.mapped_dword_const_iterator* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal unsafe static std.dword_element_const_iterator* GetEnd(std.dword_element_vector* vector, std.dword_element_const_iterator* iterator)
	{
		*(int*)iterator = *(int*)((int)vector + 4);
		return iterator;
	}

	internal unsafe static std.dword_element_const_iterator* GetBegin(std.dword_element_vector* vector, std.dword_element_const_iterator* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal unsafe static std.narrow_string_iterator* GetEnd(std.narrow_string* str, std.narrow_string_iterator* iterator)
	{
		sbyte* data;
		// Narrow strings keep inline storage below a capacity of 16. The end is the data pointer
		// plus the length word at offset 16.
		if (16u <= (uint)(*(int*)((int)str + 20)))
		{
			data = (sbyte*)(*(int*)str);
		}
		else
		{
			data = (sbyte*)str;
		}
		*(int*)iterator = *(int*)((int)str + 16) + (int)data;
		return iterator;
	}

	internal unsafe static void FreeBuffers(std.numpunct* owner)
	{
		// Frees the three buffers held at offsets 8, 16 and 20 of the numpunct object.
		Module1.free((void*)(*(int*)((int)owner + 8)));
		Module1.free((void*)(*(int*)((int)owner + 16)));
		Module1.free((void*)(*(int*)((int)owner + 20)));
	}

	internal unsafe static int GetKnownFolderPath(_GUID* id, int csidl, eka.types.basic_string_wchar* path)
	{
		int result = Module1.GetShellFolderPath(id, csidl, path);
		// Failure codes from the shell lookup are returned unchanged.
		if (result < 0)
		{
			return result;
		}
		// A path without a drive root is rejected with its own error code, even when the lookup
		// succeeded.
		if (!Module1.HasDriveRoot(path))
		{
			return -2147417847;
		}
		// The path is given a trailing separator, so callers can append names directly.
		Module1.EnsureTrailingSeparator(path, 2u, '\0');
		return 0;
	}

	internal unsafe static int GetStartImagePath(eka.types.basic_string_wchar* path)
	{
		return Module1.QueryStartImagePath(path, default(eka.windows.filesystem.detail.GetStartImagePathImpl));
	}

	internal unsafe static int GetStartDirectory(eka.types.basic_string_wchar* path)
	{
		return Module1.QueryStartDirectory(path, default(eka.windows.filesystem.detail.GetStartDirectoryImpl));
	}

	internal unsafe static void Destroy(std.string_hash_map* map)
	{
		Module1.DestroyHashSet((std.string_hash_table*)map);
	}

	internal unsafe static std.array_208_bytes_iterator* GetEnd(std.array_208_bytes* container, std.array_208_bytes_iterator* iterator)
	{
		*(int*)iterator = (int)container + 208;
		return iterator;
	}

	internal unsafe static std.array_208_bytes_iterator* GetBegin(std.array_208_bytes* container, std.array_208_bytes_iterator* iterator)
	{
		*(int*)iterator = (int)container;
		return iterator;
	}

	internal unsafe static void Destroy(std.string_hash_buckets* vector)
	{
		Module1.Tidy(vector);
	}

	internal unsafe static std.bxw* GetBegin(std.byh* container, std.bxw* iterator)
	{
		*(int*)iterator = *(int*)container;
		return iterator;
	}

	internal unsafe static void FreeSentinel(std.string_hash_list* list)
	{
		// The hash list's head node is 72 bytes, the same size as its other nodes.
		Module1.Deallocate((void*)(*(int*)list), 1u, 72u);
	}

	internal unsafe static void Tidy(std.string_hash_buckets* vector)
	{
		uint first = (uint)(*(int*)vector);
		if (first != 0u)
		{
			Module1.Deallocate((void*)first, (uint)((int)((uint)(*(int*)((int)vector + 8)) - first) >> 2), 4u);
			*(int*)vector = 0;
			*(int*)((int)vector + 4) = 0;
			*(int*)((int)vector + 8) = 0;
		}
	}

	internal unsafe static std.string_hash_bucket_iterator* GetBegin(std.string_hash_buckets* vector, std.string_hash_bucket_iterator* iterator)
	{
		*(int*)iterator = *(int*)vector;
		return iterator;
	}

	internal unsafe static void FreeNode(std.string_hash_list* list, std.string_hash_node* _Pnode)
	{
		// The stored value sits 8 bytes into the node, after the link words, and is destroyed
		// before the 72-byte node is freed.
		Module1.DestroyHashValue((std.string_hash_value*)((int)_Pnode + 8));
		Module1.Deallocate(_Pnode, 1u, 72u);
	}

	internal unsafe static void CheckGrow(std.string_hash_table* hashSet)
	{
		uint buckets = (uint)(*(int*)((int)hashSet + 28));
		// The float at offset 0 is the maximum load, the word at offset 8 is the element count,
		// and the word at offset 28 is the bucket count. Growth happens when count divided by
		// buckets exceeds the maximum load. For example, 9 elements in 8 buckets gives 1.125,
		// which passes a limit of 1.0.
		if (*(float*)hashSet < (uint)(*(int*)((int)hashSet + 8)) / (float)buckets)
		{
			uint newBuckets = buckets;
			// Small tables grow eightfold and larger ones double. For example, 64 buckets become
			// 512, and 512 become 1024. At 536870911 or more, the count is left as is.
			if (newBuckets < 512u)
			{
				newBuckets <<= 3;
			}
			else if (newBuckets < 536870911u)
			{
				newBuckets <<= 1;
			}
			Module1.InitBuckets(hashSet, newBuckets);
			// After the buckets are resized, existing nodes are put back into the new buckets.
			Module1.ReinsertNodes(hashSet);
		}
	}

	internal unsafe static eka.types.basic_string_wchar* RemoveTrailingSeparator(eka.types.basic_string_wchar* path)
	{
		if (Module1.EndsWithSeparator(path))
		{
			// For lengths below 2^30, the shift pair just removes bit 31 from the length word. For
			// example, "C:\dir\" has length 7 and is cut to 6.
			Module1.SetStringLength(path, (uint)((*(int*)((int)path + 4) << 1 >> 1) - 1));
		}
		return path;
	}

	internal unsafe static std.bxu* UninitializedCopy(std.bxu* _First, std.bxu* _Last, std.bxu* _Dest, std.byo* _Al)
	{
		return Module1.UninitializedCopyTrivial(_First, _Last, _Dest, _Al, default(std._General_ptr_iterator_tag), default(std._Any_tag));
	}

	internal unsafe static uint HashString(eka.types.basic_string_wchar* s)
	{
		uint length = (uint)(*(int*)((int)s + 4));
		// The length counts 2-byte characters, so it is doubled to give the byte count hashed. For
		// example, 5 characters hash 10 bytes.
		return Module1.MurmurHash2(*(int*)s, length << 1, 3339675911u);
	}

	internal unsafe static void DestroyRefCounter(eka.detail.RefCounter* counter)
	{
	}

	internal unsafe static void RegisterModuleClasses(kpm.EkaModuleLoader* loader, eka.types.basic_string_wchar* name, uint proxyStabClsId, uint structsClsId)
	{
		// A zero class id means that class is not provided, and its registration is skipped.
		if (proxyStabClsId != 0u)
		{
			Module1.RegisterProxyStubClass(loader, proxyStabClsId, name);
		}
		if (structsClsId != 0u)
		{
			Module1.RegisterStructsClass(loader, structsClsId, name);
		}
	}

	internal unsafe static void PublishProcessEvent(kpm.ui.NativeProcessEventPublisher* publisher)
	{
		// The window handle sits at offset 4 of the publisher. The posted id lies in the WM_APP
		// range and carries no parameters.
		Module1.PostMessageW(*(int*)((int)publisher + 4), 32772u, 0u, 0);
	}

	internal unsafe static void PublishProcessExited(kpm.ui.NativeProcessEventPublisher* publisher, int exitCode)
	{
		// The exit code travels in wParam, so the receiving window can read it from the message.
		Module1.PostMessageW(*(int*)((int)publisher + 4), 32770u, (uint)exitCode, 0);
	}

	internal unsafe static void ReleaseSharedCount(boost.byv* pointer)
	{
		uint counter = (uint)(*(int*)((int)pointer + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
	}

	internal unsafe static void ReleaseSharedCount(boost.byw* pointer)
	{
		uint counter = (uint)(*(int*)((int)pointer + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
	}

	internal unsafe static void PublishDatabaseEvent(kpm.ui.NativeDatabaseEventPublisher* publisher)
	{
		// Database events are posted to the publisher's window at offset 4, using their own ids in
		// the WM_APP range.
		Module1.PostMessageW(*(int*)((int)publisher + 4), 32776u, 0u, 0);
	}

	internal unsafe static void PublishDatabaseStateEvent(kpm.ui.NativeDatabaseEventPublisher* publisher)
	{
		Module1.PostMessageW(*(int*)((int)publisher + 4), 32777u, 0u, 0);
	}

	internal unsafe static void ReleaseSharedCount(boost.byx* pointer)
	{
		uint counter = (uint)(*(int*)((int)pointer + 4));
		if (counter != 0u)
		{
			Module1.ReleaseUseReference(counter);
		}
	}

	internal unsafe static void VerifyReleased(eka.windows.qu* holder)
	{
		if (*(int*)holder != 0)
		{
			Module1.HResultFromWin32(0u);
		}
	}

	internal unsafe static void VerifyReleased(eka.qt* holder)
	{
		if (*(int*)holder != 0)
		{
			Module1.HResultFromWin32(0u);
		}
	}

	internal unsafe static int Shutdown(kpm.ui.NewUiProviderImpl* provider)
	{
		// The managed entry point does the work, and 0 is returned to the native caller
		// regardless.
		NorveVia.Kpm.UI.EntryPoint.Shutdown();
		return 0;
	}

	internal unsafe static int ConfigureTracer(kpm.ui.NewUiProviderImpl* provider, NorveVia.UI.Common.Eka.ITracer tracer)
	{
		NorveVia.Kpm.UI.EntryPoint.ConfigureTracer(tracer);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasUnsavedChanges(kpm.ui.NewUiProviderImpl* provider)
	{
		// The answer comes straight from the managed entry point.
		return NorveVia.Kpm.UI.EntryPoint.HasUnsavedChanges();
	}
}
