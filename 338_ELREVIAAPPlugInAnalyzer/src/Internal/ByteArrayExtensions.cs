using System;
using System.Security.Cryptography;

namespace ELREVIA.APPlugInAnalyzer.Internal;

internal static class ByteArrayExtensions
{
    /// <summary>
    ///     Returns the last 8 bytes of the SHA1-Signature of the full key as we expect them in public key token.
    /// </summary>
    public static byte[] GetKeyTokenFromFullKey(this byte[] fullKey)
    {
        // Null or empty input is returned unchanged.
        if (fullKey == null || fullKey.Length == 0)
            return fullKey;

        var sha = new SHA1CryptoServiceProvider();
        byte[] signature = sha.ComputeHash(fullKey);
        var token = new byte[8];
        // Takes the last 8 hash bytes in reverse order. With a 20-byte hash, token[0] is hash[19]
        // and token[7] is hash[12].
        for (var i = 0; i < 8; i++)
            token[i] = signature[signature.Length - (i + 1)];
        return token;
    }

    /// <summary>
    ///     All bytes are concatenated with no separators
    /// </summary>
    public static string ToHexToken(this byte[] bytes)
    {
        // Returns the literal text "null" for a missing or empty array, so the output is never
        // empty.
        if (bytes == null || bytes.Length == 0)
            return "null";
        // For example, bytes 0A 1B become "0A1B".
        return BitConverter.ToString(bytes).Replace("-", "");
    }
}
