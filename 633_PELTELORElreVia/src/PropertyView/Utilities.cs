/*
 * Helper routines for the property view. One normalizes a font string so its size is a whole
 * number. One resolves a color setting that may hold either a named color or a direct color. One
 * swaps an open view for another in the host frame. The routines share no state.
 */
#region

using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Text;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using System.Windows.Forms;


#endregion

namespace PELTELOR.ElreVia.PropertyView {
     internal static class Utilities {

          /// <summary>
          /// Rounds the font size and separates the parts with ';'
          /// </summary>
          internal static string AdaptFontSize(string stFont) {
               try {
                    // Semicolons are tried first; commas are used only when splitting on ';' gives
                    // fewer than two parts. For example, "Arial, 10.5pt, Bold" splits on ',' into
                    // "Arial", " 10.5pt" and " Bold".
                    string[] array = stFont.Split(new[] { ';' });
                    if (array.Length < 2) {
                         array = stFont.Split(new[] { ',' });
                    }
                    if (array.Length >= 2) {
                         string stFontSize = array[1];
                         stFontSize = stFontSize.Replace("pt", "");
                         double fSize;
                         // The size is parsed with the current culture; a size that does not parse
                         // returns the input unchanged.
                         if (!double.TryParse(stFontSize, out fSize)) {
                              return stFont;
                         }

                         // Math.Round rounds halves to even, so 10.5 becomes 10 and 11.5 becomes
                         // 12. The leading space keeps a space after each ';'. Tracing the example
                         // gives "Arial; 10; Bold".
                         stFontSize = " " + Math.Round(fSize);
                         var sb = new StringBuilder(array[0] + ";" + stFontSize);
                         for (int i = 2; i < array.Length; i++) {
                              sb.Append(';').Append(array[i]);
                         }
                         return sb.ToString();
                    }
                    return stFont;
               } catch (Exception) {
                    // Any exception, including the one from Split on a null input, returns the
                    // input as is.
                    return stFont;
               }
          }


          /// <summary>
          /// NamedColor has priority over Color; without either, black is used
          /// </summary>
          internal static Color GetColorOrNamedColor(ColorOrNamedColor ColValue) {

               // A named color takes priority: it is resolved, stored in Color and returned.
               if (NamedColorHelper.IsNamedColor((object[])ColValue.NamedColor)) {
                    ColValue.Color = NamedColorHelper.GetColor((object[])ColValue.NamedColor);
                    return ColValue.Color.Value;
               }

               if (ColValue.Color.HasValue) {
                    return ColValue.Color.Value;
               }
               // With neither a named color nor a direct color set, black is stored in Color and
               // returned.
               ColValue.Color = Color.Black;
               return ColValue.Color.Value;
          }

          internal static void SwitchView(IView viewToClose, IView viewToShow) {
               if (viewToClose == null || viewToShow == null) {
                    return;
               }
               var frame = APEnvironment.Engine.Frame as IFrame5;
               // The swap continues only if the frame is an IFrame5 and the view to close is
               // either visible or the active view; otherwise nothing happens.
               if ((frame == null || !frame.IsVisible(viewToClose)) && ((frame != null ? ((IFrame)frame).ActiveView : null) != viewToClose)) {
                    return;
               }
               ((IFrame)frame).CloseView(viewToClose);
               IViewInfo info = frame.GetViewInfo(viewToShow);
               ((IFrame)frame).OpenView(info.FactoryGuid, info.InstanceData);
          }
     }

}
