using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView2
{
    /// <summary>
    /// interface for the editor of a tree table view
    /// </summary>
    [ReleasedInterface]
    public interface ITreeTableViewEditor
    {
        /// <summary>
        /// begin editing
        /// </summary>
        /// <param name="node">the node being edited</param>
        /// <param name="nColumnIndex">the index of the column to be edit</param>
        /// <param name="cImmediate">
        /// the character that was being typed to call this function; 
        /// it has to be given for the control, to get this 
        /// character as the first input into the edit field
        /// </param>
        /// <param name="bEditComplete">under any circumstances reset this to true 
        /// at the beginning of this method!
        /// otherwise the behaviour of this method is
        /// undefined; <b>you may not allow</b> to set this to false to indicate
        /// inplace-editing; this example should never occur ( .. for illustration ... )
        /// <code>
        /// 
        /// Control IList3EditDialog.BeginEdit(ITreeView.Node node, ref bool bEditComplete)
        /// {
        /// 
        ///   bEditComplete = false; // is forbidden ! ! ! ! ! !
        ///   return FormInPlace;    // is forbidden ! ! ! ! ! !
        ///
        ///  }
        /// </code>
        /// </param>
        /// <returns>the control that will be used for editing</returns>
        Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete);

        /// <summary>
        /// accept the editing and set the new value in the model
        /// </summary>
        /// <param name="node">the node that has been edited</param>
        /// <param name="control">the control that has been used for editing; 
        /// this is the control that has been returned from the call to BeginEdit
        /// </param>
        /// <returns>the edited value</returns>
        object AcceptEdit(ITreeTableViewNode node, Control control);

        /// <summary>
        /// This function is called after mouse click inside the active cell to know if the view enters in edit mode
        /// </summary>
        /// <param name="node">the node that has been selected</param>
        /// <param name="nColumnIndex">the index of the column that has been clicked</param>
        /// <returns>true if the view has to enter in edit mode</returns>
        bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex);
    }
}
