/*
 * Adapts an IPropertyViewEditor so the tree-table view can use it as an ITreeTableViewEditor2.
 * Each call builds a PropertyViewNodeDescription from the node's cell and passes it to the wrapped
 * editor, then returns the editor's result. AcceptEdit always describes column 1, whatever column
 * was edited. The position-offset calls reach the editor only when it also implements
 * IPropertyViewEditor2. Otherwise setting an offset does nothing and reading one returns 0.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.PropertyView2
{
  public class GenericPropertyViewEditorWrapper : ITreeTableViewEditor2
  {
    private readonly IPropertyViewEditor _editor;

    public GenericPropertyViewEditorWrapper(IPropertyViewEditor editor)
    {
      _editor = editor;
    }

    public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      IPropertyViewNodeDescription description = 
        new PropertyViewNodeDescription(node, nColumnIndex);

      return _editor.BeginEdit(description, nColumnIndex, cImmediate, ref bEditComplete);
    }

    public object AcceptEdit(ITreeTableViewNode node, Control control)
    {
      IPropertyViewNodeDescription description =
        new PropertyViewNodeDescription(node, 1);

      return _editor.AcceptEdit(description, control);
    }

    public virtual bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
    {
      IPropertyViewNodeDescription description =
        new PropertyViewNodeDescription(node, nColumnIndex);

      return _editor.OneClickEdit(description, nColumnIndex);
    }

    public void SetPositionOffset(long lPositionOffset, Control control)
    {
      IPropertyViewEditor2 editor2 = _editor as IPropertyViewEditor2;
      // The null-conditional call turns this into a no-op for editors without
      // IPropertyViewEditor2.
      editor2?.SetPositionOffset(lPositionOffset, control);
    }

    public long GetPositionOffset(Control control)
    {
      IPropertyViewEditor2 editor2 = _editor as IPropertyViewEditor2;
      // Falls back to 0 when the editor lacks IPropertyViewEditor2.
      return editor2?.GetPositionOffset(control) ?? 0;
    }
  }
}
