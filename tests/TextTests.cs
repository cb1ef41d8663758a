/*
 * Tests wide-string storage, search and resize, UTF-8 and UTF-16 conversion, string hashing,
 * sorting and two tokenisers. Eka strings made by Native start inline at +16 with capacity 7. Std
 * wide strings use a 24-byte record, with the size at +16 and the capacity at +20, and inline text
 * while the capacity is below 8. The tests check both the contents and these layout fields. The
 * tokeniser and finder tests build their records by hand at the offsets their comments give, and
 * they read the results through the same offsets.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Module1Tests
{
    public unsafe class TextTests
    {
        [Fact]
        public void EkaStringAppendMovesToTheHeap()
        {
            eka.types.basic_string_wchar* text = Native.EkaWideString("abc");
            // "abc" fits in capacity 7, so the data pointer still points at the inline buffer at
            // +16.
            Assert.Equal((nint)text + 16, *(nint*)text);
            fixed (char* tail = "defghij")
            {
                Module1.AppendChars(text, tail, tail + 7, default);
            }
            Assert.Equal("abcdefghij", Native.ReadEkaWideString(text));
            Assert.Equal(10, *(int*)((byte*)text + 4));
            // 3 + 7 = 10 chars exceed capacity 7, so the data must have moved off the inline
            // buffer.
            Assert.NotEqual((nint)text + 16, *(nint*)text);
            Assert.Equal('\0', (*(char**)text)[10]);
            Module1.DestroyEkaString(text, 1u);
        }

        [Fact]
        public void FindAndReverseFind()
        {
            std.wstring* text = Native.StdWideString("hello world");
            fixed (char* lo = "lo", xyz = "xyz", o = "o")
            {
                // "lo" first occurs at index 3 of "hello world".
                Assert.Equal(3u, Module1.Find(text, lo, 0u, 2u));
                // No match comes back as uint.MaxValue.
                Assert.Equal(uint.MaxValue, Module1.Find(text, xyz, 0u, 3u));
                // An empty pattern matches at the offset.
                Assert.Equal(4u, Module1.Find(text, xyz, 4u, 0u));
                // Starting from uint.MaxValue searches from the end, so the last 'o' at 7 is
                // found.
                Assert.Equal(7u, Module1.ReverseFind(text, o, uint.MaxValue, 1u));
            }
            Module1.TidyWString((std.basic_wstring*)text, true, 0u);
        }

        [Fact]
        public void ResizeGrowsWithFillAndShrinks()
        {
            std.wstring* text = Native.StdWideString("ab");
            // Growing from 2 to 5 appends three fill chars.
            Module1.ResizeWString(text, 5u, '*');
            Assert.Equal("ab***", Native.ReadStdWideString(text));
            Module1.ResizeWString(text, 12u, '-');
            Assert.Equal("ab***-------", Native.ReadStdWideString(text));
            // 12 chars no longer fit inline, so the capacity must have grown to at least 12.
            Assert.True(*(uint*)((byte*)text + 20) >= 12u);
            // Shrinking keeps the first 2 chars, and the fill char plays no part.
            Module1.ResizeWString(text, 2u, '*');
            Assert.Equal("ab", Native.ReadStdWideString(text));
            Module1.TidyWString((std.basic_wstring*)text, true, 0u);
        }

        [Fact]
        public void Utf8AndUtf16RoundTrip()
        {
            sbyte* bytes = stackalloc sbyte[4];
            char* units = stackalloc char[2];
            uint wc;
            // 0xE9 takes two UTF-8 bytes and one UTF-16 unit, while 0x1F600 takes four bytes and a
            // surrogate pair. The loop leaves the four bytes of 0x1F600 in the buffer for the
            // truncation check after it.
            foreach (uint code in new[] { 0xE9u, 0x1F600u })
            {
                uint length = Module1.EncodeUtf8(code, bytes);
                Assert.Equal(Module1.Utf8Length(code), length);
                // Decoding must consume exactly the bytes that encoding produced.
                Assert.Equal(length, Module1.DecodeUtf8(bytes, bytes + length, &wc));
                Assert.Equal(code, wc);
                uint count = Module1.EncodeUtf16(code, units);
                Assert.Equal(count, Module1.DecodeUtf16(units, units + count, &wc));
                Assert.Equal(code, wc);
            }
            // A truncated four-byte sequence decodes to nothing.
            Assert.Equal(0u, Module1.DecodeUtf8(bytes, bytes + 3, &wc));
        }

        [Fact]
        public void HashStringFollowsTheText()
        {
            // The third text differs from the others only in the case of its last char.
            eka.types.basic_string_wchar* one = Native.EkaWideString("settings.json"), same = Native.EkaWideString("settings.json"), other = Native.EkaWideString("settings.jsoN");
            Assert.Equal(Module1.HashString(one), Module1.HashString(same));
            Assert.NotEqual(Module1.HashString(one), Module1.HashString(other));
            Module1.DestroyEkaString(one, 1u);
            Module1.DestroyEkaString(same, 1u);
            Module1.DestroyEkaString(other, 1u);
        }

        [Fact]
        public void PartitionThenInsertionSortSorts()
        {
            // ToCharArray gives a writable copy, so the literal itself is never sorted in place.
            fixed (char* text = "mississippi river".ToCharArray())
            {
                // Receives two 32-bit pointers from the partition: the end of its lower part and
                // the start of its upper part.
                int* range = stackalloc int[2];
                Module1.PartitionByMedian((std.pair_wchar_ptr*)range, text, text + 17, null);
                // Only the two outer parts are insertion-sorted, so the chars between them must
                // already be in place after partitioning.
                Module1.InsertionSort(text, (char*)range[0], null);
                Module1.InsertionSort((char*)range[1], text + 17, null);
                Assert.Equal(" eiiiiimpprrssssv", new string(text, 0, 17));
            }
        }

        [Fact]
        public void TokenIteratorSplitsEscapedList()
        {
            // Escape chars, separators and quotes (+0, +24, +48), the text at +76..+80, the token at +88.
            byte* self = (byte*)Marshal.AllocHGlobal(112);
            // The escape char, separator and quote, copied as three 24-byte std wide strings into
            // +0, +24 and +48.
            string[] rules = { "\\", ",", "\"" };
            for (int index = 0; index < 3; index++)
            {
                std.wstring* rule = Native.StdWideString(rules[index]);
                Buffer.MemoryCopy(rule, self + index * 24, 24, 24);
            }
            // The token string starts empty, and the valid flag at +84 starts cleared.
            Module1.TidyWString((std.basic_wstring*)(self + 88), false, 0u);
            *(self + 84) = 0;
            // The quoted comma is not a separator. "\n" is an escape that turns into a newline,
            // and the trailing comma yields a final empty token, giving four tokens in all.
            fixed (char* text = "a,\"b,c\",d\\n,")
            {
                *(char**)(self + 76) = text;
                *(char**)(self + 80) = text + 12;
                string[] expected = { "a", "b,c", "d\n", "" };
                Module1.InitTokenIterator((boost.token_iterator_escaped_list*)self);
                foreach (string token in expected)
                {
                    Assert.Equal(1, *(self + 84));
                    Assert.Equal(token, Native.ReadStdWideString(self + 88));
                    Module1.AdvanceTokenIterator((boost.token_iterator_escaped_list*)self);
                }
                // After the fourth token the iterator reports no more tokens.
                Assert.Equal(0, *(self + 84));
            }
        }

        [Fact]
        public void TokenFinderMatchesRunOfSetChars()
        {
            // The is-any-of set " ," sorted inline, count 2 at +16, compress on (0) at +20.
            byte* finder = (byte*)Marshal.AllocHGlobal(24);
            *(char*)finder = ' ';
            *(char*)(finder + 2) = ',';
            *(int*)(finder + 16) = 2;
            *(int*)(finder + 20) = 0;
            int* match = stackalloc int[2];
            fixed (char* text = "ab, c")
            {
                std.wstring_const_iterator first = default, last = default;
                *(char**)&first = text;
                *(char**)&last = text + 5;
                // In "ab, c" the run ", " runs from index 2 up to index 4 and is matched as one
                // range.
                Module1.InvokeTokenFinder((boost.iterator_range_wstring*)match, (boost.detail.function.function_buffer*)finder, first, last);
                Assert.Equal((int)(text + 2), match[0]);
                Assert.Equal((int)(text + 4), match[1]);
                *(char**)&first = text + 4;
                Module1.InvokeTokenFinder((boost.iterator_range_wstring*)match, (boost.detail.function.function_buffer*)finder, first, last);
                // From index 4 only "c" is left, so the match begins at the end of the text.
                Assert.Equal((int)(text + 5), match[0]);
            }
            Marshal.FreeHGlobal((IntPtr)finder);
        }
    }
}
