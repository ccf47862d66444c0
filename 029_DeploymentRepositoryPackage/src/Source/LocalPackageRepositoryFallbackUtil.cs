/*
 * Runs a lookup, and if it fails runs the not-found callback once and retries the lookup once,
 * returning defaultResult if both attempts fail.
 */
using System;
using System.Threading.Tasks;

namespace Deployment.Repository.Package.Source
{
    internal static class LocalPackageRepositoryFallbackUtil
    {
        public static async Task<T> ExecuteAsync<T>(
            Func<Task> prepare,
            Func<Task<(T, bool)>> act,
            Func<Task> whenNotExists,
            T defaultResult)
        {
            await prepare();

            var (result, success) = await act();
            if (success) return result;

            // This is meant to populate whatever act reads, so only the second attempt can use its
            // effects.
            await whenNotExists();

            (result, success) = await act();
            if (success) return result;

            return defaultResult;
        }
    }
}
