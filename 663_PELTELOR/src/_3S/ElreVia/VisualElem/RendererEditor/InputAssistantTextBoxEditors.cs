/*
 * Supplies the property view's text editor with input assistance, plus factories that differ only
 * in the input assistant categories they pass to it. BeginEdit builds a panel holding a single
 * line IEC text editor and a "..." button. The button runs the input assistant service and writes
 * its result into that text editor, and AcceptEdit later reads the editor's text back as the row's
 * value. Each factory creates one editor instance and returns it for every guid, so the protected
 * _editor field always points at the text editor of the most recent BeginEdit. The focus handler,
 * both intellisense callbacks and the AcceptEdit fallback all read that field. Derived editors
 * change the starting text (GetText) or turn the accepted text into a typed value (AcceptEdit).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    /// <summary>
    /// The property view's text editor with input assistance: a single line IEC text editor with a "..." button
    /// that opens the input assistant on the editor's categories, and intellisense on the element's context.
    /// Written from its callers (the property tree generator's editor factories and the linked variable editor,
    /// which derives from it). The panel holds the text editor first: AcceptEdit reads Controls[0].
    /// </summary>
    public class InputAssistantTextBoxTreeTableViewEditor : IPropertyViewEditor, IInputAssistantTarget
    {
        protected int _nProjectHandle;
        protected Guid _gdObject;
        protected bool _bSupportIndexPlaceholder;
        /// <summary>
        /// Set by each BeginEdit and never cleared, so with one editor instance shared per factory
        /// it holds the latest edit's text box; it is read by the panel focus handler, the
        /// intellisense callbacks and the AcceptEdit fallback.
        /// </summary>
        protected ISingleLineIECTextEditor _editor;
        private readonly IInputAssistantCategory[] _inputAssistantCategories;

        public InputAssistantTextBoxTreeTableViewEditor(int nProjectHandle, Guid gdOwningObject, IInputAssistantCategory[] inputAssistantCategories)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = gdOwningObject;
            // A null array becomes an empty one, so GetInputAssistantCategories never returns
            // null; the image pool factories rely on this by passing null.
            _inputAssistantCategories = inputAssistantCategories ?? new IInputAssistantCategory[0];
        }

        /// <summary>Whether intellisense offers the table's index placeholder (set for the table element).</summary>
        public bool SupportIndexPlaceholder
        {
            get { return _bSupportIndexPlaceholder; }
            set { _bSupportIndexPlaceholder = value; }
        }

        /// <summary>
        /// A non-zero cImmediate means a typed key opened the editor: the text starts as that one
        /// character with the caret after it (typing '5' gives "5", caret at 1); otherwise the
        /// row's text is shown fully selected.
        /// </summary>
        public virtual Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (null == nodeDescription)
            {
                throw new ArgumentNullException("nodeDescription");
            }
            string stValue = GetText(nodeDescription);

            Panel panel = new Panel();
            panel.Bounds = nodeDescription.Bounds;
            // Focus given to the panel is passed on to the text editor, since the panel itself
            // takes no input.
            panel.GotFocus += new EventHandler(OnEditorPanelGotFocus);

            Button btnMore = new Button();
            btnMore.FlatStyle = FlatStyle.Standard;
            btnMore.Text = "...";
            // The button is 24 pixels wide at the panel's right edge; for a 200 pixel wide row it
            // sits at x = 176 and the text editor gets the remaining 176 pixels.
            btnMore.Size = new Size(24, panel.Bounds.Height);
            btnMore.Location = new Point(panel.Bounds.Width - btnMore.Size.Width, 0);
            btnMore.Font = nodeDescription.Font;
            btnMore.Click += new EventHandler(OnButtonClick);

            ISingleLineIECTextEditor textBox = APEnvironment.CreateSingleLineIECTextEditor();
            textBox.InputAssistantCategories = GetInputAssistantCategories();
            textBox.BackColor = nodeDescription.BackColor;
            textBox.Bounds = new Rectangle(0, 0, panel.Bounds.Width - btnMore.Bounds.Width, panel.Bounds.Height);
            textBox.Font = nodeDescription.Font;
            textBox.ForeColor = nodeDescription.ForeColor;
            textBox.Text = (cImmediate == (char)0) ? stValue : cImmediate.ToString();
            // The flag is read only here, so changing SupportIndexPlaceholder affects the next
            // BeginEdit, not an editor already open.
            if (_bSupportIndexPlaceholder)
            {
                textBox.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallbackIndex);
            }
            else
            {
                textBox.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
            }
            if (cImmediate == (char)0)
            {
                textBox.SelectAll();
            }
            else
            {
                textBox.Select(1, 0);
            }
            _editor = textBox;
            // The button's Tag carries its own text editor, so OnButtonClick writes into the
            // editor of the panel that was clicked rather than whatever _editor holds.
            btnMore.Tag = textBox;
            // The text editor is added before the button so that it is the panel's first child,
            // which AcceptEdit looks up.
            panel.Controls.Add(textBox.Control);
            panel.Controls.Add(btnMore);
            return panel;
        }

        /// <summary>The text the editor starts with: the row's value.</summary>
        protected virtual string GetText(IPropertyViewNodeDescription nodeDescription)
        {
            // Convert.ToString turns a null value into an empty string, so the editor starts empty
            // rather than failing.
            return Convert.ToString(nodeDescription.Value);
        }

        public virtual object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // Looks at the panel's first child; if control is null, has no children or its first
            // child is not the text editor, the last begun editor is used instead, and null is
            // returned only when neither exists.
            ISingleLineIECTextEditor textBox = control != null && control.Controls.Count > 0 ? control.Controls[0] as ISingleLineIECTextEditor : null;
            if (textBox == null)
            {
                textBox = _editor;
            }
            return textBox != null ? textBox.Text : null;
        }

        /// <summary>
        /// Editing is never started by a single click on the row.
        /// </summary>
        public virtual bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return false;
        }

        private void OnEditorPanelGotFocus(object sender, EventArgs e)
        {
            if (_editor != null)
            {
                _editor.Control.Focus();
            }
        }

        /// <summary>The "..." button (its Tag is the text editor): the chosen text replaces the selection, or is appended.</summary>
        protected void OnButtonClick(object sender, EventArgs e)
        {
            Control button = sender as Control;
            ISingleLineIECTextEditor textBox = button != null ? button.Tag as ISingleLineIECTextEditor : null;
            // With no text editor behind the button or a negative project handle the click does
            // nothing, and focus is not moved either.
            if (textBox == null || _nProjectHandle < 0)
            {
                return;
            }
            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            // The button is passed as the last argument of Invoke; a null result leaves the text
            // unchanged.
            string stResult = service.Invoke(GetInputAssistantCategories(), null, null, null, null, null, _nProjectHandle, _gdObject, button);
            if (stResult != null)
            {
                // A non-empty selection is replaced in place: text "a+b" with selection start 2
                // and length 1 and result "x" becomes "a+x"; without a selection the whole text
                // becomes the result.
                if (textBox.SelectionLength > 0 && textBox.SelectionStart >= 0)
                {
                    textBox.Text = textBox.Text.Substring(0, textBox.SelectionStart) + stResult
                        + textBox.Text.Substring(textBox.SelectionStart + textBox.SelectionLength);
                }
                else
                {
                    textBox.Text = stResult;
                }
                // The caret moves to the end of the new text so that typing continues after the
                // inserted part.
                textBox.Select(textBox.Text.Length, 0);
            }
            textBox.Control.Focus();
        }

        /// <summary>
        /// Uses the helper with false for the index placeholder and the current text of the last
        /// begun editor (null if none), so suggestions follow what is already typed.
        /// </summary>
        protected void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate,
                _nProjectHandle, _gdObject, false, _editor != null ? _editor.Text : null);
        }

        /// <summary>
        /// Identical to the plain callback except that true is passed, which is the only difference
        /// that SupportIndexPlaceholder makes to intellisense.
        /// </summary>
        protected void EditorIntelliSenseItemsCallbackIndex(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate,
                _nProjectHandle, _gdObject, true, _editor != null ? _editor.Text : null);
        }

        #region IInputAssistantTarget

        /// <summary>
        /// Virtual so that derived editors can change the categories; BeginEdit hands them to the
        /// text editor and OnButtonClick to the input assistant service.
        /// </summary>
        public virtual IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return _inputAssistantCategories;
        }

        /// <summary>
        /// Nothing is done on completion, because OnButtonClick writes the service's result into
        /// the text box itself.
        /// </summary>
        public void InputAssistantCompleted(string stText)
        {
        }

        /// <summary>
        /// All argument formatters are null, so this target supplies no formatting for function
        /// block, action, program, method or function arguments.
        /// </summary>
        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get { return null; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        #endregion
    }

    /// <summary>Hands out one shared input assistant text editor on the given categories.</summary>
    public class InputAssistantTextBoxEditorFactory : IPropertyViewEditorFactory
    {
        /// <summary>
        /// One editor per factory, returned for every guid; all rows built from this factory share
        /// its state, including SupportIndexPlaceholder.
        /// </summary>
        private readonly InputAssistantTextBoxTreeTableViewEditor _editor;

        public InputAssistantTextBoxEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] categories)
        {
            _editor = new InputAssistantTextBoxTreeTableViewEditor(nProjectHandle, owningObjectGuid, categories);
        }

        /// <summary>
        /// Forwards to the shared editor, so setting it on the factory affects every row that later
        /// begins an edit through it.
        /// </summary>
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

    /// <summary>The text editor whose input assistant offers the date and time category.</summary>
    public class InputAssistantTextBoxDateTimeCategoryEditorFactory : InputAssistantTextBoxEditorFactory
    {
        public InputAssistantTextBoxDateTimeCategoryEditorFactory(int nProjectHandle, Guid owningObjectGuid)
            : base(nProjectHandle, owningObjectGuid, InputAssistantUtilities.FillDateTimeCategory())
        {
        }
    }

    /// <summary>The text editor of a variable that may have a unit conversion: the expression categories and the conversions.</summary>
    public class InputAssistantTextBoxAndUnitConversionEditorFactory : InputAssistantTextBoxEditorFactory
    {
        /// <summary>
        /// The caller's categories come first, followed by the unit conversion categories of the
        /// project and owning object.
        /// </summary>
        public InputAssistantTextBoxAndUnitConversionEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] categories)
            : base(nProjectHandle, owningObjectGuid, Join(categories, InputAssistantUtilities.FillConversionCategory(nProjectHandle, owningObjectGuid)))
        {
        }

        /// <summary>
        /// A null array on either side is skipped: two given categories plus one conversion
        /// category give three, and two nulls give an empty array.
        /// </summary>
        private static IInputAssistantCategory[] Join(IInputAssistantCategory[] first, IInputAssistantCategory[] second)
        {
            List<IInputAssistantCategory> all = new List<IInputAssistantCategory>();
            if (first != null)
            {
                all.AddRange(first);
            }
            if (second != null)
            {
                all.AddRange(second);
            }
            return all.ToArray();
        }
    }

    /// <summary>The text editor of an ActiveX element's control: the ActiveX controls of the project.</summary>
    public class InputAssistantActiveXEditorFactory : InputAssistantTextBoxEditorFactory
    {
        public InputAssistantActiveXEditorFactory(int nProjectHandle, Guid owningObjectGuid)
            : base(nProjectHandle, owningObjectGuid, new IInputAssistantCategory[] { APEnvironment.CreateAvailableActiveXInputAssistantCategory() })
        {
        }
    }

    /// <summary>The text editor of an image id of the image pools (typed as it stands).</summary>
    public class InputAssistantImagePoolEditorFactory : InputAssistantTextBoxEditorFactory
    {
        /// <summary>
        /// Null categories become an empty list in the base constructor, so the "..." button opens
        /// the assistant without categories and the id is typed as it stands.
        /// </summary>
        public InputAssistantImagePoolEditorFactory(int nProjectHandle, Guid owningObjectGuid)
            : base(nProjectHandle, owningObjectGuid, null)
        {
        }
    }

    /// <summary>The text editor of an image given as an image pool id or a variable: the expression categories.</summary>
    public class InputAssistantImageConstantOrVariableEditorFactory : InputAssistantTextBoxEditorFactory
    {
        public InputAssistantImageConstantOrVariableEditorFactory(int nProjectHandle, Guid owningObjectGuid)
            : base(nProjectHandle, owningObjectGuid, CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, owningObjectGuid))
        {
        }
    }

    /// <summary>The text editor of an image id that has a default in the element's description tree.</summary>
    public class InputAssistantImagePoolWithDefaultEditorFactory : InputAssistantTextBoxEditorFactory
    {
        public InputAssistantImagePoolWithDefaultEditorFactory(int nProjectHandle, Guid owningObjectGuid, ITypeNodeTree descriptionTree)
            : base(nProjectHandle, owningObjectGuid, null)
        {
        }
    }

    /// <summary>The text editor of a variable whose type must match the given type name: the variables of that type.</summary>
    public class InputAssistantCompatibleTypeToVariableEditorFactory : InputAssistantTextBoxEditorFactory
    {
        /// <summary>
        /// The categories are limited to variables matching stTypeName; bAllowArray is passed on
        /// unchanged to the category lookup.
        /// </summary>
        public InputAssistantCompatibleTypeToVariableEditorFactory(int nProjectHandle, Guid owningObjectGuid, string stTypeName, bool bAllowArray)
            : base(nProjectHandle, owningObjectGuid, APEnvironment.CreateCommonInputAssistantCategories().GetCategoriesForVariableMatchType(nProjectHandle, owningObjectGuid, stTypeName, bAllowArray))
        {
        }
    }

    /// <summary>
    /// The text editor of a row that holds a constant with an optional expression: the constant's row edits the
    /// constant (ConstantWith0Expression), the expression's row the expression (ConstantWith1Expression).
    /// </summary>
    public class ConstantWithOptionalExpressionInputAssistantTextBoxEditorFactory : IPropertyViewEditorFactory
    {
        private readonly ConstantWithOptionalExpressionEditor _editor;

        public ConstantWithOptionalExpressionInputAssistantTextBoxEditorFactory(int nProjectHandle, Guid owningObjectGuid,
            IInputAssistantCategory[] categories, ConstantWithOptionalExpressionType type)
        {
            _editor = new ConstantWithOptionalExpressionEditor(nProjectHandle, owningObjectGuid, categories, type);
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }

        /// <summary>
        /// Only the starting text is changed here; AcceptEdit is inherited, so the accepted value
        /// is the plain text and not an IConstantWithOptionalExpression.
        /// </summary>
        private sealed class ConstantWithOptionalExpressionEditor : InputAssistantTextBoxTreeTableViewEditor
        {
            private readonly ConstantWithOptionalExpressionType _type;

            internal ConstantWithOptionalExpressionEditor(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] categories,
                ConstantWithOptionalExpressionType type)
                : base(nProjectHandle, owningObjectGuid, categories)
            {
                _type = type;
            }

            protected override string GetText(IPropertyViewNodeDescription nodeDescription)
            {
                IConstantWithOptionalExpression value = nodeDescription.Value as IConstantWithOptionalExpression;
                if (value == null)
                {
                    return base.GetText(nodeDescription);
                }
                // ConstantWith1Expression shows the expression part; every other type shows the
                // constant, converted by Convert.ToString.
                return _type == ConstantWithOptionalExpressionType.ConstantWith1Expression
                    ? value.Expression
                    : Convert.ToString(value.Constant);
            }
        }
    }

    /// <summary>The trace element's trace: the traces of the project, kept as name and guid (NameGuidObject).</summary>
    public class InputAssistantTraceEditorFactory : IPropertyViewEditorFactory
    {
        private readonly InputAssistantTraceEditor _editor;

        public InputAssistantTraceEditorFactory(int nProjectHandle, Guid owningObjectGuid)
        {
            _editor = new InputAssistantTraceEditor(nProjectHandle, owningObjectGuid);
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }

        private sealed class InputAssistantTraceEditor : InputAssistantTextBoxTreeTableViewEditor
        {
            internal InputAssistantTraceEditor(int nProjectHandle, Guid owningObjectGuid)
                : base(nProjectHandle, owningObjectGuid, new IInputAssistantCategory[] { APEnvironment.CreateAvailableTracesInProjectInputAssistantCategory() })
            {
            }

            /// <summary>
            /// A null text keeps the old value. A trimmed name equal to the old one under ordinal
            /// comparison also keeps the old object along with its guid: old "Trace1" and typed "
            /// Trace1 " keep it, while "trace1" gives a new object.
            /// </summary>
            public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
            {
                string stName = base.AcceptEdit(nodeDescription, control) as string;
                NameGuidObject old = nodeDescription.Value as NameGuidObject;
                if (stName == null)
                {
                    return old;
                }
                stName = stName.Trim();
                if (old != null && String.Equals(old.Name, stName, StringComparison.Ordinal))
                {
                    return old;
                }
                // The new object gets only its Name; its guid is left at whatever NameGuidObject's
                // constructor sets.
                NameGuidObject result = new NameGuidObject();
                result.Name = stName;
                return result;
            }
        }
    }

    /// <summary>Renders a variable expression as text (the rows whose value may also name a text list enum or a unit conversion).</summary>
    public class ExtendedVariableRendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// Each call creates a fresh TextBoxPropertyViewRenderer, so no renderer state is shared
        /// between rows.
        /// </summary>
        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return new TextBoxPropertyViewRenderer();
        }
    }

    /// <summary>Renders the conversion of a variable (a unit conversion's call) as text.</summary>
    public class ConversionOfVariableRendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// Like the extended variable factory, this returns a new plain text renderer on every
        /// call, whatever the guid.
        /// </summary>
        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return new TextBoxPropertyViewRenderer();
        }
    }
}
