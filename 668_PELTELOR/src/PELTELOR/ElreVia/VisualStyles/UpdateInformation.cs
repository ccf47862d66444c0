/*
 * Holds one style in use, the newer versions available for it and the version the user picked.
 * SelectedUpdateVersion stays null until it is set, and Save skips entries whose value is still
 * null.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
    internal class UpdateInformation
    {
        #region Fields

        internal readonly IVisualizationStyleIdentification StyleIdent;
        internal readonly Version[] AvailableUpdateVersions;
        internal Version SelectedUpdateVersion;

        #endregion

        #region Constructors

        internal UpdateInformation(string stDisplayName, Version[] availableUpdateVersions)
        {
            // The parse result is ignored, so StyleIdent stays null when the display name cannot
            // be parsed.
            DisplayNameHelper.TryParseDisplayName(stDisplayName, out StyleIdent);

            // sort available versions descending so they can easier be displayed in a combo box
            List<Version> listVersionsDescending = new List<Version>();
            // Copies the versions in reverse order. GetStyles passes an ascending list, so [1.1,
            // 1.2, 2.0] becomes [2.0, 1.2, 1.1], with the newest first.
            for (int i = availableUpdateVersions.Length - 1; i >= 0; i--)
            {
                listVersionsDescending.Add(availableUpdateVersions[i]);
            }
            AvailableUpdateVersions = listVersionsDescending.ToArray();
        }

        #endregion

    }
}
