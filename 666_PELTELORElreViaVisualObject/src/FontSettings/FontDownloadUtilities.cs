// Written from its callers (in no part): the target visualization's font embedding (TargetVisuLightHelper) and the
// visualization download's font files (VisuDownloadBase).
namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.VisualElem;

    internal static class FontDownloadUtilities
    {
        /// <summary>
        /// Checks the character ranges of a limited font download in the form the font data creator reads them:
        /// entries separated by ';', each "low-high" in hex (with an optional "U+") or a single "U+hex", none above
        /// 0xFFFF and low not above high (a hex value may also start with "0x", as the creator's conversion takes it). An entry it cannot read is reported as a warning at the visual manager.
        /// </summary>
        internal static bool CheckLimitedDownloadValueAndAddWarning(string stRange, int nProjectHandle, Guid gdObject)
        {
            if (IsValidRange(stRange))
                return true;
            global::PELTELOR.ElreVia.VisualObject.Common.AddVisualMessage(new VisualMessage(gdObject, nProjectHandle, global::PELTELOR.ElreVia.VisualObject.Strings.FontDownload_RangeErrorWarning, Severity.Warning));
            return false;
        }

        internal static bool IsValidRange(string stRange)
        {
            if (string.IsNullOrEmpty(stRange))
                return true;
            foreach (string stEntry in stRange.Split(';'))
            {
                string st = stEntry.Trim();
                if (st.Length == 0)
                    continue;
                string[] bounds = st.Split('-');
                int nLow, nHigh;
                if (bounds.Length == 2)
                {
                    if (!TryParseCodePoint(bounds[0], out nLow) || !TryParseCodePoint(bounds[1], out nHigh) || nLow > nHigh)
                        return false;
                }
                else if (bounds.Length != 1 || !st.StartsWith("U+") || !TryParseCodePoint(st, out nLow))
                {
                    return false;
                }
            }
            return true;
        }

        static bool TryParseCodePoint(string st, out int nValue)
        {
            nValue = 0;
            st = st.Trim();
            if (st.StartsWith("U+") || st.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                st = st.Substring(2);
            return st.Length > 0 && int.TryParse(st, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out nValue) && nValue <= 0xFFFF;
        }

        /// <summary>
        /// The names of the used fonts that are to be downloaded: those whose download the project's font download
        /// settings permit (DownloadActiv). A font whose download is not decided yet would be put to the user in the
        /// font download dialog (FontDownload_DialogText); that dialog is in no part, so such a font is left out of
        /// the download and stays undecided.
        /// </summary>
        internal static List<string> ShowFontDownloadDialog(IFontDownloadInfoSet infoSets, VisualizationTargetsettings visuSettings, IEnumerable<ISingleFontAndRangeInfo> fonts)
        {
            var result = new List<string>();
            if (infoSets == null || fonts == null)
                return result;
            foreach (ISingleFontAndRangeInfo font in fonts)
            {
                if (font == null || result.Contains(font.Fontname))
                    continue;
                foreach (IFontDownloadInfo info in infoSets.FontDownloadInfos)
                {
                    if (info.BehaviourForDownloadDefined && info.DownloadActiv && string.Equals(info.Fontname, font.Fontname, StringComparison.Ordinal))
                    {
                        result.Add(font.Fontname);
                        break;
                    }
                }
            }
            return result;
        }
    }
}
