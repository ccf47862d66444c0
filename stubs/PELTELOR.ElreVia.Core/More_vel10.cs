// Stand-in for the IDE platform's tree-table model (the host's controls are not rebuilt): the notice that a model's
// columns changed, which the XY chart configuration dialog's tree model (663) passes on. Called members only.
namespace PELTELOR.ElreVia.Controls.Controls
{
   public abstract partial class AbstractTreeTableModel
   {
      /// <summary>The columns changed: the views show the whole tree anew.</summary>
      protected void RaiseColumnsChanged()
      {
         RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
      }
   }
}
