using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Every Editor has to implement at least one of the Interfaces IPropertyViewEditor, IPropertyViewEditor2 or IPropertyViewEditor3.
    ///        
	/// Implementing feature columns in property views an at least one editor has to implement IPropertyViewEditor3.
	/// This editor has to be free, too to allow the implementation of expressions. (The editor has to support positioning the parent with the
	/// GetPoisitonOffset and SetPositionOffset methods).
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IPropertyViewEditor
    {
        /// <summary>
        /// Shows the editor. 
        /// </summary>
        /// <param name="nodeDescription">Node description</param>
        /// <param name="nColumnIndex">Column index. It can be 0: value column, or 1 feature column.</param>
        /// <param name="cImmediate">If editing should begin immediately, if true, else for example a messagebox asks the user if the modification shall be stored.</param>
        /// <param name="bEditComplete">Indicates if the user entered the complete text (eg. pressed retrun key, so that the complete text shall be assigned to the cell immediatley.
        /// For example, as an unwrapped text edit, when ML was typed, and the user presses the return key, the text shall be assigned without pressing the return key again.)</param>
        /// <returns>Control for editing.</returns>
        Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete);

        /// <summary>
        /// End editing. 
        /// </summary>
        /// <param name="nodeDescription">Node description</param>
        /// <param name="control">Control used for editing.</param>
        /// <returns>Assigned value.</returns>
        object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control);
        
        /// <summary>
        /// Shows the editor with one left mouse click. 
        /// </summary>
        /// <param name="nodeDescription">Node description</param>
        /// <param name="nColumnIndex">Column index. It can be 0: value column, or 1 feature column.</param>
        bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex);
    }

    /// <summary>
    /// Extension interface for IPropertyViewEditor.
    /// Every Editor has to implement at least one of the Interfaces IPropertyViewEditor, IPropertyViewEditor2 or IPropertyViewEditor3.
    /// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewEditor2 : IPropertyViewEditor
	{
        /// <summary>
        /// For a possible reduced rotation of a node if the editor does not support transparency, the rotation is realised through changing the left and the top of a node by means of a offset.
        /// </summary>
        /// <param name="lPositionOffset">Position offset</param>
        /// <param name="control">Control</param>
        void SetPositionOffset(long lPositionOffset, Control control);
        
        /// <summary>
        /// For a possible reduced rotation of a node if the editor does not support transparency, the rotation is realised through changing the left and the top of a node by means of a offset.
        /// </summary>
        /// <param name="control">Control</param>
        /// <returns>Position offset</returns>
		long GetPositionOffset(Control control);
	}

    /// <summary>
    /// Extension interface for IPropertyViewEditor.
    /// Every Editor has to implement at least one of the Interfaces IPropertyViewEditor, IPropertyViewEditor2 or IPropertyViewEditor3.
    /// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewEditor3 : IPropertyViewEditor2, IPropertyViewEditor
	{
        /// <summary>
        ///  Perform a click on inherent button
        /// </summary>
        /// <param name="owner">Owner.</param>
        /// <param name="control">Control</param>
        /// <returns>Current control</returns>
        Control PerformButtonClick(IWin32Window owner, Control control);
        
        /// <summary>
        /// Indicates if the surface of a control shall be used for entering text.
        /// </summary>
        /// <param name="control">Control</param>
        /// <returns>True if the surface of a control shall be used for entering text, false otherwise (it can be a button, for example, or a combo box).</returns>
        bool IsTextEditable(Control control);
        
        /// <summary>
        /// For text edit editors.
        /// </summary>
        /// <param name="control">Control</param>
        /// <returns>The edited string.</returns>
        string ConvertToString(Control control);
        
        /// <summary>
        /// Convert from the edited string to the value.
        /// For text edit editors.
        /// </summary>
        /// <param name="stText">Edited string</param>
        /// <param name="control">Control</param>
        void ConvertFromString(string stText, Control control);		
	}
}
