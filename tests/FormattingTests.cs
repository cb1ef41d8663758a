/*
 * Tests the formatting and trace helpers by laying out native records in unmanaged memory at fixed
 * offsets and checking what Module1 writes into them. Written builds an options record, writes one
 * wide string through it into a fresh eka string, and reads the result back. The tracer test
 * builds a one-word object whose vtable has only its fourth slot set, pointing at the static Trace
 * method. Trace stores the level and header in static fields, and the assertions read them after
 * the call returns.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Module1Tests
{
    public unsafe class FormattingTests
    {
        private static string Written(string input, int precision, int width, char fill)
        {
            // The 24 bytes come back uninitialised. InitFormatOptions must run before the three
            // writes below, so that the chosen precision, width and fill replace whatever it set
            // at +8, +12 and +16.
            eka.stream.format_options_t* options = (eka.stream.format_options_t*)Marshal.AllocHGlobal(24);
            Module1.InitFormatOptions(options);
            *(int*)((nint)options + 8) = precision;
            *(int*)((nint)options + 12) = width;
            *(int*)((nint)options + 16) = fill;
            eka.types.basic_string_wchar* os = Native.EkaWideString("");
            // Pinning gives a null-terminated char pointer that stays valid for the whole native
            // call.
            fixed (char* str = input)
            {
                Module1.WriteWideString(os, options, str);
            }
            return Native.ReadEkaWideString(os);
        }

        [Fact]
        public void WriteWideStringKeepsPrecisionAndPadsToWidth()
        {
            // A precision of -1 keeps the whole text, and a width of 1 is narrower than "abc", so
            // nothing is padded.
            Assert.Equal("abc", Written("abc", -1, 1, ' '));
            // A precision of 2 cuts "abc" to its first two chars.
            Assert.Equal("ab", Written("abc", 2, 1, ' '));
            // Width 5 less 3 chars leaves 2 fill chars, and they go before the text.
            Assert.Equal("**abc", Written("abc", -1, 5, '*'));
            // Empty text with width 0 must come back empty.
            Assert.Equal("", Written("", -1, 0, ' '));
        }

        [Fact]
        public void PmuAndWriteTraceStringPutTheirTextIntoTheTraceStream()
        {
            // The stream is an eka wide string read through another type, so ReadEkaWideString can
            // return everything appended to it.
            eka.detail.TraceStream2* stream = (eka.detail.TraceStream2*)Native.EkaWideString("");
            // A std wide string short enough to sit inline, then one on the heap.
            Module1.WriteTraceString(stream, Native.StdWideString("hi"));
            Module1.WriteTraceString(stream, Native.StdWideString(", a long trace"));
            // 32 bytes hold the 16-byte header plus "; abc" and its terminator.
            byte* narrow = stackalloc byte[32];
            Module1.WriteTraceString(stream, Native.EkaNarrowStringAt(narrow, "; abc"));
            Assert.Equal("hi, a long trace; abc", Native.ReadEkaWideString(stream));
        }

        private static eka.ITracer.TraceLevel tracedLevel;
        private static string tracedHeader;

        /// <summary>
        /// Matches the signature of the vtable slot. It returns 7 so the test can see TraceHeader
        /// pass the callee's result back.
        /// </summary>
        internal static int Trace(eka.ITracer* tracer, eka.ITracer.TraceLevel level, sbyte* header)
        {
            tracedLevel = level;
            tracedHeader = new string(header);
            return 7;
        }

        [Fact]
        public void MasTracesTheHeaderAtInfoThroughTheTracersVtable()
        {
            // Pointers are stored as 32-bit ints, to match the layouts the code uses. Only slot 3,
            // at +12, is ever filled.
            int* vtable = (int*)Marshal.AllocHGlobal(16);
            vtable[3] = (int)(delegate*<eka.ITracer*, eka.ITracer.TraceLevel, sbyte*, int>)&Trace;
            int* tracer = (int*)Marshal.AllocHGlobal(4);
            *tracer = (int)vtable;
            fixed (byte* header = new byte[] { (byte)'h', (byte)'d', 0 })
            {
                Assert.Equal(7, Module1.TraceHeader((eka.ITracer*)tracer, (sbyte*)header));
            }
            // No level is passed in, yet the call must arrive at Info.
            Assert.Equal(eka.ITracer.TraceLevel.Info, tracedLevel);
            Assert.Equal("hd", tracedHeader);
        }

        [Fact]
        public void LevelsAndCodesConvert()
        {
            // Danger maps to Error, while Error maps back to the tag Error.
            Assert.Equal(eka.ITracer.TraceLevel.Error, Module1.ConvertToTraceLevel(tag_TRACE_LEVEL.Danger));
            Assert.Equal(tag_TRACE_LEVEL.Error, Module1.ConvertToTagTraceLevel(eka.ITracer.TraceLevel.Error));
            // Codes 1 and 2 both become 0, and any other code shown passes through unchanged.
            Assert.Equal(0, Module1.TranslateErrorCode(1));
            Assert.Equal(0, Module1.TranslateErrorCode(2));
            Assert.Equal(7, Module1.TranslateErrorCode(7));
        }
    }
}
