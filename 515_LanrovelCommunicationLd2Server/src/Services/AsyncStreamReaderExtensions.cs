using System.Runtime.CompilerServices;
using Grpc.Core;

namespace Lanrovel.Communication.Ld2.Server.Services;

/// <summary>
/// Reads a client's request stream to its end (the served gRPC API offers ReadAllAsync only on
/// newer frameworks; MessageService.WriteFile reads its file parts through it).
/// </summary>
internal static class AsyncStreamReaderExtensions
{
    public static async IAsyncEnumerable<T> ReadAllAsync<T>(this IAsyncStreamReader<T> reader, [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        while (await reader.MoveNext(cancellationToken).ConfigureAwait(false))
            yield return reader.Current;
    }
}
