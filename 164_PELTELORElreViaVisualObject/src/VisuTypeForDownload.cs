/*
 * Kinds of special download, chosen by explicit values 0 to 2.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Type of special download
    /// </summary>
    [TypeGuid("{C67A7C7F-BF73-4433-84BF-F4B8A9B799F2}")]
    public enum VisuTypeForDownload
    {
        /// <summary>
        /// Zero, the default value of the enum, means no special download.
        /// </summary>
        [ReleasedEnumMember]
        NoDownloadType = 0,
        [ReleasedEnumMember]
        BitmapFontDownload = 1,
        [ReleasedEnumMember]
        TrueTypeFontDownload = 2
    }
}
