using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>
    /// Extension interface for IPropertyViewEx2.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IPropertyViewEx3: IPropertyViewEx2
    {
        /// <summary>
        /// Returns the nodes that are currently selected in the view.
        /// </summary>
        IPropertyViewNode[] GetSelectedNodes();
        // kind of modified position offset
        void SetEditPositionOffset(IPropertyViewNode node, int nIndex, long lPositionOffset, bool bCancelEdit);
        // kind of modified position offset
        long GetEditPositionOffset(IPropertyViewNode viewNode, int nIndex);
        /// <summary>
        /// Asks the view to make sure its editor view is shown in front.
        /// </summary>
        void CheckEditorViewInFront();
    }

    /// <summary>
    /// Extension interface for IPropertyViewEx3. ParentEditor.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IPropertyViewEx4: IPropertyViewEx3
    {
        /// <summary>
        /// Gives access to the editor view that hosts this property view.
        /// </summary>
        IEditorView ParentEditor {get;}
        
    }

    /// <summary>
    /// Extension interface for IPropertyViewEx4. DoubleClick and RightClick.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IPropertyViewEx5: IPropertyViewEx4
    {
        /// <summary>
        /// Gets raised when someone double-clicks on a cell.
        /// </summary>
        event EventHandler<PropertyViewMouseEventArgs> DoubleClicked;

        /// <summary>
        /// Gets raised when someone clicks with right mouse button on a cell.
        /// </summary>
        event EventHandler<PropertyViewMouseEventArgs> RightClicked;
    }

}
