/*
 * Detects cycles in chains of base styles by following each style's base display name until a
 * style has no base. The generic checker depends on an adapter for name lookups. The repository
 * adapter resolves identifications through a RepositorySource without checks.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles
{
    internal class StylesRecursionStyleReposAdapter : IStylesRecursionCheckAdapter<IVisualizationStyle2>
    {
        private RepositorySource _src;

        internal StylesRecursionStyleReposAdapter(RepositorySource src)
        {
            this._src = src;
        }

        public IVisualizationStyle2 FindStyleFromIdent(IVisualizationStyleIdentification ident)
        {
            return this._src.FindStyleByIdentUnchecked(ident);
        }

        public string DisplayName(IVisualizationStyle2 arg)
        {
            return arg.Identification.DisplayName;
        }

        public string BaseDisplayName(IVisualizationStyle2 arg)
        {
            return arg.BaseStyleDisplayName;
        }
    }

    internal class StylesRecursionChecker<T>
        where T : class
    {
        private readonly IStylesRecursionCheckAdapter<T> _adapter;

        internal StylesRecursionChecker(IStylesRecursionCheckAdapter<T> adapter)
        {
            this._adapter = adapter;
        }

        #region Extended Styles

        #region Recursion Checking


        /// <summary>
        /// These two overloads call the full method and discard the output the caller does not
        /// need.
        /// </summary>
        internal bool CausesRecursions(T style, out string recursionInfo)
        {
            bool unused;
            return CausesRecursions(style, out recursionInfo, out unused);
        }

        internal bool CausesRecursions(T style, out bool resolvedCompletely)
        {
            string unused;
            return CausesRecursions(style, out unused, out resolvedCompletely);
        }

        /// <summary>
        /// Names are collected along the chain, and a cycle is found when the current style's base
        /// name is already in the list. For example, with A based on B and B based on A, the list
        /// grows from [A] to [A, B], and B's base A is found, so the method returns true with "A
        /// -&gt; \nB -&gt; \nA". A base name that cannot be parsed or found ends the walk with
        /// false and sets resolvedCompletely to false.
        /// </summary>
        internal bool CausesRecursions(T style, out string recursionInfo, out bool resolvedCompletely)
        {
            recursionInfo = string.Empty;
            resolvedCompletely = true;
            List<string> involvedStyles = new List<string>();
            involvedStyles.Add(_adapter.DisplayName(style));
            while (this._adapter.BaseDisplayName(style) != null)
            {
                IVisualizationStyleIdentification ident;
                if (DisplayNameHelper.TryParseDisplayName(_adapter.BaseDisplayName(style), out ident))
                {
                    style = this._adapter.FindStyleFromIdent(ident);

                    if (style == null)
                    {
                        resolvedCompletely = false;
                        return false;
                    }
                    involvedStyles.Add(_adapter.DisplayName(style));
                    if (_adapter.BaseDisplayName(style) == null)
                    {
                        break;
                    }
                    // Names are compared as exact strings, so a base name matches only a display
                    // name spelled the same way.
                    if (involvedStyles.Contains(_adapter.BaseDisplayName(style)))
                    {
                            involvedStyles.Add(this._adapter.BaseDisplayName(style));
                            recursionInfo = string.Join(" -> \n", involvedStyles);
                            return true;
                    }
                }
                else
                {
                    resolvedCompletely = false;
                    return false;
                }
            }
            return false;
        }

        #endregion

        #endregion
    }
}
