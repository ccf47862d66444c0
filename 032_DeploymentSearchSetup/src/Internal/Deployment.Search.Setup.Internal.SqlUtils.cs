/*
 * Turns a wildcard pattern into a lowercase SQL LIKE pattern, so 'Ab*?' becomes 'ab%_'; null stays
 * null.
 */
namespace Deployment.Search.Setup.Internal
{
    internal static class SqlUtils
    {
        public static string ConvertToSqlLikeString(string pattern)
        {
            if (pattern == null)
                return null;

            pattern = pattern.ToLower();
            pattern = pattern.Replace('*', '%');
            pattern = pattern.Replace('?', '_');
            return pattern;
        }
    }
}
