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

      /// <summary>Fits the columns to the view's width; the stand-in lays out no columns.</summary>
      public void FitToControl(bool bAdjust, bool bVisibleOnly) { }
   }

   public partial class LabelTreeTableViewRenderer
   {
      /// <summary>The text colour of a cell that cannot be edited.</summary>
      protected virtual System.Drawing.Brush GetReadOnlyForeColorBrush(TreeTableViewNode node, int nColumnIndex) { return new System.Drawing.SolidBrush(System.Drawing.SystemColors.GrayText); }
   }
}
