// Host stand-in: what the PROFINET IO configuration (279) asks of the platform beyond the other stand-in files.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>
   /// The language model manager's event after a task configuration changed (the PROFINET IO configuration checks
   /// its bus cycle tasks then). A version beside ILanguageModelManager17, which the configuration holds.
   /// </summary>
   public interface ILanguageModelManagerTaskConfigEvents
   {
      event CompileEventHandler TaskConfigChanged;
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class TreeTableView
   {
      /// <summary>Scales the view to the current font and resolution; the stand-in's view keeps its size.</summary>
      public void PerformAutoScale() { }

      /// <summary>Fits the columns to the view's width; the stand-in's columns keep their widths.</summary>
      public void FitToControl(bool bAdjust, bool bVisibleOnly) { }
   }

   public partial class LabelTreeTableViewRenderer
   {
      /// <summary>The text colour of a cell that cannot be edited.</summary>
      protected virtual System.Drawing.Brush GetReadOnlyForeColorBrush(TreeTableViewNode node, int nColumnIndex) { return new System.Drawing.SolidBrush(System.Drawing.SystemColors.GrayText); }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The literal converter's later version: LTIME literals (the PROFINET record data editor shows network time differences with it).</summary>
   public interface IConverterToIEC2 : IConverterToIEC
   {
      /// <summary>An LTIME literal ("LTIME#1d2h3m4s5ms6us7ns") of that many nanoseconds.</summary>
      string GetLDuration(long nanoseconds);
   }

   /// <summary>The converters' call forms of other versions (the PROFINET IO configuration, 279).</summary>
   public static class LiteralConverterProfinetForms
   {
      /// <summary>A TIME literal ("T#1d2h3m4s5ms") of that many milliseconds.</summary>
      public static string GetDuration(this IConverterToIEC converter, long milliseconds)
      {
         System.Text.StringBuilder text = new System.Text.StringBuilder("T#");
         if (milliseconds < 0)
         {
            text.Append('-');
            milliseconds = -milliseconds;
         }
         long[] units = { 86400000L, 3600000L, 60000L, 1000L, 1L };
         string[] names = { "d", "h", "m", "s", "ms" };
         bool any = false;
         for (int i = 0; i < units.Length; i++)
         {
            long count = milliseconds / units[i];
            milliseconds %= units[i];
            if (count > 0)
            {
               text.Append(count).Append(names[i]);
               any = true;
            }
         }
         if (!any)
            text.Append("0ms");
         return text.ToString();
      }

      /// <summary>Parses an IEC real literal into its value and type class (the out form of the ref form).</summary>
      public static void GetReal(this ILiteralConverter converter, string stLiteral, out object value, out TypeClass typeClass)
      {
         value = null;
         typeClass = TypeClass.REAL;
         converter.GetReal(stLiteral, ref value, ref typeClass);
      }
   }
}
