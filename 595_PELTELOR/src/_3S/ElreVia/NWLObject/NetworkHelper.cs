using System;
using System.Linq;

namespace _3S.ElreVia.NWLObject
{
    /// <summary>
    /// Stateless helpers for network content. It is abstract only so that it is never instantiated.
    /// </summary>
    internal abstract class NetworkHelper
    {
        static NetworkHelper()
        {
        }

        /// <summary>
        /// Gets the max nested level for a provided st expression.
        /// </summary>
        /// <param name="stExpression">St expression.</param>
        /// <returns>Max nested level.</returns>
        public static int GetMaxNestedLevel(string stExpression)
        {
            // Counts the deepest parenthesis nesting by plain character scan. For example,
            // "(a+(b))" gives 2, and an empty string gives 0. Parentheses inside string literals
            // or comments are counted too.
            int nCurrentNestedLevel = 0;
            int nMaxNestedLevel = 0;

            foreach (char ch in stExpression)
            {
                if (ch == '(')
                {
                    ++nCurrentNestedLevel;
                    nMaxNestedLevel = Math.Max(nMaxNestedLevel, nCurrentNestedLevel);
                }
                if (ch == ')')
                {
                    // An extra ')' drives the level below zero, so later '(' must first climb back
                    // past 0 before raising the maximum.
                    --nCurrentNestedLevel;
                }
            }
            return nMaxNestedLevel;
        }
    }
}
