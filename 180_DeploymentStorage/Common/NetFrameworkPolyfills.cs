/*
 * C# extension blocks add static and instance members to string, StringSplitOptions, BitConverter,
 * ValueTask and Stream, each forwarding to an overload that .NET Framework has, so the same calls
 * compile on both.
 */
using System.Runtime.InteropServices;

namespace System;

/// <summary>
/// Members of newer .NET that the deployment code calls and .NET Framework 4.8 lacks.
/// </summary>
public static class NetFrameworkPolyfills
{
    extension(string)
    {
        public static string Join(char separator, IEnumerable<string?> values) => string.Join(separator.ToString(), values);
    }

    extension(string text)
    {
        public bool Contains(char value) => text.IndexOf(value) >= 0;

        public bool StartsWith(char value) => text.Length > 0 && text[0] == value;

        public string[] Split(char separator, StringSplitOptions options)
        {
            // Only RemoveEmptyEntries is passed on, since the framework's Split does not know the
            // value 2; when trimming is asked for, emptiness is checked again after Trim, so " a ,
            // ,b" split on ',' with both flags gives "a" and "b".
            var parts = text.Split(new[] { separator }, options & StringSplitOptions.RemoveEmptyEntries);
            if ((options & StringSplitOptions.TrimEntries) == 0)
                return parts;
            var trimmed = parts.Select(p => p.Trim());
            return ((options & StringSplitOptions.RemoveEmptyEntries) != 0 ? trimmed.Where(p => p.Length > 0) : trimmed).ToArray();
        }
    }

    extension(StringSplitOptions)
    {
        /// <summary>Trims each part; newer .NET has it as the enum's value 2.</summary>
        public static StringSplitOptions TrimEntries => (StringSplitOptions)2;
    }

    extension(BitConverter)
    {
        public static ushort ToUInt16(byte[] value) => BitConverter.ToUInt16(value, 0);

        public static uint ToUInt32(byte[] value) => BitConverter.ToUInt32(value, 0);
    }

    extension(ValueTask)
    {
        public static ValueTask CompletedTask => default;
    }

    extension(Stream stream)
    {
        public async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
        {
            // When the memory wraps an array, the read goes straight into it; otherwise a
            // temporary array is filled and only the bytes actually read are copied back.
            if (MemoryMarshal.TryGetArray<byte>(buffer, out var segment))
                return await stream.ReadAsync(segment.Array!, segment.Offset, segment.Count, cancellationToken);
            var array = new byte[buffer.Length];
            var read = await stream.ReadAsync(array, 0, array.Length, cancellationToken);
            array.AsMemory(0, read).CopyTo(buffer);
            return read;
        }

        public Task CopyToAsync(Stream destination, CancellationToken cancellationToken) => stream.CopyToAsync(destination, 81920, cancellationToken);

        public void Write(ReadOnlySpan<byte> buffer) => stream.Write(buffer.ToArray(), 0, buffer.Length);
    }
}
