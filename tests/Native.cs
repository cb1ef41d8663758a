using System.Runtime.InteropServices;

namespace Module1Tests
{
    // The native records the tests hand to Module1, built and read at the layouts the code uses.
    internal static unsafe class Native
    {
        internal static byte* ZeroedBlock(int bytes)
        {
            byte* block = (byte*)Marshal.AllocHGlobal(bytes);
            for (int index = 0; index < bytes; index++)
            {
                block[index] = 0;
            }
            return block;
        }

        // A fresh eka wide string in place (+0 data = +16, +4 length 0, +8 capacity 7, +12 allocator 0), then AssignChars.
        internal static eka.types.basic_string_wchar* EkaWideStringAt(byte* self, string text)
        {
            *(byte**)self = self + 16;
            *(int*)(self + 4) = 0;
            *(int*)(self + 8) = 7;
            *(int*)(self + 12) = 0;
            *(char*)(self + 16) = '\0';
            fixed (char* chars = text)
            {
                Module1.AssignChars((eka.types.basic_string_wchar*)self, chars, (uint)text.Length);
            }
            return (eka.types.basic_string_wchar*)self;
        }

        internal static eka.types.basic_string_wchar* EkaWideString(string text) => EkaWideStringAt((byte*)Marshal.AllocHGlobal(32), text);

        internal static string ReadEkaWideString(void* text) => new string(*(char**)text, 0, *(int*)((byte*)text + 4));

        internal static void FreeEkaWideString(eka.types.basic_string_wchar* text)
        {
            Module1.DestroyEkaString(text, 0u);
            Marshal.FreeHGlobal((System.IntPtr)text);
        }

        // A fresh eka narrow string in place (capacity 15) holding a short text inline.
        internal static eka.types.basic_string_char* EkaNarrowStringAt(byte* self, string text)
        {
            *(byte**)self = self + 16;
            *(int*)(self + 4) = text.Length;
            *(int*)(self + 8) = 15;
            *(int*)(self + 12) = 0;
            for (int index = 0; index < text.Length; index++)
            {
                self[16 + index] = (byte)text[index];
            }
            self[16 + text.Length] = 0;
            return (eka.types.basic_string_char*)self;
        }

        internal static string ReadEkaNarrowString(void* text) => new string(*(sbyte**)text, 0, *(int*)((byte*)text + 4));

        // An empty std wide string (TidyWString), filled through AppendRange.
        internal static std.wstring* StdWideString(string text)
        {
            std.wstring* self = (std.wstring*)Marshal.AllocHGlobal(24);
            Module1.TidyWString((std.basic_wstring*)self, false, 0u);
            fixed (char* chars = text)
            {
                std.wchar_append_iterator first = default, last = default;
                *(char**)&first = chars;
                *(char**)&last = chars + text.Length;
                Module1.AppendRange(self, first, last, default);
            }
            return self;
        }

        // Inline chars while the capacity at +20 is below 8, else a heap pointer; the size at +16.
        internal static string ReadStdWideString(void* text)
        {
            char* data = *(uint*)((byte*)text + 20) >= 8u ? *(char**)text : (char*)text;
            return new string(data, 0, *(int*)((byte*)text + 16));
        }
    }
}
