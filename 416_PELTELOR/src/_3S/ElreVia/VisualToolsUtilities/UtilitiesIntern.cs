using System;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  /// <summary>static class for internal methods</summary>
  internal static class UtilitiesIntern
  {
    /// <summary>Adds the names of all known cultures to the auto completion source of the textbox</summary>
    /// <param name="tb">textbox</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1307:SpecifyStringComparison", MessageId = "System.String.StartsWith(System.String)")]
    internal static void AddCulturesToAutoCompletion(TextBox tb)
    {
      System.Diagnostics.Debug.Assert(tb != null, "tb != null");
      foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.AllCultures))
      {
        // Names are appended without clearing the source first, so a second call on the same
        // textbox adds every culture name again.
        tb.AutoCompleteCustomSource.Add(ci.Name);
      }
    }
  }
}
