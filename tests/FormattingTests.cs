using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Module1Tests
{
    public unsafe class FormattingTests
    {
        // A fresh eka wide string: data at +16 inline, length 0, capacity 7, no allocator.
        private static eka.types.cr* Fresh()
        {
            byte* text = (byte*)Marshal.AllocHGlobal(32);
            *(int*)text = (int)(text + 16);
            *(int*)(text + 4) = 0;
            *(int*)(text + 8) = 7;
            *(int*)(text + 12) = 0;
            *(char*)(text + 16) = '\0';
            return (eka.types.cr*)text;
        }

        private static string Read(void* text)
        {
            return new string(*(char**)text, 0, *(int*)((nint)text + 4));
        }

        private static string Written(string input, int precision, int width, char fill)
        {
            eka.stream.format_options_t* options = (eka.stream.format_options_t*)Marshal.AllocHGlobal(24);
            Module1.InitFormatOptions(options);
            *(int*)((nint)options + 8) = precision;
            *(int*)((nint)options + 12) = width;
            *(int*)((nint)options + 16) = fill;
            eka.types.cr* os = Fresh();
            fixed (char* str = input)
            {
                Module1.WriteWideString(os, options, str);
            }
            return Read(os);
        }

        [Fact]
        public void WriteWideStringKeepsPrecisionAndPadsToWidth()
        {
            Assert.Equal("abc", Written("abc", -1, 1, ' '));
            Assert.Equal("ab", Written("abc", 2, 1, ' '));
            Assert.Equal("**abc", Written("abc", -1, 5, '*'));
            Assert.Equal("", Written("", -1, 0, ' '));
        }

        [Fact]
        public void PmuPutsHeapAndInlineTextIntoTheTraceStream()
        {
            eka.detail.TraceStream2* stream = (eka.detail.TraceStream2*)Fresh();
            // A std wide string: inline chars while the capacity at +20 is below 8, else a heap pointer.
            byte* inline = (byte*)Marshal.AllocHGlobal(24);
            fixed (char* chars = "hi\0")
            {
                Buffer.MemoryCopy(chars, inline, 6, 6);
            }
            *(int*)(inline + 16) = 2;
            *(int*)(inline + 20) = 7;
            byte* heap = (byte*)Marshal.AllocHGlobal(24);
            fixed (char* chars = ", a long trace")
            {
                *(char**)heap = chars;
                *(int*)(heap + 16) = 14;
                *(int*)(heap + 20) = 15;
                Module1.pmu(stream, (std.rk*)inline);
                Module1.pmu(stream, (std.rk*)heap);
            }
            Assert.Equal("hi, a long trace", Read(stream));
        }

        private static eka.ITracer.TraceLevel tracedLevel;
        private static string tracedHeader;

        internal static int Trace(eka.ITracer* tracer, eka.ITracer.TraceLevel level, sbyte* header)
        {
            tracedLevel = level;
            tracedHeader = new string(header);
            return 7;
        }

        [Fact]
        public void MasTracesTheHeaderAtInfoThroughTheTracersVtable()
        {
            int* vtable = (int*)Marshal.AllocHGlobal(16);
            vtable[3] = (int)(delegate*<eka.ITracer*, eka.ITracer.TraceLevel, sbyte*, int>)&Trace;
            int* tracer = (int*)Marshal.AllocHGlobal(4);
            *tracer = (int)vtable;
            fixed (byte* header = new byte[] { (byte)'h', (byte)'d', 0 })
            {
                Assert.Equal(7, Module1.mas((eka.ITracer*)tracer, (sbyte*)header));
            }
            Assert.Equal(eka.ITracer.TraceLevel.Info, tracedLevel);
            Assert.Equal("hd", tracedHeader);
        }

        [Fact]
        public void LevelsAndCodesConvert()
        {
            Assert.Equal(eka.ITracer.TraceLevel.Error, Module1.ConvertToTraceLevel(tag_TRACE_LEVEL.Danger));
            Assert.Equal(tag_TRACE_LEVEL.Error, Module1.ConvertToTagTraceLevel(eka.ITracer.TraceLevel.Error));
            Assert.Equal(0, Module1.TranslateErrorCode(1));
            Assert.Equal(0, Module1.TranslateErrorCode(2));
            Assert.Equal(7, Module1.TranslateErrorCode(7));
        }

        [Fact]
        public void Win32FailureComesBackAsHresult()
        {
            eka.types.cr* path = Fresh();
            fixed (char* text = "C:\\tmp\\no-such-file-" + Guid.NewGuid().ToString("N"))
            {
                Module1.maa(path, text);
            }
            Assert.Equal(unchecked((int)0x80070002), Module1.ltx(path));
            Assert.Equal(0, Module1.kwr(0u));
        }
    }
}
