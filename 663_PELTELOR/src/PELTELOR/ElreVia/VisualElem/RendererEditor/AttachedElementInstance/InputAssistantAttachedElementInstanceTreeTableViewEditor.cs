/*
 * Provides a property-view cell editor for choosing an element instance. The editor is a panel
 * holding a single-line IEC text editor and a "..." button: typed text gets completion entries,
 * and the button opens the input assistant dialog. BeginEdit builds the panel, and every later
 * method finds the text editor as the panel's first child, so the order in which BeginEdit adds
 * the children is relied on throughout. Completion lists and the dialog both include
 * AttachedElementInstanceInputAssistantCategory for the stored interface name. In the dialog's
 * variable list, a callback accepts only variables whose type, or a type along its base chain,
 * declares that interface. The callback reads a case-insensitive signature map that each button
 * click clears and the first callback afterwards rebuilds.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;

using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.IECTextEditor;

using PELTELOR.ElreVia.InputAssistant;

using PELTELOR.ElreVia.ObjectManagerUtilities;

using PELTELOR.ElreVia.PropertyView;

using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance
{
    #region Input Assistent

    /// <summary>
    /// Apart from the signature cache, the edited value lives on the controls themselves: the
    /// panel's Tag holds it and the button's Tag leads back to the panel.
    /// </summary>
    internal class InputAssistantAttachedElementInstanceTreeTableViewEditor : 
        IPropertyViewEditor, 
        IPropertyViewEditor2,
        IPropertyViewEditor3, 
        IInputAssistantTarget 
    {
        /// <summary>
        /// The object guid and project handle are passed unchanged as context to the completion
        /// helper, the category lookups and the input assistant dialog.
        /// </summary>
        private Guid _gdObject;
        private int _nProjectHandle;

        /// <summary>
        /// implements Type of VisualElement to be shown in Input Assistent
        /// </summary>
        private string _stInterfaceToImplement;

        /// <summary>
        /// Cache of precompiled signatures keyed by original name, ignoring case; it is null from
        /// each button click until the variable callback first runs.
        /// </summary>
        private Dictionary<string, ISignature> _signatures;

        internal InputAssistantAttachedElementInstanceTreeTableViewEditor(int nProjectHandle, Guid objectGuid, string stInterfaceToImplement)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            _stInterfaceToImplement = stInterfaceToImplement;
        }

        /// <summary>
        /// The returned panel is the control that AcceptEdit, GetPositionOffset and
        /// SetPositionOffset later receive.
        /// </summary>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (null == nodeDescription)
            {
                throw new ArgumentNullException("nodeDescription");
            }
            object oValue = nodeDescription.Value;

            // The panel's Tag keeps the value from before editing, and its GotFocus handler
            // forwards focus to the text editor.
            Panel panel = new Panel();
            panel.Bounds = nodeDescription.Bounds;
            panel.GotFocus += new EventHandler(OnPanelGotFocus);

            Button selButton = new Button();
            selButton.FlatStyle = FlatStyle.Standard;
            selButton.Text = "...";
            // The button is 24 pixels wide, as tall as the cell and pinned to the right edge. The
            // text editor gets the remaining width, so a 200-pixel cell gives a 176-pixel editor.
            selButton.Size = new Size(24, panel.Bounds.Height);
            selButton.Location = new Point(panel.Bounds.Width - selButton.Size.Width, 0);
            selButton.Font = nodeDescription.Font;
            selButton.Click += new EventHandler(OnButtonClick);            

            ISingleLineIECTextEditor textEditor = APEnvironment.CreateSingleLineIECTextEditor();
            textEditor.InputAssistantCategories = GetInputAssistantCategories();
            textEditor.BackColor = nodeDescription.BackColor;
            textEditor.Bounds = new Rectangle(0,0,panel.Bounds.Width - selButton.Bounds.Width,panel.Bounds.Height);
            textEditor.Font = nodeDescription.Font;
            textEditor.ForeColor = nodeDescription.ForeColor;
            textEditor.Text = String.Empty;
            // A cImmediate of zero means editing began without a typed key, so the current value
            // is shown, or empty text when the value is null. Otherwise the typed character
            // replaces the value.
            if (0 == cImmediate)
            {
                if (null != oValue)
                {
                    textEditor.Text = oValue.ToString();
                }
            }
            else
            {
                textEditor.Text = cImmediate.ToString();
            }
            textEditor.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback));
            // An existing value is fully selected so typing overwrites it. After an immediate key
            // the caret sits just after that single character, at offset 1 with nothing selected.
            if (0 == cImmediate)
            {
                textEditor.SelectAll();
            }
            else 
            {
                textEditor.Select(1, 0);
            }
            panel.Tag = oValue;
            // The button's Tag points back to the panel; PerformButtonClick and GetEditor use it
            // to reach the text editor.
            selButton.Tag = panel;
            // The text editor has to be added first, because every lookup reads Controls[0] and
            // casts it to ISingleLineIECTextEditor.
            panel.Controls.Add(textEditor.Control);
            panel.Controls.Add(selButton);
            return panel;
        }

        /// <summary>
        /// Returns null when the panel holds no text editor. A non-null return is the typed
        /// text, taken as it stands.
        /// </summary>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // Expects the panel returned by BeginEdit, whose first child is the text editor.
            ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
            if (editor != null)
            {
                return editor.Text;
            }
            return null;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return false;
        }
        /// <summary>
        /// Unpacks a start and a length from the single long with ControlPositionHelper and applies
        /// them as the editor's selection; without a text editor it does nothing.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
            int nFrom = 0;
            int nLength = 0;
            Controls.Controls.ControlPositionHelper.SplitPosition(lPositionOffset, out nFrom, out nLength);
            if (null != editor)
            {
                editor.Select(nFrom, nLength); 
            }
        }

        /// <summary>
        /// Packs the current selection start and length into one long; when the panel holds no text
        /// editor it packs 0 and 0.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
            int nFrom = 0;
            int nLength = 0;
            if (null != editor)
            {
                nFrom = editor.SelectionStart;
                nLength = editor.SelectionLength;
            }
            return Controls.Controls.ControlPositionHelper.CombinePosition(nFrom, nLength);
        }

        /// <summary>
        /// Focusing the panel moves focus on to the embedded text editor, so keystrokes go there.
        /// </summary>
        void OnPanelGotFocus(object sender, EventArgs e)
        {
            ISingleLineIECTextEditor editor = ((Control)sender).Controls[0] as ISingleLineIECTextEditor;
            if (editor != null)
            {
                editor.Control.Focus();
            }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            // The clicked button serves both as the dialog owner and as the control whose Tag
            // leads to the panel.
            PerformButtonClick(sender as Control, sender as Control);
        }

        private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // The general helper fills all four outputs for the access path typed so far.
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);

            // Element instances are added only at the top level, when the access path is null or
            // empty. They come first, each with an empty description. For example, two instances
            // and five general entries give seven entries, with the instances at positions 0 and
            // 1.
            if (String.IsNullOrEmpty(stAccessPath))
            {
                AttachedElementInstanceInputAssistantCategory category = new AttachedElementInstanceInputAssistantCategory(_stInterfaceToImplement);
                IInputAssistantItem[] items = category.GetItems(false, _nProjectHandle, _gdObject);
                // When the category yields no items, the helper's arrays are returned unchanged.
                if (items != null && items.Length > 0)
                {
                    List<Icon> lstIcons = new List<Icon>();
                    List<string> lstTexts = new List<string>();
                    List<string> lstDescriptions = new List<string>();
                    for (int i = 0; i < items.Length; i++)
                    {
                        lstIcons.Add(items[i].Icon);
                        lstTexts.Add(items[i].Name);
                        lstDescriptions.Add(String.Empty);
                    }
                    lstIcons.AddRange(icons);
                    lstTexts.AddRange(texts);
                    lstDescriptions.AddRange(descriptions);
                    icons = lstIcons.ToArray();
                    texts = lstTexts.ToArray();
                    descriptions = lstDescriptions.ToArray();
                }
            }
        }

        #region IInputAssistentTarget
        /// <summary>
        /// Every arguments formatter property returns null and InputAssistantCompleted is empty, so
        /// this target only supplies categories and reports itself as enabled.
        /// </summary>
        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter {
            get { return null; }
        }

        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            // The context-based expression categories come first, and the element instance
            // category is appended last.
            IInputAssistantCategory[] icaContextBased = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
            List<IInputAssistantCategory> icaReturns = new List<IInputAssistantCategory>();
            icaReturns.AddRange(icaContextBased);
            icaReturns.Add(new AttachedElementInstanceInputAssistantCategory(_stInterfaceToImplement)); 
            return icaReturns.ToArray();
        }
        
        public void InputAssistantCompleted(string stText)
        {
        }
        
        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter {
            get { return null; }
        }
        
        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter {
            get { return null; }
        }
        
        public bool IsEnabled {
            get { return true; }
        }//end isEnabled property
    
        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter {
            get { return null; }
        }
        #endregion

        #region IPropertyViewEditor3 Members

        /// <summary>
        /// Opens the selection dialog. control must be the "..." button, whose Tag is the panel.
        /// The dialog runs only when a primary project exists.
        /// </summary>
        public Control PerformButtonClick(System.Windows.Forms.IWin32Window owner, Control control)
        {
            if (control != null)
            {
                Panel panel = control.Tag as Panel;

                ISingleLineIECTextEditor editor = panel.Controls[0] as ISingleLineIECTextEditor;
                if (editor != null && APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    // The dialog is opened only when the panel holds a text editor and a primary
                    // project exists.
                    IInputAssistantService service = APEnvironment.CreateInputAssistantService();

                    // 2010-08-27 Unterscheidung, ob FB_Instance einer Funtion zugewiesen werden kann
                    IVariablesInputAssistantCategory varIASelVariableToCall = APEnvironment.CreateVariablesInputAssistantCategory();
                    // Clearing _signatures makes the variable callback rebuild the map from the
                    // current precompiled signatures for this dialog session.
                    _signatures = null;
                    // Variables listed by this category pass through
                    // OnCallNotifiableFBInstanceInputAssistantCallback, which decides whether each
                    // one is offered.
                    varIASelVariableToCall.CallbackVariable = this.OnCallNotifiableFBInstanceInputAssistantCallback;
                    // end 2010-08-27

                    IInputAssistantCategory[] icaTotal = new IInputAssistantCategory[] { 
                        new AttachedElementInstanceInputAssistantCategory(_stInterfaceToImplement),
                        varIASelVariableToCall
                    };

                    // The dialog gets the two categories plus the project handle, object guid and
                    // owner; the other arguments are left null.
                    string stResult = service.Invoke
                    (
                        icaTotal,
                        null,
                        null,
                        null,
                        null,
                        null,
                        _nProjectHandle,
                        _gdObject,
                        owner
                    );
                    // On a null result the panel Tag and the editor text stay as they were; focus
                    // returns to the editor in either case.
                    if (stResult != null)
                    {
                        panel.Tag = stResult;
                        editor.Text = stResult;
                    }
                    editor.Control.Focus();
                }
            }

            // Always returns null, because the chosen text is written into the editor rather than
            // returned.
            return null;
        }

        public bool IsTextEditable(Control control)
        {           
            return true;
        }

        public string ConvertToString(Control control)
        {
            // Like ConvertFromString, this expects the button, whose Tag is the panel, and falls
            // back to an empty string when no editor is found.
            ISingleLineIECTextEditor editor = GetEditor(control);
            if (null == editor)
            {
                return String.Empty;
            }
            return editor.Text;
        }

        public void ConvertFromString(string stText, Control control)
        {
            ISingleLineIECTextEditor editor = GetEditor(control);
            if (null != editor)
            {
                editor.Text = stText;
            }
        }

        private ISingleLineIECTextEditor GetEditor(Control control)
        {
            // Resolves control, then its Tag as a Panel, then the panel's first child. It returns
            // null when control is null, the Tag is not a Panel, or the panel has no children.
            ISingleLineIECTextEditor editor = null;
            Panel panel = null;
            if (null != control)
            {
                panel = control.Tag as Panel;
            }
            if (panel != null && 0 < panel.Controls.Count)
            {
                editor = panel.Controls[0] as ISingleLineIECTextEditor;
            }
            return editor;
        }
        #endregion

        /// <summary>
        /// 2010-08-27 Unterscheidung, ob FB_Instance einer Funtion zugewiesen werden kann
        /// check if FB_Instance can be assigned to a function
        /// </summary>
        private bool ImplementsInterface(string stType, out IExpression baseExpression)
        {
            // Returns false, with baseExpression null, when stType is not in the map; the lookup
            // ignores case because of the map's comparer. Otherwise baseExpression is set to the
            // type's base even when no match is found, so the caller can keep walking upward.
            baseExpression = null;

            ISignature signature = null;
            if (false == _signatures.TryGetValue(stType, out signature))
            {
                return false;
            }

            ISignature2 signature2 = signature as ISignature2;
            baseExpression = signature2.BaseExpression;

            bool bFound = false;
            if (signature2.InterfaceExpressions != null && signature2.InterfaceExpressions.Length > 0)
            {
                int j = 0;
                // The loop stops at the first matching interface expression.
                while (bFound == false && j < signature2.InterfaceExpressions.Length)
                {
                    // Only the last dot-separated segment is compared, ignoring case. With
                    // interface name IFoo, the expression Lib.Sub.IFoo matches and Lib.IFooBar
                    // does not.
                    string[] stAllNamespaces = signature2.InterfaceExpressions[j].ToString().Split(new Char[] { '.' });
                    if (_stInterfaceToImplement.Equals(stAllNamespaces[stAllNamespaces.Length - 1], StringComparison.OrdinalIgnoreCase))
                    {
                        bFound = true;
                    }
                    else
                    {
                        j++;
                    }
                }
            }//end if

            return bFound;
        }//end ImplementsInterface
        
        /// <summary>
        /// 2010-08-27 Unterscheidung, ob FB_Instance einer Funtion zugewiesen werden kann
        /// Check if FB_Instance can be assigned to function
        /// </summary>
        private bool OnCallNotifiableFBInstanceInputAssistantCallback(
            IPreCompileContext pcc,
            ISignature signature,
            IVariable variable,
            ISignature signTopLevel,
            ISignature signCurrent)
        {
            int i = 0;

            IExpression baseExpression;

            // The map is built once after each button click. When several signatures share an
            // original name, only the first one returned is kept.
            if (this._signatures == null)
            {
                ISignature[] allSignatures = APEnvironment.LanguageModelMgr.AllPrecompiledSignatures(true, true);
                this._signatures = new Dictionary<string, ISignature>(StringComparer.OrdinalIgnoreCase);
                if (allSignatures != null)
                {
                    for (i = 0; i < allSignatures.Length; i++)
                    {
                        if (this._signatures.ContainsKey(allSignatures[i].OrgName) == false)
                        {
                            this._signatures.Add(allSignatures[i].OrgName, allSignatures[i]);
                        }
                    }
                }
            }//end if

            // 3.0 Beginn - categories are a generic replacement for filter/callback combinations (the handled entities are still excluded at first level)
            if (variable.GetFlag(VarFlag.CategoryProperty) || variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                return false;
            }

            baseExpression = null;
            // The variable's own type is checked before its bases.
            if (ImplementsInterface(variable.Type.ToString(), out baseExpression) == true)
            {
                return true;
            }

            // Walks the base chain; each pass replaces baseExpression with the current type's own
            // base. For example, if FB_C extends FB_B, FB_B extends FB_A, and only FB_A declares
            // the interface, then FB_C fails, FB_B fails and FB_A returns true. The walk ends with
            // false when a base has no signature or the chain runs out.
            while (baseExpression != null)
            {
                ISignature sign = null;
                if (this._signatures.TryGetValue(baseExpression.ToString(), out sign) == false)
                {
                    break;
                }

                // implements variable type
                if (ImplementsInterface(baseExpression.ToString(), out baseExpression) == true)
                {
                    return true;
                }
            }//end while

            return false;
            // 3.0 End
        }//end OnCallNotifiableFBInstanceInputAssistantCallback

    }//end class InputAssistantAttachedElementInstanceTreeTableViewEditor
    #endregion

}
