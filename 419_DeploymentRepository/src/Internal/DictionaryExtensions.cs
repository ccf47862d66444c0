/*
 * Produces a lowercase hexadecimal SHA-256 digest of a string dictionary's contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Deployment.Repository.Internal;

internal static class DictionaryExtensions
{
    public static string CalculateHash(this IDictionary<string, string> dictionary)
    {
        // Sorting the keys makes the hash independent of the dictionary's enumeration order.
        var keys = dictionary.Keys.OrderBy(k => k);
        // For {b:2, a:1} the hashed text is "a=1;b=2".
        var plain = string.Join(";", keys.Select(k => k + "=" + dictionary[k]));
        using var hasher = SHA256.Create();

        var plainBytes = Encoding.UTF8.GetBytes(plain);
        var hashBytes = hasher.ComputeHash(plainBytes);
        return BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
    }
}
