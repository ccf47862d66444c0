namespace Deployment.Search.Package.Internal
{
    internal static class SqlUtils
    {
        /// <summary>
        /// Turns user wildcards into LIKE wildcards and lowercases the result to match the Lower
        /// columns: "Foo*Ba?" becomes "foo%ba_". Null stays null.
        /// </summary>
        public static string? ConvertToSqlLikeString(this string? pattern) =>
            pattern?.ToLowerInvariant().Replace('*', '%').Replace('?', '_');
    }
}
