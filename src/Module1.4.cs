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
	internal unsafe static void* msd([In] boost.detail.aag* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void mse([In] boost.detail.aag* self)
	{
		mth(*(boost.signals2.detail.uw.invocation_state**)((IntPtr)self + 12));
	}

	internal unsafe static void* msf([In] boost.detail.aah* self)
	{
		return null;
	}

	internal unsafe static void* msh([In] boost.detail.aah* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void* msi([In] boost.detail.aah* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void msj([In] boost.detail.aah* self)
	{
		mtg(*(boost.signals2.detail.uv.invocation_state**)((IntPtr)self + 12));
	}

	internal unsafe static void* msk([In] boost.detail.aai* self)
	{
		return (void*)((IntPtr)self + 16);
	}

	internal unsafe static void mso([In] agz* self)
	{
		uint buffer = (uint)(*(int*)self);
		if (buffer != 0u)
		{
			mvt(buffer, *(int*)((IntPtr)self + 4));
		}
	}

	internal unsafe static void msq([In] pw* self, [In] xk* _Newnode)
	{
		kwb((void*)_Newnode, 1u, 32u);
	}

	internal unsafe static void msr([In] pz* self, [In] xi* _Newnode)
	{
		kwb((void*)_Newnode, 1u, 32u);
	}

	internal unsafe static void mte([In] boost._bi.ago* self, [In] boost.signals2.detail.tracked_objects_visitor* v)
	{
	}

	internal unsafe static void mtf([In] boost._bi.agp* self, [In] boost.signals2.detail.tracked_objects_visitor* v)
	{
	}

	/// <summary>
	/// Null is allowed. The object is destroyed before its 16 bytes are freed.
	/// </summary>
	internal unsafe static void mtg([In] boost.signals2.detail.uv.invocation_state* x)
	{
		if (x != null)
		{
			mtu(x);
			delete((void*)x, 16u);
		}
	}

	internal unsafe static void mth([In] boost.signals2.detail.uw.invocation_state* x)
	{
		if (x != null)
		{
			mtv(x);
			delete((void*)x, 16u);
		}
	}

	internal unsafe static void* mtw([In] boost.detail.aao* self)
	{
		return null;
	}

	internal unsafe static void* mtx([In] boost.detail.aao* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void* mty([In] boost.detail.aao* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void mtz([In] boost.detail.aao* self)
	{
		delete(*(void**)((IntPtr)self + 12), 1u);
	}

	internal unsafe static void* mua([In] boost.detail.aaq* self)
	{
		return null;
	}

	internal unsafe static void* mub([In] boost.detail.aaq* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void* muc([In] boost.detail.aaq* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void mud([In] boost.detail.aaq* self)
	{
		mvc(*(boost.signals2.mutex**)((IntPtr)self + 12));
	}

	internal unsafe static void* mue([In] boost.detail.aas* self)
	{
		return null;
	}

	internal unsafe static void* muf([In] boost.detail.aas* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void* mug([In] boost.detail.aas* self, [In] type_info* type)
	{
		return null;
	}

	internal unsafe static void muh([In] boost.detail.aas* self)
	{
		mvb(*(boost.signals2.detail.uw**)((IntPtr)self + 12));
	}

	/// <summary>
	/// Drops the counted reference at node offset 24 if one is present, then frees the 28-byte
	/// node.
	/// </summary>
	internal unsafe static void muj([In] tf* self, [In] vw* _Newnode)
	{
		wy* value = (wy*)((IntPtr)_Newnode + 16);
		boost.ye* counted = (boost.ye*)((IntPtr)value + 4);
		uint counter = (uint)(*(int*)((IntPtr)counted + 4));
		if (counter != 0u)
		{
			lht(counter);
		}
		kwb((void*)_Newnode, 1u, 28u);
	}

	internal unsafe static boost.qh* mut([In] boost.qh* self, int logicalWhich, [In] boost.detail.variant.yy* visitor, void* storage, [In] boost.detail.variant.apply_visitor_unrolled* unrolled, boost.qi.has_fallback_type_ fallback, int internalWhich)
	{
		abort();
		return null;
	}

	internal unsafe static boost.qh* mux([In] boost.qh* self, int internalWhich, int logicalWhich, [In] boost.detail.variant.yy* visitor, void* storage, boost.mpl.qj isUnrolled, boost.qi.has_fallback_type_ fallback, boost.mpl.aed* which, [In] boost.detail.variant.zz* step)
	{
		abort();
		return null;
	}

	internal unsafe static void mvb([In] boost.signals2.detail.uw* x)
	{
		if (x != null)
		{
			mvf(x);
			delete((void*)x, 20u);
		}
	}

	internal unsafe static void mvc([In] boost.signals2.mutex* x)
	{
		// The critical section is deleted before its memory is freed.
		if (x != null)
		{
			DeleteCriticalSection((boost.signals2.critical_section*)x);
			delete((void*)x, 24u);
		}
	}

	internal unsafe static void mvd([In] boost.signals2.vs* x)
	{
		delete((void*)x, 1u);
	}

	internal unsafe static rk* mvs([In] rk* begin, [In] rk* end, [In] rk* @out)
	{
		rk* source = begin;
		rk* destination = @out;
		if ((IntPtr)begin != (IntPtr)end)
		{
			do
			{
				mwk(destination, source);
				source = (rk*)((IntPtr)source + 24);
				destination = (rk*)((IntPtr)destination + 24);
			}
			while ((IntPtr)source != (IntPtr)end);
		}
		// mpv runs only after every element has gone through mwk.
		mpv(begin, end);
		return destination;
	}

	/// <summary>
	/// Releases the count word of each 8-byte element in [_First, _Last). The elements themselves
	/// are not freed.
	/// </summary>
	internal unsafe static void mwj([In] boost.qw* _First, [In] boost.qw* _Last)
	{
		boost.qw* current = _First;
		if ((IntPtr)_First != (IntPtr)_Last)
		{
			do
			{
				uint counter = (uint)(*(int*)((IntPtr)current + 4));
				if (counter != 0u)
				{
					lht(counter);
				}
				current = (boost.qw*)((IntPtr)current + 8);
			}
			while ((IntPtr)current != (IntPtr)_Last);
		}
	}

	/// <summary>
	/// Returns -1, 0 or 1 by unsigned UTF-16 code-unit order over exactly _Count chars. A NUL does
	/// not stop it, and a zero count gives 0.
	/// </summary>
	internal unsafe static int mwl([In] char* _First1, [In] char* _First2, uint _Count)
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

	internal unsafe static void mwm([In] ahg* self)
	{
		mwn(self);
	}

	internal unsafe static void mwn([In] ahg* self)
	{
		uint first = (uint)(*(int*)self);
		if (first != 0u)
		{
			// The third word is the capacity end, so (end - begin) >> 1 is the capacity in 2-byte
			// elements. Example: begin 0x1000, end 0x1010 gives 8 elements freed. The three words
			// are then zeroed so a second call does nothing.
			kwb((void*)first, (uint)((int)((uint)(*(int*)((IntPtr)self + 8)) - first) >> 1), 2u);
			*(int*)self = 0;
			*(int*)((IntPtr)self + 4) = 0;
			*(int*)((IntPtr)self + 8) = 0;
		}
	}

	/// <summary>
	/// Writes one UTF-32 code point as UTF-16 at s and returns the units written: 1 for the BMP, 2
	/// for a surrogate pair, 0 past 0x10FFFF. The caller must leave room for two chars.
	/// </summary>
	internal unsafe static uint mwt(uint wc, [In] char* s)
	{
		if (wc <= 65535u)
		{
			*(ushort*)s = (ushort)wc;
			return 1u;
		}
		// Values from 0xD800 to 0xDFFF pass the first check unchanged, so a lone surrogate is
		// written as one unit and not rejected.
		if (wc <= 1114111u)
		{
			// Example: U+1F600 minus 0x10000 is 0xF600. The high unit is (0xF600 >> 10) + 0xD800 =
			// 0xD83D and the low unit is (0xF600 & 0x3FF) + 0xDC00 = 0xDE00.
			wc -= 65536u;
			*(ushort*)s = (ushort)((wc >> 10) + 55296u);
			*(ushort*)((IntPtr)s + 2) = (ushort)((wc & 1023u) + 56320u);
			return 2u;
		}
		return 0u;
	}

	/// <summary>
	/// Fills _Count chars from _Off with _Ch. There is no bounds check, so _Off + _Count must lie
	/// within the current capacity.
	/// </summary>
	internal unsafe static void mwu([In] rk* self, uint _Off, uint _Count, [In][MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		char* data;
		// The capacity word at offset 20 picks the storage. At 8 or more the characters sit in a
		// heap buffer whose pointer is the first word. Below 8 they sit inline in the object.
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
	/// data[_Newsize]. Growing hands the extra (_Newsize - size) chars of _Ch to mwv.
	/// </summary>
	internal unsafe static void mww([In] rk* self, uint _Newsize, [In][MarshalAs(UnmanagedType.U2)] char _Ch)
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
			mwv(self, _Newsize - size, _Ch);
		}
	}

	internal unsafe static sbyte* mwz([In] sbyte* _Ptr, sbyte* __unnamed001, [In] _Cvtvec* __unnamed002)
	{
		sbyte* end = _Ptr;
		while (*end != 0)
		{
			end++;
		}
		// The length includes the terminator, so the copy stays NUL-terminated. An empty source
		// gives a one-byte copy.
		uint length = (uint)(end - _Ptr + 1);
		sbyte* copy = (sbyte*)calloc(length, 1u);
		if (copy == null)
		{
			// sbj is called on allocation failure. If it returns, the loop below writes through
			// null.
			sbj();
		}
		for (uint index = 0u; index < length; index++)
		{
			copy[index] = _Ptr[index];
		}
		return copy;
	}

	internal unsafe static kpm.FileSignatureChecker* mxg([In] kpm.FileSignatureChecker* self)
	{
		mxt((ahj*)self, 3, 1);
		return self;
	}

	internal unsafe static void mxh([In] ahj* self)
	{
		ahj* inner = (ahj*)((IntPtr)self + 104);
		mxs(inner);
		sgt((zk*)inner);
	}

	internal unsafe static void mxl([In] eka.filesystem.ahk* self)
	{
		mxo((eka.filesystem.ahk.Stack*)((IntPtr)self + 4));
	}

	internal unsafe static eka.filesystem.FileFind* mxq([In] eka.filesystem.ahk* self)
	{
		// When the count at offset 20 is zero the stack is empty and null is returned instead of
		// reading the top.
		if (*(int*)((IntPtr)self + 20) == 0)
		{
			return null;
		}
		ahl* stack = (ahl*)((IntPtr)self + 4);
		return *(eka.filesystem.FileFind**)spx(stack);
	}

	internal unsafe static void mxx([In] eka.filesystem.ahk.Stack* self)
	{
		// The top search is closed before it is freed, and only then is the entry popped. Freeing
		// first would leak the native search handle.
		eka.filesystem.FileFind* top = *(eka.filesystem.FileFind**)myd((ahl*)self);
		if (top != null)
		{
			myf((ahq*)top);
			delete((void*)top, 596u);
		}
		myc((ahl*)self);
	}

	internal unsafe static void mxy([In] zh* self, [In] rk* _Newstr)
	{
		lvg(self);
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
		lvj(self, data, length, *(int*)((IntPtr)self + 60));
	}

	internal unsafe static void mxz([In] aho* self)
	{
	}

	internal unsafe static void mya([In] ahm* self)
	{
		kwb(*(void**)self, 1u, 8u);
		*(int*)self = 0;
	}

	/// <summary>
	/// A handle of 0xFFFFFFFF (INVALID_HANDLE_VALUE) was never opened and is not closed. A failed
	/// FindClose is passed to kwr with the Win32 error.
	/// </summary>
	internal unsafe static void myf([In] ahq* self)
	{
		uint handle = (uint)(*(int*)self);
		bool isValid = handle != uint.MaxValue;
		if (isValid && FindClose(handle) == 0)
		{
			kwr(GetLastError());
		}
	}

	internal unsafe static void myg([In] ahr* self)
	{
	}

	internal unsafe static void myh([In] ahs* self)
	{
	}

	internal unsafe static void mym([In] aht* self)
	{
		eka.filesystem.FileFind* find = *(eka.filesystem.FileFind**)self;
		if (find != null)
		{
			myf((ahq*)find);
			delete((void*)find, 596u);
		}
	}

	internal unsafe static void myy([In] ahv* self, [In] ahx* deleter)
	{
		uint length = (uint)(*(int*)((IntPtr)self + 8));
		// A heap buffer is in use only when the length is non-zero and the data pointer differs
		// from the inline storage at offset 16. An inline buffer must not be freed.
		bool ownsHeapBuffer = length > 0u && *(char**)self != (char*)((IntPtr)self + 16);
		if (ownsHeapBuffer)
		{
			// With a deleter, freeing is deferred. The buffer, its allocator and a count of length
			// + 1 (room for the terminator) go into the deleter. Without one, the buffer is
			// released at once.
			if (deleter != null)
			{
				ahv* allocator = (ahv*)((IntPtr)self + 12);
				uint count = length;
				char* buffer = *(char**)self;
				mzf(deleter);
				*(char**)deleter = buffer;
				*(ahv**)((IntPtr)deleter + 4) = allocator;
				*(int*)((IntPtr)deleter + 8) = (int)count + 1;
			}
			else
			{
				sca(*(int*)((IntPtr)self + 12), *(int*)self);
			}
		}
	}

	internal unsafe static void mzd([In] ahx* self)
	{
		mzf(self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool mzp([In] xx* l, [In] xx* r)
	{
		bool result;
		int leftEnd = *(int*)((IntPtr)l + 4);
		int leftBegin = *(int*)l;
		int rightBegin = *(int*)r;
		// Compares the byte lengths of the two ranges with the lowest bit masked off, which is the
		// same as comparing char counts. The contents are compared only when the counts match.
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
			result = mzy((char*)leftBegin, (char*)leftEnd, (char*)rightBegin);
		}
		return result;
	}

	internal unsafe static void mzr([In] aat* self)
	{
	}

	internal unsafe static int mzx([In] eka.windows.File* self, [In] char** name, [In] AccessMode accessMode, [In] CreateDisposition createDisposition, [In] FileFlags flags)
	{
		char* fileName = *name;
		uint disposition;
		// Maps to the Win32 creation constants: CREATE_NEW 1, CREATE_ALWAYS 2, OPEN_EXISTING 3,
		// OPEN_ALWAYS 4, TRUNCATE_EXISTING 5. Unknown values fall back to OPEN_EXISTING.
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
		uint flagsAndAttributes = kum(flags);
		uint dwShareMode = kul(accessMode);
		uint dwDesiredAccess = kuk(accessMode);
		void* handle = CreateFileW(fileName, dwDesiredAccess, dwShareMode, null, disposition, flagsAndAttributes, null);
		// Any handle already held is released before the new one is stored, including when the
		// open failed. On failure the object holds INVALID_HANDLE_VALUE.
		kwq((eka.detail.gl*)self);
		*(void**)self = handle;
		if ((IntPtr)handle != new IntPtr(-1))
		{
			return 0;
		}
		// Returns 0 on success, otherwise the Win32 error translated by kwr.
		return kwr(GetLastError());
	}

	/// <summary>
	/// Counts in bytes, not chars. memmove is used, so source and destination may overlap.
	/// </summary>
	internal unsafe static char* nab([In] char* _First, [In] char* _Last, [In] char* _Dest)
	{
		uint length = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, length);
		return (char*)((IntPtr)_Dest + (int)length);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool nah([In] cr* path)
	{
		int result;
		if (!nag(path) && !nam(path))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	internal unsafe static eka.filesystem.ahk.Stack.Entry** nan([In] eka.filesystem.ahk.Stack.Entry** _First, [In] eka.filesystem.ahk.Stack.Entry** _Last, [In] eka.filesystem.ahk.Stack.Entry** _Dest)
	{
		uint length = (uint)(int)((byte*)_Last - (byte*)_First);
		memmove((void*)_Dest, (void*)_First, length);
		return (eka.filesystem.ahk.Stack.Entry**)((IntPtr)_Dest + (int)length);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool naq([In] char* _First1, [In] char* _Last1, [In] char* _First2, [In] bw* _Pred)
	{
		// Compares byte by byte over the span of the first range. _Pred is never consulted, so the
		// result is exact equality only.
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

	internal unsafe static int nat([In] char* inPath, [In] cr* outPath)
	{
		// A null or empty inPath gives length 0, so outPath receives an empty string. This path
		// always returns 0.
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
		mac(outPath, inPath, length);
		return 0;
	}

	internal unsafe static void naw([In] _Iterator_base12* self)
	{
	}

	internal unsafe static int nax([In] eka.windows.filesystem.FileFind* self)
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
			// to 1. Any other error goes through kwr.
			result = ((18u != lastError) ? kwr(lastError) : 1);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool nay([In] eka.windows.filesystem.FileType* self)
	{
		int result;
		uint attributes = (uint)(*(int*)self);
		// Bit 0x400 is FILE_ATTRIBUTE_REPARSE_POINT and 0x10 is FILE_ATTRIBUTE_DIRECTORY.
		// Directory links are excluded, so recursion does not follow them.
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
	internal unsafe static bool naz([In] eka.windows.filesystem.FileType* self)
	{
		uint attributes = (uint)(*(int*)self);
		// A regular file here is neither a directory nor a reparse point, so symlinks to files are
		// excluded as well.
		bool isReparsePoint = (attributes & 0x400u) != 0u;
		bool isDirectory = (attributes & 0x10u) != 0u;
		return !isReparsePoint && !isDirectory;
	}

	internal unsafe static void ndi([In] GroupableEntity* self)
	{
		ndj((Entity*)self);
	}

	internal unsafe static void nej([In] PermanentSettings* self)
	{
		nlk((amb*)self);
	}

	internal unsafe static void nek([In] aiw* self)
	{
		nlk((amb*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool net([In] WebAccountProviderImpl* self, [In] List<string> ignoredAccounts, string url)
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

	internal unsafe static string neu([In] WebAccountProviderImpl* self, string url)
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
	internal unsafe static bool net([In] WebAccountProviderImpl* self, [In] cr* url)
	{
		// The url is normalised before matching. An empty result always counts as not ignored.
		List<string> list = nev(self);
		string normalizedUrl = neu(self, new string(*(char**)url, 0, *(int*)((nint)url + 4) & int.MaxValue));
		return net(self, list, normalizedUrl);
	}

	/// <summary>
	/// Zeroes only selected fields at offsets 0 to 76. Other bytes are left as they are.
	/// </summary>
	internal unsafe static LoginValidationResult* nfe([In] LoginValidationResult* self)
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

	internal unsafe static void nfi([In] OperateByCurrentUserImpl* self)
	{
		nkz((alw*)self);
	}

	internal unsafe static void nfj([In] aje* self)
	{
		nkz((alw*)self);
	}

	internal unsafe static void nfl([In] SettingsExporter* self)
	{
		nku((alu*)self);
	}

	internal unsafe static void nfm([In] ajf* self)
	{
		nku((alu*)self);
	}

	internal static int ekaCanUnloadModule()
	{
		// Returns 1 while the lock count is non-zero. The module may be unloaded only when this
		// returns 0.
		uint lockCount = crl;
		pdi(std.memory_order.memory_order_acquire);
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

	internal unsafe static void nfn()
	{
		_atexit_m(&nfo);
	}

	internal static void nfo()
	{
	}

	/// <summary>
	/// Asks each sub-module in turn. -2147483581 (0x80000043) means the class id is not served
	/// there, so the next one is tried. Any other result, success or error, is returned at once.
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
		// Class ids served by this module directly. Each factory is requested with the same
		// interface id.
		if (clsid == 1470658538u)
		{
			return oos(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1510447525u)
		{
			return oot(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1809857201u)
		{
			return oou(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 2400996014u)
		{
			return oov(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 2932935460u)
		{
			return oow(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 379580740u)
		{
			return oox(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3575710580u)
		{
			return ooy(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 982657519u)
		{
			return ooz(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3230339171u)
		{
			return opa(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3299311771u)
		{
			return opb(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1256473296u)
		{
			return opc(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4189667023u)
		{
			return opd(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3768741915u)
		{
			return ope(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1149550052u)
		{
			return opf(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 716782886u)
		{
			return opg(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 2265324845u)
		{
			return oph(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3121910765u)
		{
			return opi(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 600693029u)
		{
			return opj(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1367478742u)
		{
			return opk(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4122418309u)
		{
			return opl(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 166668413u)
		{
			return opm(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4025149117u)
		{
			return opn(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4003329965u)
		{
			return opo(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1018526953u)
		{
			return opp(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1757585512u)
		{
			return opq(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 566742664u)
		{
			return opr(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1028005911u)
		{
			return ops(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1510805495u)
		{
			return opt(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3620474709u)
		{
			return opu(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 1107798356u)
		{
			return opv(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 3751125748u)
		{
			return opw(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 2423310454u)
		{
			return opx(sl, 2147973683u, (void**)factory);
		}
		if (clsid == 4184810710u)
		{
			return opy(sl, 2147973683u, (void**)factory);
		}
		*(int*)factory = 0;
		return -2147483581;
	}

	internal unsafe static int nfs([In] ajh* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nwc(sl, iid, @out);
	}

	internal unsafe static int nfw([In] ajj* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nwe(sl, iid, @out);
	}

	internal unsafe static int nga([In] ajl* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nwh(sl, iid, @out);
	}

	internal unsafe static int nge([In] ajn* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nwk(sl, iid, @out);
	}

	internal unsafe static int ngi([In] ajp* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nwn(sl, iid, @out);
	}

	internal unsafe static int ngm([In] ajr* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nwq(sl, iid, @out);
	}

	internal unsafe static int ngq([In] ajt* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nws(sl, iid, @out);
	}

	internal unsafe static int ngu([In] ajv* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nwv(sl, iid, @out);
	}

	internal unsafe static int ngy([In] ajx* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nwy(sl, iid, @out);
	}

	internal unsafe static int nhc([In] ajz* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxa(sl, iid, @out);
	}

	internal unsafe static int nhg([In] akb* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxc(sl, iid, @out);
	}

	internal unsafe static int nhk([In] akd* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxe(sl, iid, @out);
	}

	internal unsafe static int nho([In] akf* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxg(sl, iid, @out);
	}

	internal unsafe static int nhs([In] akh* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxi(sl, iid, @out);
	}

	internal unsafe static int nhw([In] akj* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxk(sl, iid, @out);
	}

	internal unsafe static int nia([In] akl* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxm(sl, iid, @out);
	}

	internal unsafe static int nie([In] akn* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxo(sl, iid, @out);
	}

	internal unsafe static int nii([In] akp* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxq(sl, iid, @out);
	}

	internal unsafe static int nim([In] akr* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxs(sl, iid, @out);
	}

	internal unsafe static int niq([In] akt* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxu(sl, iid, @out);
	}

	internal unsafe static int niu([In] akv* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxw(sl, iid, @out);
	}

	internal unsafe static int niy([In] akx* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nxy(sl, iid, @out);
	}

	internal unsafe static int njc([In] akz* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nya(sl, iid, @out);
	}

	internal unsafe static int njg([In] alb* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nyd(sl, iid, @out);
	}

	internal unsafe static int njk([In] ald* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nyf(sl, iid, @out);
	}

	internal unsafe static int njo([In] alf* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nyh(sl, iid, @out);
	}

	internal unsafe static int njs([In] alh* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nyj(sl, iid, @out);
	}

	internal unsafe static int njw([In] alj* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nyl(sl, iid, @out);
	}

	internal unsafe static int nka([In] all* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nyn(sl, iid, @out);
	}

	internal unsafe static int nke([In] aln* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nyp(sl, iid, @out);
	}

	internal unsafe static int nki([In] alp* self, [In] IServiceLocator* sl, uint iid, void** @out)
	{
		return nys(sl, iid, @out);
	}
}
