/*
 * Chooses property-view renderers and editors by item type, and wraps them for items that take a
 * constant or an expression. Fonts, dynamic text lists, image pools, access rights and the frame
 * element type are dispatched on PropertyViewType, with the item's Tag selecting or configuring
 * the concrete class, and null is returned when nothing matches. For the wrapping decision, the
 * "ConstantOrExpression" entry of IPropertyViewItem3.Tags is checked before the Tag itself.
 * StringChoiceTreeTableViewEditor edits a string cell through a drop-down combo whose items can be
 * wrapped in single quotes.
 */
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.VisualElem;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Components;
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
    [TypeGuid("{3AD3299A-3510-44F1-9345-D1502DFE2B81}")]
    public class PropertyView2Extension : IPropertyView2Extension
    {
        /// <summary>
        /// Returns null for every type not listed here, and for NamedFont items whose Tag is not a
        /// named-font list, such as the ArrayList form that the editor factory accepts.
        /// </summary>
        public ITreeTableViewRenderer CreateTreeTableViewRenderer(IPropertyViewItem item)
        {
            switch (item.Type)
            {
                case PropertyViewType.NamedFont:
                    {
                        if (item.Tag is IEnumerable<INamedFontDescription>)
                            return NamedFontRenderer.Singleton;
                    }
                    break;
                case PropertyViewType.Custom:
                    // A new renderer is made on each call, unlike the shared NamedFontRenderer.
                    return new UserManagementRenderer();
                case PropertyViewType.FrameElementType:
                    {
                        // Only a Tag equal to the string "TheElementType" selects this renderer.
                        if (item.Tag != null && (item.Tag).Equals("TheElementType"))
                            return new FrameElementTypeRendererEditor();
                    }
                    break;
            }

            return null;
        }
        #region static helper methods   
        /// <summary>
        /// True when the Tag itself is the enum, or when the Tags dictionary has the key, whatever
        /// value it holds.
        /// </summary>
        private bool HasConstantOrExpression(IPropertyViewItem item)
        {
            if (item.Tag is ConstantWithOptionalExpressionType)
                return true;

            if (item is IPropertyViewItem3)
            {
                IPropertyViewItem3 itemEx = (IPropertyViewItem3)item;
                if (itemEx.Tags.ContainsKey("ConstantOrExpression"))
                    return true;
            }

            return false;
        }
        /// <summary>
        /// The Tags entry takes priority over the Tag. The final cast throws if the Tag is not the
        /// enum, so callers first check with HasConstantOrExpression.
        /// </summary>
        private ConstantWithOptionalExpressionType GetConstantWithOptionalExpressionType(IPropertyViewItem item)
        {
            if (item is IPropertyViewItem3)
            {
                IPropertyViewItem3 itemEx = (IPropertyViewItem3)item;
                if (itemEx.Tags.ContainsKey("ConstantOrExpression"))
                    return (ConstantWithOptionalExpressionType)itemEx.Tags["ConstantOrExpression"];
            }

            return (ConstantWithOptionalExpressionType)item.Tag;
        }
        #endregion static helper methods   
        /// <summary>
        /// Replaces the caller's renderer with a wrapper around it, and leaves the renderer
        /// unchanged for other items.
        /// </summary>
        public void WrapTreeTableViewRenderer(IPropertyViewItem item, ref ITreeTableViewRenderer renderer)
        {
            if (HasConstantOrExpression((IPropertyViewItem)item))
            {
                ConstantWithOptionalExpressionType type = GetConstantWithOptionalExpressionType((IPropertyViewItem)item);
                renderer = new GenericPropertyViewRendererWrapperConstantWithOptionalExpression(renderer, type);
            }
        }

        /// <summary>
        /// Through the Tag, this needs the Constant value and a factory implementing
        /// IConstantWithOptionalExpressionFactory. Through Tags, the key alone is enough.
        /// </summary>
        public bool UseConstantTreeTableViewEditor(IPropertyViewItem item)
        {
            IPropertyViewItem3 itemEx = (item as IPropertyViewItem3);

            if (item.Tag is ConstantWithOptionalExpressionType && (ConstantWithOptionalExpressionType)item.Tag == ConstantWithOptionalExpressionType.Constant && item.EditorFactory is IConstantWithOptionalExpressionFactory)
            {
                return true;
            }

            if (itemEx != null && itemEx.Tags.ContainsKey("ConstantOrExpression"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An optional ArrayList under "FontAndColorConstaint" holds the target fonts and
        /// optionally a colour array. One or two entries pass them on, any other count returns
        /// null, and a missing entry gives an editor that uses the Windows dialog. Entries of the
        /// wrong type become null through the as casts.
        /// </summary>
        private ITreeTableViewEditor CreateNamedFontEditor(IPropertyViewItem item, IEnumerable<INamedFontDescription> namedFonts)
        {
            Guard.NotNull(namedFonts, "namedFonts");

            object fontsOrColors = null;
            IPropertyViewItem3 itemV3 = item as IPropertyViewItem3;
            if (itemV3 != null)
                itemV3.Tags.TryGetValue("FontAndColorConstaint", out fontsOrColors);

            if (fontsOrColors != null && fontsOrColors is ArrayList)
            {
                ArrayList aList = fontsOrColors as ArrayList;
                if (aList.Count == 1)
                {
                    return new NamedFontEditor(namedFonts, aList[0] as IVisualTargetFonts, null);
                }
                else if (aList.Count == 2)
                {
                    return new NamedFontEditor(namedFonts, aList[0] as IVisualTargetFonts, aList[1] as System.Drawing.Color[]);
                }
                else
                    return null;
            }

            return new NamedFontEditor(namedFonts);
        }

        /// <summary>
        /// A named-font list in the Tag gives a NamedFontEditor. An ArrayList of one or two entries
        /// gives a TargetFontTreeTableViewEditor. Any other Tag, or an ArrayList of another size,
        /// gives null.
        /// </summary>
        private ITreeTableViewEditor CreateFontEditor(IPropertyViewItem item)
        {
            var namedFonts = item.Tag as IEnumerable<INamedFontDescription>;
            if (namedFonts != null)
            {
                return CreateNamedFontEditor(item, namedFonts);
            }
            else if (item.Tag != null && item.Tag is ArrayList)
            {
                ArrayList aList = item.Tag as ArrayList;
                if (aList.Count == 1)
                {
                    return new TargetFontTreeTableViewEditor(aList[0] as IVisualTargetFonts, null);
                }
                else if (aList.Count == 2)
                {
                    return new TargetFontTreeTableViewEditor(aList[0] as IVisualTargetFonts, aList[1] as System.Drawing.Color[]);
                }
            }
            return null;
        }

        public ITreeTableViewEditor CreateTreeTableViewEditor(IPropertyViewItem item)
        {
            switch (item.Type)
            {
                case PropertyViewType.NamedFont:
                    {
                        return CreateFontEditor(item);
                    }
                case PropertyViewType.StringList:
                    {
                        // Only when lists exist. An empty first entry lets the user pick nothing.
                        // With no lists the case breaks and null is returned.
                        ArrayList symbols = DynamicTextListProvider.GetDynamicTextLists();
                        if (symbols.Count > 0)
                        {
                            symbols.Insert(0, String.Empty);
                            int nProjectHandle = -1;
                            Guid objGuid = Guid.Empty;
                            // The Tag may carry the project handle and the guid of the element's object
                            // (the element model sets them). Without it the handle stays at -1 and the
                            // guid stays empty.
                            Tuple<int, Guid> tagContent = item.Tag as Tuple<int, Guid>;
                            if (tagContent != null)
                            {
                                nProjectHandle = tagContent.Item1;
                                objGuid = tagContent.Item2;
                            }
                            return new ExtendedStringChoiceTreeTableViewEditor(symbols, true, true, nProjectHandle, objGuid);
                        }
                    }
                    break;
                case PropertyViewType.ImageList:
                    {
                        ArrayList symbols = DynamicImagePoolListProvider.GetDynamicImagePools();
                        if (symbols.Count > 0)
                        {
                            symbols.Insert(0, String.Empty);
                            // Pool names are quoted and kept in provider order after the empty
                            // entry.
                            return new StringChoiceTreeTableViewEditor(symbols, bResultWithApostrophe: true, bSorted: false);
                        }
                    }
                    break;
                case PropertyViewType.Custom:
                    {
                        // Guid.Empty is used when the Tag carries no IUserManagementTag.
                        Guid guid = Guid.Empty;
                        if (item.Tag != null && item.Tag is IUserManagementTag)
                        {
                            guid = (item.Tag as IUserManagementTag).OwnerGuid;
                        }

                        return new AccessRightsEditor(guid);
                    }
                case PropertyViewType.FrameElementType:
                    {
                        if (item.Tag != null && item.Tag.Equals("TheElementType"))
                            return new FrameElementTypeRendererEditor();
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// The caller decides through constantEditor, typically from
        /// UseConstantTreeTableViewEditor. The enum is read in the same order as
        /// GetConstantWithOptionalExpressionType, and the cast from the Tag throws if it holds
        /// something else.
        /// </summary>
        public void WrapTreeTableViewEditor(IPropertyViewItem item, bool constantEditor, ref ITreeTableViewEditor editor)
        {
            if (constantEditor)
            {
                ConstantWithOptionalExpressionType type;
                IPropertyViewItem3 itemEx = item as IPropertyViewItem3;
                if (itemEx != null && itemEx.Tags.ContainsKey("ConstantOrExpression"))
                {
                    type = (ConstantWithOptionalExpressionType)itemEx.Tags["ConstantOrExpression"];
                }
                else
                    type = (ConstantWithOptionalExpressionType)item.Tag;

                editor = new GenericPropertyViewEditorWrapperConstantWithOptionalExpression(editor, item.Type, type, item.EditorFactory as IConstantWithOptionalExpressionFactory);
            }
        }
    }

   
    #region StringChoiceTreeTableViewEditor

    /// <summary>
    /// Edits a string cell with an editable drop-down. Items are prepared once at construction, and
    /// text that is typed rather than picked passes through GetTextListOrVariable.
    /// </summary>
    public class StringChoiceTreeTableViewEditor : ITreeTableViewEditor
    {
        #region Fields

        /// <summary>
        /// When true, each non-blank item is stored wrapped in single quotes, for example Pool1
        /// becomes 'Pool1', while blank items stay as they are.
        /// </summary>
        protected readonly bool _bResultWithApostrophe;
        private readonly bool _bSorted;

        protected readonly ArrayList _items = new ArrayList();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Copies the items into _items once, so later changes to the passed collection do not
        /// reach the combo.
        /// </summary>
        public StringChoiceTreeTableViewEditor(ICollection items, bool bResultWithApostrophe = true, bool bSorted = false)
        {
            _bResultWithApostrophe = bResultWithApostrophe;
            AddComboboxItems(items);
            _bSorted = bSorted;
        }

        #endregion Constructors

        #region ITreeTableViewEditor Members

        public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {            
            if (node == null)
                throw new ArgumentNullException("node");

            ITreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            ComboBox combo = new ComboBox();
            combo.BackColor = view.BackColor;
            combo.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entry);
            combo.DropDownStyle = ComboBoxStyle.DropDown;
            combo.Font = view.Font;
            combo.ForeColor = view.ForeColor;
            combo.IntegralHeight = true;
            combo.Sorted = _bSorted;

            // The cell value must be a string or null. It is compared against the stored, possibly
            // quoted, item texts.
            string value = (string)node.CellValues[nColumnIndex];

            int nSelIndex = 0;
            string stSelItem = string.Empty;
            int nIndex = 0;

            // When several items match, the last one wins. With no match the unsorted combo
            // selects index 0, which is the empty entry the callers above insert.
            foreach (object item in _items)
            {
                string itemString = ConvertToString(item);
                if (itemString.Equals(value))
                {
                    nSelIndex = nIndex;
                    stSelItem = itemString;
                }

                combo.Items.Add(itemString);
                ++nIndex;
            }
            
            // A sorted combo reorders its items, so the matching text is selected instead of the
            // unsorted index.
            if (_bSorted)
                combo.SelectedItem = stSelItem;
            else
                combo.SelectedIndex = nSelIndex;

            return combo;
        }

        /// <summary>
        /// A picked item is returned as it is. Typed text goes through GetTextListOrVariable, which
        /// here returns it unchanged and which subclasses can override.
        /// </summary>
        public object AcceptEdit(ITreeTableViewNode node, Control control)
        {
            ComboBox combo = (ComboBox)control;

            if (combo.SelectedIndex >= 0)
            {
                return combo.SelectedItem;
            }
            return GetTextListOrVariable(combo.Text);
        }

        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion ITreeTableViewEditor Members

        #region Methods
        /// <summary>
        /// Returns null when the value is null or its type converter cannot produce a string.
        /// </summary>
        protected virtual string ConvertToString(object value)
        {
            if (value != null)
            {
                TypeConverter converter = TypeDescriptor.GetConverter((object)value);
                if (converter != null && converter.CanConvertTo(typeof(string)))
                {
                    return converter.ConvertToString(value);
                }
            }
            return null;
        }

        private void AddComboboxItems(ICollection items)
        {
            if (_bResultWithApostrophe)
            {
                foreach (object item in items)
                {
                    // Uses ToString here, while BeginEdit later converts through the type
                    // converter.
                    string addedItem = item.ToString();
                    if (!String.IsNullOrWhiteSpace(addedItem))
                        addedItem = "'" + addedItem + "'";
                    _items.Add(addedItem);
                }
            }
            else
            {
                // Without quoting the raw objects are kept and only turned into strings when the
                // combo is filled.
                _items.AddRange(items);
            }
        }

        protected virtual string GetTextListOrVariable(string stName)
        {
            return stName;
        }
        #endregion Methods
    }
    #endregion StringChoiceTreeTableViewEditor   
}
