using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    /// <summary>
    /// Edits a row of the Visual Element's properties view in a plain text box (the editor beside
    /// TextBoxPropertyViewRenderer; written from its callers). Derived editors convert the node's
    /// value to the shown text (GetValue) and the accepted text back to a value (AcceptEdit).
    /// </summary>
    public class TextBoxPropertyViewEditor : IPropertyViewEditor
    {
        public virtual Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TextBox textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.None;
            textBox.Bounds = nodeDescription.Bounds;
            textBox.Font = nodeDescription.Font;
            // A typed character that opened the editor replaces the text, as in a grid cell.
            if (cImmediate != '\0')
            {
                textBox.Text = cImmediate.ToString();
                textBox.SelectionStart = textBox.Text.Length;
            }
            else
            {
                object value = GetValue(nodeDescription);
                textBox.Text = value != null ? value.ToString() : String.Empty;
                textBox.SelectAll();
            }
            return textBox;
        }

        public virtual object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            return control != null ? control.Text : null;
        }

        public virtual bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return false;
        }

        protected virtual object GetValue(IPropertyViewNodeDescription nodeDescription)
        {
            return nodeDescription.Value;
        }
    }
}
