/*
 * Orders version strings newest first by parsing them as System.Version, and falls back to text
 * order when parsing fails.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    // Comparer for version numbers (descending order)
    class VersionCompare : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            try
            {
                var version1 = new Version(x);
                var version2 = new Version(y);

                // Testing version2 against version1 gives descending order: Compare("1.10","1.9")
                // returns -1, so 1.10 sorts before 1.9, where a reversed text comparison would put
                // 1.9 first.
                if (version2 > version1)
                {
                    return 1;
                }
                else if (version2 < version1)
                {
                    return -1;
                }
                return 0;
            }
            catch
            {
                // Fallback, compare strings.
                return string.Compare(y, x);
            }
        }
    }
}
