/*
 * Edits a stored short whose size is shown in a text box. The editor displays its absolute value,
 * and on accept it parses the text, clamps it to 0–100 and stores it negated.
 */
namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    using PELTELOR.ElreVia.PropertyView;
    using System;
    using System.Windows.Forms;

    public class SliderScaleProportionEditor : TextBoxPropertyViewEditor, IPropertyViewEditor
    {
        private const short MAX = 100;
        private const short MIN = 0;

        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            string s = base.AcceptEdit(nodeDescription, control) as string;
            short num = 0;
            // If parsing fails, num stays 0. For example, "150" clamps to 100 and is stored as
            // -100, while "-20" clamps to 0.
            short.TryParse(s, out num);
            num = Math.Max((short) 0, Math.Min(num, (short) 100));
            return (short) -num;
        }

        protected override object GetValue(IPropertyViewNodeDescription nodeDescription)
        {
            return Math.Abs((short) nodeDescription.Value);
        }
    }

    public class SliderScaleProportionEditorFactory : IPropertyViewEditorFactory
    {
        private IPropertyViewEditor _editor;

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            // A single editor is created on first use and returned for every guid afterward.
            return this._editor ?? (this._editor = new SliderScaleProportionEditor());
        }
    }
}
