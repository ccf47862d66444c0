using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
	//-------------------------------------------------------------------------------
	// no need to export interface, the implementation ist all we need
	[TypeGuid("{0CD79BA6-C8DB-437c-95BD-4B2C8E3C51C2}")]
	public class StyleListHelper : IStyleListHelper3, IStyleListHelper2, IStyleListHelper
    {
        //-------------------------------------------------------------------------------
        #region IStyleListHelper Members
        public IEnumerable<IStyleListItem> GetAllAvailableStyles(string stStyleWithExactVersion, bool bRespectSimplifiedHandling)
		{
			return GetAllAvailableStyles(stStyleWithExactVersion, bRespectSimplifiedHandling, false);
		}
		//-------------------------------------------------------------------------------
		public IEnumerable<IStyleListItem> GetAllAvailableStyles(string stStyleWithExactVersion, bool bRespectSimplifiedHandling, bool includeIndirectlyUsables)
		{
            return GetAllAvailableStyles(stStyleWithExactVersion, bRespectSimplifiedHandling, includeIndirectlyUsables, false);
        }

        public IEnumerable<IStyleListItem> GetAllAvailableStyles(string stStyleWithExactVersion, bool bRespectSimplifiedHandling, bool includeIndirectlyUsables, bool recentOnly)
        {
            // copy the list so that we can sort it without disturbing the repository content
            List<IVisualizationStyleIdentification> list;
            if (includeIndirectlyUsables)
                list = new List<IVisualizationStyleIdentification>(Fun.Map<IVisualizationStyleMetaInformation, IVisualizationStyleIdentification>(
                    meta => meta.Identification, Repository.Singleton.GetAllStylesUnchecked()));
            else
                list = new List<IVisualizationStyleIdentification>(Repository.Singleton.GetAllStyles());
            list.Sort(CompareDeviceIdent);

            if (bRespectSimplifiedHandling && Common.EnableSimplifiedStylesHandling || recentOnly)
                FilterStyles(list, stStyleWithExactVersion, recentOnly);

            return list.ConvertAll<IStyleListItem>(
                ident => new StyleItem(ident, bRespectSimplifiedHandling)
                );
        }

        //-------------------------------------------------------------------------------
        #endregion
        //-------------------------------------------------------------------------------
        int CompareDeviceIdent(IVisualizationStyleIdentification style1, IVisualizationStyleIdentification style2)
        {
            int nCompareRes = style1.LocalizedName.CompareTo(style2.LocalizedName);
            if (nCompareRes != 0)
                // have already found a difference
                return nCompareRes;

            nCompareRes = style1.LocalizedCompany.CompareTo(style2.LocalizedCompany);
            if (nCompareRes != 0)
                // have already found a difference
                return nCompareRes;

            return style1.Version.CompareTo(style2.Version);
        }


        //-------------------------------------------------------------------------------
        private void FilterStyles(List<IVisualizationStyleIdentification> styles, string stStyleWithExactVersion, bool inCaseOfExactMatchReturnNewestToo)
        {
            if (styles.Count == 0)
                return;

            IVisualizationStyleIdentification styleIdentWithExactVersion = null;
            if (stStyleWithExactVersion != null)
                styleIdentWithExactVersion = Repository.Singleton.ParseDisplayName(stStyleWithExactVersion);

            List<IVisualizationStyleIdentification> lstResult = new List<IVisualizationStyleIdentification>(styles.Count);
            for (int i = 0; i < styles.Count; i++)
            {
                IVisualizationStyleIdentification currentStyleIdent = styles[i];
                if (styleIdentWithExactVersion != null && 
                    StyleUtilities.GetCompanyCompatible(currentStyleIdent) == StyleUtilities.GetCompanyCompatible(styleIdentWithExactVersion) &&
                    currentStyleIdent.Name == styleIdentWithExactVersion.Name)
                {
                    // might be what we're looking for
                    if (styleIdentWithExactVersion.Version == currentStyleIdent.Version)
                    {
                        // exact version
                        lstResult.Add(currentStyleIdent);
                        if (inCaseOfExactMatchReturnNewestToo)
                        {
                            AddRecentStyleVersionOfCurrent(styles, lstResult, ref i);
                            // remove doublettes
                            if (lstResult.Count >= 2)
                                lstResult.RemoveAt(lstResult.Count - 2);
                        }
                        // remove doublettes
                        if (lstResult.Count >= 2 && lstResult[lstResult.Count - 1] == lstResult[lstResult.Count - 2])
                            lstResult.RemoveAt(lstResult.Count - 1);
                    }
                }
                else
                    AddRecentStyleVersionOfCurrent(styles, lstResult, ref i);
            }
            styles.Clear();
            styles.AddRange(lstResult);
        }

        //-------------------------------------------------------------------------------
        private void AddRecentStyleVersionOfCurrent(List<IVisualizationStyleIdentification> allStyles, List<IVisualizationStyleIdentification> lstResult, ref int i)
        {
            IVisualizationStyleIdentification current = allStyles[i];
            if (i == allStyles.Count - 1)
            {
                lstResult.Add(current);
                return;
            }
            while (i < allStyles.Count - 1)
            {
                IVisualizationStyleIdentification next = allStyles[i + 1];
                if (next.Name != current.Name ||
                    StyleUtilities.GetCompanyCompatible(next) != StyleUtilities.GetCompanyCompatible(current))
                {
                    // differing style
                    lstResult.Add(allStyles[i]);
                    return;
                }
                // same style family
                if (i == allStyles.Count - 2)
                {
                    // the next fellow is last entry, so it must be the newest style version
                    lstResult.Add(next);
                }
                i++;
                // take into account that i will be incremented by the for
            }

        }

        //-------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------
        // for debugging reasons
        [DebuggerDisplay("StyleItem: Displayed: {ToString()}, Ident: {_ident.DisplayName}")]
		private class StyleItem : IStyleListItem
		{
			//-------------------------------------------------------------------------------
            private readonly IVisualizationStyleIdentification _ident;
            private readonly string _stDisplay;

            //-------------------------------------------------------------------------------
            public StyleItem(IVisualizationStyleIdentification ident, bool bRespectSimplifiedHandling)
            {
                _ident = ident;
                if (bRespectSimplifiedHandling && Common.EnableSimplifiedStylesHandling)
                {
                    Match match = s_DisplayExtractor.Match(_ident.LocalizedDisplayName);
                    if (match.Success && match.Groups.Count == 3)
                        _stDisplay = match.Groups[1].Value + match.Groups[2].Value;
                    else
                        _stDisplay = _ident.LocalizedDisplayName;
                }
                else
                    _stDisplay = _ident.LocalizedDisplayName;
            }

            //-------------------------------------------------------------------------------
            public override string ToString()
            {
                return _stDisplay;
            }

            //-------------------------------------------------------------------------------
            public string DisplayNameToStore
            {
                get { return _ident.DisplayName; }
            }
            //-------------------------------------------------------------------------------
            static readonly Regex s_DisplayExtractor = new Regex("(.*, ).* \\((.*)\\)");

            //-------------------------------------------------------------------------------
        }
        //-------------------------------------------------------------------------------
    }
    //-------------------------------------------------------------------------------
}
