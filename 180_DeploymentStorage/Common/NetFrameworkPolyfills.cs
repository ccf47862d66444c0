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
    }

    extension(ValueTask)
    {
        public static ValueTask CompletedTask => default;
    }

    extension(Stream stream)
    {
        public async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
        {
            if (MemoryMarshal.TryGetArray<byte>(buffer, out var segment))
                return await stream.ReadAsync(segment.Array!, segment.Offset, segment.Count, cancellationToken);
            var array = new byte[buffer.Length];
            var read = await stream.ReadAsync(array, 0, array.Length, cancellationToken);
            array.AsMemory(0, read).CopyTo(buffer);
            return read;
        }

        public void Write(ReadOnlySpan<byte> buffer) => stream.Write(buffer.ToArray(), 0, buffer.Length);
    }
}
