internal partial class Module1
{
    /// <summary>
    /// Appends length chars of str to the eka string os, after as many fill chars (+16 of the
    /// options) as it takes to reach the width at +12. Returns the number of chars written.
    /// </summary>
    internal static unsafe uint AppendPadded(eka.types.basic_string_wchar* os, eka.stream.format_options_t* options, char* str, uint length, int unused, uint unusedLength)
    {
        // Every caller passes 0 and 0u for the last two arguments; nothing here reads them.
        uint width = *(uint*)((nint)options + 12);
        char fill = (char)*(int*)((nint)options + 16);
        uint written = length;
        for (; written < width; written++)
        {
            AppendChars(os, &fill, &fill + 1, default(std.forward_iterator_tag));
        }
        AppendChars(os, str, str + length, default(std.forward_iterator_tag));
        return written;
    }

    /// <summary>
    /// TraceStream2's write of a wide char range. The stream holds the text it was given as an eka
    /// wide string at +0; the two middle arguments are 0 at every call site and are not read.
    /// </summary>
    internal static unsafe void WriteTraceChars(eka.detail.TraceStream2* os, int unused, uint unusedFlags, char* str, uint length)
    {
        AppendChars((eka.types.basic_string_wchar*)os, str, str + length, default(std.forward_iterator_tag));
    }

    /// <summary>
    /// The narrow form: each byte of the eka narrow string becomes one wide char of the trace text.
    /// </summary>
    internal static unsafe void WriteTraceChars(eka.detail.TraceStream2* os, int unused, uint unusedFlags, sbyte* str, uint length)
    {
        for (uint index = 0u; index < length; index++)
        {
            char c = (char)(byte)str[index];
            AppendChars((eka.types.basic_string_wchar*)os, &c, &c + 1, default(std.forward_iterator_tag));
        }
    }

    internal static unsafe void WriteTraceWideChars(eka.detail.TraceStream2* os, int unused, uint unusedFlags, char* str, uint length) => WriteTraceChars(os, unused, unusedFlags, str, length);

    /// <summary>
    /// HRESULT_FROM_WIN32: 0 stays 0, any other Win32 error becomes 0x80070000 | error.
    /// </summary>
    internal static int HResultFromWin32(uint error)
    {
        return error == 0u ? 0 : (int)(0x80070000u | error);
    }

    /// <summary>
    /// Traces the header at the level through the tracer handed in: slot 3 of its vtable, the first
    /// method after QueryInterface, AddRef and Release, takes the level and the text and returns a
    /// result code.
    /// </summary>
    internal static unsafe int TraceHeader(eka.ITracer* tracer, eka.ITracer.TraceLevel level, sbyte* traceHeader)
    {
        return ((delegate*<eka.ITracer*, eka.ITracer.TraceLevel, sbyte*, int>)*(int*)(*(int*)tracer + 12))(tracer, level, traceHeader);
    }
}
