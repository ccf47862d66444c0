/*
 * Extension helpers on IStorage. One collects enumerated keys into a list; the other builds a
 * single fingerprint of a set of objects from their ETags.
 */
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Security.Cryptography;
using System.Text;

namespace Deployment.Storage;

public static class StorageExtensions
{
    /// <summary>
    /// Aggregate emits only when the source completes, so the task yields all keys at once. An
    /// empty source yields the empty seed list, and an error in the source faults the task.
    /// </summary>
    public static Task<IEnumerable<string>> EnumerateObjectsAsync(this IStorage storage, string prefix = "", CancellationToken cancellationToken = default)
    {
        return storage.EnumerateObjects(prefix)
            .Aggregate(new List<string>(), (accumulator, nextKey) =>
            {
                accumulator.Add(nextKey);
                return accumulator;
            })
            .Select(list => list.AsEnumerable())
            .ToTask(cancellationToken);
    }

    /// <summary>
    /// Duplicate keys collapse, and keys are sorted, so input order does not matter. For example,
    /// keys b and a with ETags 2 and 1 give the string "a=1;b=2", which is hashed with SHA-256 into
    /// 64 lowercase hex characters. No keys hash the empty string.
    /// </summary>
    public static async Task<string> CalculateCombinedETagAsync(
        this IStorage storage,
        IEnumerable<string> keys,
        CancellationToken cancellationToken = default)
    {
        var etagDictionary = new Dictionary<string, string>();
        foreach (var key in keys ?? throw new ArgumentNullException(nameof(keys)))
        {
            cancellationToken.ThrowIfCancellationRequested();
            var metadata = await storage.GetObjectMetadataAsync(key, cancellationToken);
            etagDictionary[key] = metadata.ETag;
        }

        var orderedKeys = etagDictionary.Keys.OrderBy(k => k);
        var combinedString = string.Join(";", orderedKeys.Select(k => $"{k}={etagDictionary[k]}"));

        using var sha256 = SHA256.Create();
        var combinedBytes = Encoding.UTF8.GetBytes(combinedString);
        var hashBytes = sha256.ComputeHash(combinedBytes);
        return BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
    }
}
