using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    /// <summary>
    /// Edits a font size (IFontSizeObject): an expression followed by one of the given units, shown and
    /// typed as FontSizeObjectRenderer draws it ("12 &lt;pt&gt;"; "12 pt" and "12" are read too, the
    /// latter keeping the unit the value had). Written from the property tree generator, its one caller.
    /// </summary>
    public class FontSizeVariableTreeTableViewEditor : TextBoxPropertyViewEditor
    {
        private readonly string[] _units;

        public FontSizeVariableTreeTableViewEditor(string[] units)
        {
            _units = units;
        }

        /// <summary>Whether the expression may hold the table's index placeholder (set for the table element).</summary>
        public bool SupportIndexPlaceholder { get; set; }

        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            string text = (base.AcceptEdit(nodeDescription, control) as string ?? String.Empty).Trim();
            IFontSizeObject old = nodeDescription.Value as IFontSizeObject;
            string unit = old != null && !String.IsNullOrEmpty(old.Unit) ? old.Unit : _units[0];
            foreach (string candidate in _units)
            {
                foreach (string suffix in new[] { "<" + candidate + ">", candidate })
                {
                    if (text.Length > suffix.Length && text.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    {
                        unit = candidate;
                        text = text.Substring(0, text.Length - suffix.Length).TrimEnd();
                        return new FontSizeObject(text, unit);
                    }
                }
            }
            return new FontSizeObject(text, unit);
        }

        protected override object GetValue(IPropertyViewNodeDescription nodeDescription)
        {
            return new FontSizeObjectRenderer().GetStringRepresentation(nodeDescription, 0);
        }
    }

    public class FontSizeVariableTreeTableViewEditorFactory : IPropertyViewEditorFactory
    {
        private readonly FontSizeVariableTreeTableViewEditor _editor;

        /// <summary>
        /// One editor holds the units, so every font size property shares it (project, owning object and the
        /// input assistant's categories are its callers' context; the plain text editor does not offer them).
        /// </summary>
        public FontSizeVariableTreeTableViewEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] categories, string[] units)
        {
            _editor = new FontSizeVariableTreeTableViewEditor(units);
        }

        public bool SupportIndexPlaceholder
        {
            get { return _editor.SupportIndexPlaceholder; }
            set { _editor.SupportIndexPlaceholder = value; }
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }
    }
}
