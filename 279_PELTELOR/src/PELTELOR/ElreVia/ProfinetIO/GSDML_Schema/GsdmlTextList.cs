using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML_Schema
{
    /// <summary>
    /// The PROFINET diagnosis text list that the text list factory of this part creates (DeviceAdder's
    /// "ProfinetDiagnosisTxt"): one row per standard channel error type, its ID the error type as a decimal number
    /// and its default text the error's text, so that an application can show the text of a channel error type it
    /// reads from a device.
    /// </summary>
    internal static class GsdmlTextList
    {
        internal static void CreateDiagMessages(int projectHandle, ITextListObject2 textList)
        {
            if (textList == null)
                return;
            foreach (KeyValuePair<ushort, string> errorType in DiagMessageFactory.StandardErrorTypes)
            {
                textList.AddEmptyRow();
                ITextListRow row = textList.GetTextListRowAt(textList.Count - 1);
                row.ID = errorType.Key.ToString(CultureInfo.InvariantCulture);
                row.Default = errorType.Value;
            }
        }
    }
}
