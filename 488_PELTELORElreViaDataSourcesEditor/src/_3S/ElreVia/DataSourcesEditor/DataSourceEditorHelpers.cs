/*
 * Supplies the shared helpers behind the data source editor: lookups for the current editor view,
 * the command category, tree-table renderers for the mapping table, and two in-cell editors. The
 * renderers and editors are handed to a tree table view, which calls them for each cell to draw
 * it, size it, turn it into text and edit it. The input assistant editor keeps the project handle,
 * object guid and an optional structured mapping. These decide which input assistant categories
 * its "..." button and its IntelliSense callback offer. CommonInputAssistantCategories supplies
 * the fallback variable category, which leaves out preset-locked variables and properties.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Windows = System.Windows;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OptionStorage;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    #region Helpers


    /// <summary>
    /// Helper abstract base class for DataSourceEditor commands.
    /// </summary>
    abstract class DataSourcesEditorCommandHelper
    {
        /// <summary>
        /// Helper method: Returns if the command should be visible in the menu.
        /// </summary>
        /// <param name="bContextMenu">True if command is in the context menu.</param>
        public static bool IsVisualEditorCommandVisible(bool bContextMenu)
        {
            // The result does not depend on bContextMenu, so menu and context menu behave alike;
            // it needs the active view, not just the front editor, to be a data source editor.
            return (CurrentActiveDataSourceEditor != null);
        }

        /// <summary>
        /// Helper method: Returns the data source editor shown in front.
        /// </summary>
        public static DataSourceEditor CurrentOpenDataSourcesEditor
        {
            get
            {
                // The editor in front can differ from the active view, for example when another
                // view has keyboard focus, so this property can return an editor while
                // CurrentActiveDataSourceEditor returns null.
                if (APEnvironment.Engine.Frame.EditorViewInFront is DataSourceEditor)
                {
                    return (DataSourceEditor)APEnvironment.Engine.Frame.EditorViewInFront;
                }

                return null;
            }
        }

        /// <summary>
        /// Helper method: Returns active instance of a DataEditor.
        /// </summary>
        public static DataSourceEditor CurrentActiveDataSourceEditor
        {
            get
            {
                // The `as` cast gives null whenever the active view is anything other than a data
                // source editor.
                return (APEnvironment.Engine.Frame.ActiveView as DataSourceEditor);
            }
        }
    }

    #endregion

    #region Command categories

    [TypeGuid("{753EFA0C-DBB9-4398-BA3A-D87152304D83}")]
    public class DataSourcesEditorCommandCategory : ICommandCategory
    {
        #region ICommandCategory Members

        /// <summary>
        /// Category guid for data source editor commands.
        /// </summary>
        public static Guid Guid
        {
            get
            {
                // The guid is read back through reflection from the TypeGuid attribute on this
                // class, so the category guid and the registered type guid cannot drift apart;
                // index 0 is safe because the attribute is declared just above.
                return ((TypeGuidAttribute)typeof(DataSourcesEditorCommandCategory).
                        GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        /// <summary>
        /// Each category instance builds its own resource manager over the editor's Strings
        /// resources, and both Description and Text read from it.
        /// </summary>
        private ResourceManager _resourceMgr = new ResourceManager(typeof(DataSourcesEditor.Strings));

        public string Description
        {
            get
            {
                return _resourceMgr.GetString("DataSourcesEditorCommandCategory_Description");
            }
        }

        public string Text
        {
            get
            {
                return _resourceMgr.GetString("DataSourcesEditorCommandCategory_Name");
            }
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// Draws the create-or-map cell as an icon chosen by the MapCreateType value of the cell.
    /// </summary>
    internal class CreateOrMapTTVRenderer : CheckBoxTreeTableViewRenderer
    {
        protected override bool IsValidValue(object value)
        {
            // Only a MapCreateType other than None counts as a value; anything else, including
            // null or another type, is treated as empty by the base renderer.
            if (value is MapCreateType && (MapCreateType)value != MapCreateType.None)
                return true;

            return false;
        }

        protected override System.Drawing.Image GetImageByValue(object value)
        {
            if (value is MapCreateType)
            {
                // Each of the three non-None values has its own icon.
                switch ((MapCreateType)value)
                {
                    case MapCreateType.CreateNew:
                        return s_CreateNew.Value;
                    case MapCreateType.MapToExisting:
                        return s_MapExisting.Value;
                    case MapCreateType.CreateToExisting:
                        return s_CreateToExisting.Value;
                }
            }

            // None, and any value that is not a MapCreateType, draws no image.
            return null;
        }

        /// <summary>
        /// The icons are static and lazy, so each bitmap is loaded from the embedded .ico the first
        /// time it is needed and then shared by every renderer instance.
        /// </summary>
        static readonly Lazy<System.Drawing.Image> s_CreateNew = new Lazy<System.Drawing.Image>(() =>
        {
            // The icon is turned into a bitmap through its handle, since the base renderer asks
            // for an Image rather than an Icon.
            return System.Drawing.Bitmap.FromHicon((APEnvironment.Engine.ResourceManager.GetIcon(
                typeof(CreateOrMapTTVRenderer), "PELTELOR.ElreVia.DataSourcesEditor.Resources.CreateNewVariable.ico")).Handle);
        });

        static readonly Lazy<System.Drawing.Image> s_MapExisting = new Lazy<System.Drawing.Image>(() =>
        {
            return System.Drawing.Bitmap.FromHicon((APEnvironment.Engine.ResourceManager.GetIcon(
                 typeof(CreateOrMapTTVRenderer), "PELTELOR.ElreVia.DataSourcesEditor.Resources.MapToExistingVariable.ico")).Handle);
        });

        static readonly Lazy<System.Drawing.Image> s_CreateToExisting = new Lazy<System.Drawing.Image>(() =>
        {
            return System.Drawing.Bitmap.FromHicon((APEnvironment.Engine.ResourceManager.GetIcon(
                  typeof(CreateOrMapTTVRenderer), "PELTELOR.ElreVia.DataSourcesEditor.Resources.CreateToExistingVariable.ico")).Handle);
        });
    }

    /// <summary>
    /// Label renderer for the mapping table that greys out child rows and maps the visible cell
    /// index to a model column, depending on whether the create-or-map column is shown.
    /// </summary>
    class GrayableLabelTreeTableViewRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer2
    {
        private MappingInstancesModel _model;
        private bool _bIncludeCreateOrMap;

        internal GrayableLabelTreeTableViewRenderer(MappingInstancesModel model, bool bIncludeCreateOrMap)
            : base(false)
        {
            _model = model;
            _bIncludeCreateOrMap = bIncludeCreateOrMap;
        }

        #region ITreeTableViewRenderer2 Members

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            // Cell 4 with the create-or-map column and cell 2 without it both resolve to the same
            // model column through MappedIndex, so the tooltip stays on one logical column in both
            // layouts.
            if (_bIncludeCreateOrMap) { return nColumnIndex == 4; }
            else { return nColumnIndex == 2; }
        }

        #endregion

        protected override System.Drawing.Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Any node with a parent is drawn in the system grey text colour, so only top-level
            // rows keep the normal fore colour; a new brush is created on each call.
            if (node.Parent != null)
                return new System.Drawing.SolidBrush(System.Drawing.SystemColors.GrayText);

            return base.GetForeColorBrush(node, nColumnIndex);
        }

        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            // The text comes from the MappingNode behind the view node, not from the cell values
            // of the view node.
            MappingNode mappingNode = _model.TreeTableView.GetModelNode(node) as MappingNode;

            // The cell index is first turned into a model column, so in the narrow layout, cell 2
            // reads the column of cell 4 of the wide layout.
            switch (MappedIndex(nColumnIndex))
            {
                case MappingInstancesModel.Column.LocalName:
                    return mappingNode.LocalName;
                case MappingInstancesModel.Column.MappingType:
                    return mappingNode.MappingType;
                case MappingInstancesModel.Column.RemoteName:
                    return mappingNode.RemoteName;
                default:
                    return base.GetStringRepresentation(node, nColumnIndex);
            }
        }

        /// <summary>
        /// Without the create-or-map column, any index from 2 on is shifted up by two. For example,
        /// cell 2 is read as column 4, while indices 0 and 1 are cast unchanged.
        /// </summary>
        private MappingInstancesModel.Column MappedIndex(int nColumnIndex)
        {
            if (_bIncludeCreateOrMap)
                return (MappingInstancesModel.Column)nColumnIndex;

            if (nColumnIndex >= 2)
                return (MappingInstancesModel.Column)(nColumnIndex + 2);

            return (MappingInstancesModel.Column)nColumnIndex;
        }

    }

    /// <summary>
    /// Wraps another renderer and passes each call through only when the callback reports the cell
    /// of the model node as visible; hidden cells are left blank.
    /// </summary>
    class OptionallyDisplayContentRenderer : ITreeTableViewRenderer
    {
        internal delegate bool VisibilityCallbackDelegate(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node, int column);

        private ITreeTableViewRenderer _baseRenderer; 
        private VisibilityCallbackDelegate _callback;

        internal OptionallyDisplayContentRenderer(ITreeTableViewRenderer baseRenderer, VisibilityCallbackDelegate callback)
        {           
            _baseRenderer = baseRenderer; 
            _callback = callback; 
        }
        
        #region ITreeTableViewRenderer Members

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            // A hidden cell is not drawn at all, so the background painted by the view shows
            // through.
            if (IsVisible(node, nColumnIndex))
            {
            _baseRenderer.DrawCell(node, nColumnIndex, g);
            }
        }

        public System.Drawing.Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (IsVisible(node, nColumnIndex))
            {
            return _baseRenderer.GetEditableArea(node, nColumnIndex, g);
            }
            else
            {
                // A hidden cell still reports its content bounds as editable area, so the view has
                // a rectangle to work with.
                return node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            }
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (IsVisible(node, nColumnIndex))
            {
            return _baseRenderer.GetPreferredWidth(node, nColumnIndex, g);
            }
            else
            {
                // A hidden cell asks for zero width, so it does not widen its column when the view
                // sizes columns to content.
                return 0; 
            }
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (IsVisible(node, nColumnIndex))
            {
            return _baseRenderer.GetStringRepresentation(node, nColumnIndex);
            }
            else
            {
                // A hidden cell yields an empty string, so text-based features such as copy or
                // search see nothing in it.
                return string.Empty; 
            }
        }

        private bool IsVisible(TreeTableViewNode node, int nColumnIndex)
        {
            // Every public method goes through here, so a null node, a node without a view, or a
            // view node with no model node raises an argument exception before the base renderer
            // is reached.
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (node.View == null)
            {
                throw new ArgumentException("Node is not associated with a view", "node");
            }

            PELTELOR.ElreVia.Controls.Controls.ITreeTableNode modelNode = node.View.GetModelNode(node);

            if (modelNode == null)
            {
                throw new ArgumentException("No matching modelnode found", "node");
            }

            // The callback receives the model node, not the view node, so visibility can be
            // decided from model data.
            return _callback(modelNode, nColumnIndex);
        }


        #endregion
    }

    /// <summary>
    /// Cell editor that shows a drop-down combo box over a fixed list of strings, optionally
    /// stripping surrounding apostrophes from the cell value on entry and adding them back on
    /// accept.
    /// </summary>
    public class DataSourcesStringChoiceTreeTableViewEditor : ITreeTableViewEditor
    {
        private LList<string> _items = new LList<string>();
        /// <summary>
        /// Filled from the items on each BeginEdit and read in AcceptEdit; each key maps to itself.
        /// </summary>
        private Hashtable _htStringToItem = new Hashtable();
        /// <summary>
        /// By default, values are stored with apostrophes around them, like string literals.
        /// </summary>
        private bool _bResultWithApostrophe = true;
        private bool _bSorted = false;


        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="items">Possible items the string could have.</param>
        public DataSourcesStringChoiceTreeTableViewEditor(LList<string> items)
        {
            this._items = items;
        }

        public DataSourcesStringChoiceTreeTableViewEditor(LList<string> items, bool bResultWithApostrophe, bool bSorted)
        {
            this._items = items;
            this._bResultWithApostrophe = bResultWithApostrophe;
            this._bSorted = bSorted;
        }

        /// <summary>
        /// Gets and sets the possible string items.
        /// </summary>
        public LList<string> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        #region ITreeTableViewEditor Members

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            string st = (string)node.CellValues[nColumnIndex];

            // cut apostrophes
            if (st.Length > 2 && _bResultWithApostrophe)
            {
                // The first and last characters are cut off when the value is longer than two
                // characters, so "'abc'" becomes "abc"; values of two characters or fewer are
                // compared as they are.
                st = st.Substring(1, st.Length - 2);
            }

            ComboBox comboBox = new ComboBox();

            comboBox.BackColor = view.BackColor;
            comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Editable);
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            comboBox.Font = view.Font;
            comboBox.ForeColor = view.ForeColor;
            comboBox.IntegralHeight = true;
            comboBox.Sorted = _bSorted;           
            // The lookup is rebuilt on every edit so it matches the current Items list.
            _htStringToItem.Clear(); 
            
            int nIndex = 0;
            string stCurrent = string.Empty;
            int nCurrentIndex = 0;
            // The position in _items is tracked while adding; if several items match, the last one
            // wins.
            foreach (string choice in _items)
            {                
                if (choice.Equals(st))
                {
                    nIndex = nCurrentIndex;
                    stCurrent = choice; 
                }
                comboBox.Items.Add(choice);
                // Items must be distinct, because Hashtable.Add throws on a repeated key.
                _htStringToItem.Add(choice, choice); 
                nCurrentIndex++;
            }

            // With sorting on, combo-box positions no longer match positions in _items, so the
            // match is selected by value instead of by index.
            if (_bSorted)
            {
                comboBox.SelectedItem = stCurrent; 
            }
            else
            {
                // When nothing matches, nIndex stays 0 and the first item is selected.
                comboBox.SelectedIndex = nIndex;
            }

            return comboBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // A selected list entry is returned in stored form; text typed by the user without
            // picking an entry is returned unchanged.
            if (((ComboBox)control).SelectedIndex >= 0)
            {
                string stChoice = ((ComboBox)control).SelectedItem as string;
                string stResult = _htStringToItem[stChoice] as string;

                if (_bResultWithApostrophe)
                {
                    // The apostrophes removed in BeginEdit are added back, so picking abc stores
                    // "'abc'".
                    return "'" + stChoice + "'";
                }
                else
                {
                    return stResult; 
                }

            }
            else
            {
                // Free text typed into the drop-down is returned as typed, without apostrophes
                // added.
                return ((ComboBox)control).Text;
            }
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Cell editor that shows a single-line IEC text editor with IntelliSense and a "..." button
    /// that opens the input assistant; the set of offered symbols depends on _bLocal and on the
    /// mapping set through SetContext.
    /// </summary>
    public class InputAssistantTextBoxTreeTableViewEditor : ITreeTableViewEditor, IInputAssistantTarget
    {
        private Guid _gdObject;
        private int _nProjectHandle;
        private bool _bLocal;
        private bool _bMappingType;
        private IMappingTypeStructured _structuredMapping;

        /// <summary>
        /// Holds the provider items from the last IntelliSense callback; it is null until the first
        /// one.
        /// </summary>
        List<ProviderVariableInputAssistantItem> _providerItems = null;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public InputAssistantTextBoxTreeTableViewEditor(int nProjectHandle, Guid objectGuid, bool bLocal, bool bMappingType)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            _bLocal = bLocal;
            _bMappingType = bMappingType;
        }

        /// <summary>
        /// Must be called before editing if provider variables are wanted, because the button
        /// handler and the IntelliSense callback both read the mapping when they run.
        /// </summary>
        internal void SetContext(IMappingTypeStructured mapping)
        {
            _structuredMapping = mapping;
        }

        #region ITreeTableViewEditor Members

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            object value = node.CellValues[nColumnIndex];

            // The panel hosts the text editor and the button; its Tag and the button's Tag both
            // point at the text editor, so the handlers and AcceptEdit can find it from any of the
            // two controls.
            Panel panel = new Panel();
            panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Editable);
            panel.GotFocus += new EventHandler(OnPanelGotFocus);

            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            // The button is 24 pixels wide and sits flush right: in a 200-pixel panel it starts at
            // x 176, and the text editor gets the first 176 pixels.
            button.Size = new Size(24, panel.Bounds.Height);
            button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
            button.Font = view.Font;
            button.Click += new EventHandler(OnButtonClick);

            ISingleLineIECTextEditor textBox = APEnvironment.CreateSingleLineIECTextEditor();
            textBox.InputAssistantCategories = CommonInputAssistantCategories.ExpressionCategories;
            textBox.BackColor = view.BackColor;
            textBox.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
            textBox.Font = view.Font;
            textBox.ForeColor = view.ForeColor;
            // A zero character means the edit did not start from a keystroke, so the current value
            // is shown; otherwise the typed character replaces it.
            textBox.Text = (cImmediate == '\0') ? ((value != null) ? value.ToString() : string.Empty) : cImmediate.ToString();
            // ExpressionCategories sets the categories for the text editor itself, while the items
            // it lists come from this callback.
            textBox.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
            if (cImmediate == '\0')
                textBox.SelectAll();
            else
                textBox.Select(1, 0); // places the cursor behind the typed character

            panel.Tag = textBox;
            button.Tag = textBox;

            panel.Controls.Add(textBox.Control);
            panel.Controls.Add(button);

            return panel;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ISingleLineIECTextEditor textBox = control.Tag as ISingleLineIECTextEditor;

            if (textBox != null)
            {
                return textBox.Text;
            }

            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        private void OnPanelGotFocus(object sender, EventArgs e)
        {
            ISingleLineIECTextEditor textBox = ((Control)sender).Tag as ISingleLineIECTextEditor;

            if (textBox != null)
            {
                textBox.Control.Focus();
            }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            ISingleLineIECTextEditor textBox = ((Control)sender).Tag as ISingleLineIECTextEditor;

            if (textBox == null)
                return;

            IInputAssistantService service = APEnvironment.CreateInputAssistantService();

            IInputAssistantCategory[] iacs = null;
            // The mapping is treated as a function block instance mapping when the editor is
            // local, a mapping is set, and its type is anything but MapToExisting.
            var bIsFBInstanceMapping = _bLocal && _structuredMapping != null && _structuredMapping.MapCreateType != MapCreateType.MapToExisting;

            // For a local editor that is not an instance mapping, provider variables are offered
            // only when a mapping is set; without one, the plain variable category is used.
            if (_bLocal && !bIsFBInstanceMapping)
            {
                if (_structuredMapping != null)
                    iacs = new IInputAssistantCategory[] { new ProviderVariablesInputAssistantCategory(_structuredMapping, true, _bMappingType) };
                else
                    iacs = CommonInputAssistantCategories.ExpressionCategories;
            }
            else
            {
                // Remote editors and instance mappings always get the provider category with
                // false, even when no mapping has been set.
                iacs = new IInputAssistantCategory[] { new ProviderVariablesInputAssistantCategory(_structuredMapping, false, _bMappingType) };
            }

            string result = service.Invoke(iacs,
                (IInputAssistantArgumentsFormatter)null, (IInputAssistantArgumentsFormatter)null, (IInputAssistantArgumentsFormatter)null,
                (IInputAssistantArgumentsFormatter)null, (IInputAssistantArgumentsFormatter)null,
                _nProjectHandle, _gdObject, (IWin32Window)(Control)sender);

            // A null result means the assistant was cancelled, so the text stays as it was.
            if (result != null)
            {
                textBox.Text = result;
            }

            // Focus returns to the text editor in both cases, so typing can continue right away.
            textBox.Control.Focus();
        }

        internal List<ProviderVariableInputAssistantItem> ProviderItems { get { return _providerItems; } }

        internal void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // The list is reset first, so ProviderItems never holds items from an earlier access
            // path.
            _providerItems = null;

            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(
                stAccessPath, 
                out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, 
                out _providerItems, 
                _nProjectHandle, _gdObject, _bLocal, _bMappingType, _structuredMapping);
        }

        #endregion

        #region IInputAssistantTarget Members

        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get { return null; }
        }

        /// <summary>
        /// These categories and the null formatters are fixed; unlike the button, they do not
        /// depend on the mapping or on _bLocal.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return CommonInputAssistantCategories.ExpressionCategories;
        }

        /// <summary>
        /// Nothing is done when the assistant completes; the button handler writes the result into
        /// the text editor itself.
        /// </summary>
        public void InputAssistantCompleted(string stText)
        {
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter { get { return null; } }
        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter { get { return null; } }
        public bool IsEnabled { get { return true; } }
        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter { get { return null; } }

        #endregion
    }

    /// <summary>
    /// Builds the variable-only input assistant category used as the fallback by the editors above.
    /// </summary>
    internal abstract class CommonInputAssistantCategories
    {
        private static bool OnVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            // Preset-locked variables and variables marked as properties are left out of the list;
            // all other variables are offered.
            if (variable.GetFlag(VarFlag.PresetLocked))
                return false;
            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                return false;
            return true;
        }


        public static IInputAssistantCategory[] ExpressionCategories
        {
            get
            {
                // Each access builds a new one-element array with a fresh variables category, so
                // callers can keep or change it without affecting others.
                IInputAssistantCategory[] categories = new IInputAssistantCategory[1];
                IVariablesInputAssistantCategory variablesCategory = APEnvironment.CreateVariablesInputAssistantCategory();
                variablesCategory.CallbackVariable = OnVariableInputAssistantCallback;
                categories[0] = variablesCategory;
                return categories;
            }
        }
    }
}
