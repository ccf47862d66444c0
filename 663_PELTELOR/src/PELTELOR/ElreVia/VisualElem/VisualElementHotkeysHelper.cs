// Written from its callers (GenericVisualElem): the element's keyboard usage rows in the property view, built from
// the visualization's hotkeys configuration (164's IHotkeysConfiguration), and a change of one of them handed to the
// visual editor as a hotkey configuration change of the element (which updates the configuration).
using System.Collections;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>Builds the keyboard usage rows of an element: the key of its hotkey and the modifiers.</summary>
    internal class VisualElementHotkeysHelper
    {
        private readonly GenericVisualElem _element;
        private readonly IHotkeysConfiguration _configuration;

        internal VisualElementHotkeysHelper(GenericVisualElem element, IHotkeysConfiguration configuration)
        {
            _element = element;
            _configuration = configuration;
        }

        /// <summary>The hotkey the configuration holds for the element, or null.</summary>
        internal IHotkey FindElementHotkey()
        {
            foreach (IHotkeyInput input in _configuration.ConfiguredHotkeys)
            {
                if (input.ElementId == _element.Id)
                    return input.Hotkey;
            }
            return null;
        }

        /// <summary>Appends the keyboard usage node with its rows (key, Shift, Alt, Control) to the parent.</summary>
        internal void BuildPropertyNodes(IPropertyViewNode parentNode)
        {
            IHotkey hotkey = FindElementHotkey();
            string stCategory = CategoryUtils.HotkeysRootCategory;
            IPropertyViewNode root = Utilities.CreatePropertyViewNode(Strings.PropertyNodeInputHotkeys_Name,
                Strings.PropertyNodeInputHotkeys_Description, stCategory, PropertyViewAccess.Read, PropertyViewType.OBJECT, null, null);
            AddRow(root, Strings.PropertyNodeHotkey_Name, Strings.PropertyNodeHotkey_Description, stCategory, PropertyViewType.STRING,
                hotkey != null ? hotkey.CanonicalKeyName : string.Empty, VisualElementHotkeyConfigurationChangedValue.Keyname);
            AddRow(root, Strings.PropertyNodeHotkeyShift_Name, Strings.PropertyNodeHotkeyShift_Description, stCategory, PropertyViewType.BOOL,
                HasModifier(hotkey, HotkeyModifiers.Shift), VisualElementHotkeyConfigurationChangedValue.ModifierShift);
            AddRow(root, Strings.PropertyNodeHotkeyAlt_Name, Strings.PropertyNodeHotkeyAlt_Description, stCategory, PropertyViewType.BOOL,
                HasModifier(hotkey, HotkeyModifiers.Alt), VisualElementHotkeyConfigurationChangedValue.ModifierAlt);
            AddRow(root, Strings.PropertyNodeHotkeyControl_Name, Strings.PropertyNodeHotkeyControl_Description, stCategory, PropertyViewType.BOOL,
                HasModifier(hotkey, HotkeyModifiers.Control), VisualElementHotkeyConfigurationChangedValue.ModifierControl);
            root.ParentNode = parentNode;
            parentNode.AppendChild(root);
        }

        private static bool HasModifier(IHotkey hotkey, HotkeyModifiers modifier)
        {
            return hotkey != null && (hotkey.Modifiers & modifier) == modifier;
        }

        private void AddRow(IPropertyViewNode root, string stName, string stDescription, string stCategory, PropertyViewType type,
            object value, VisualElementHotkeyConfigurationChangedValue changedValue)
        {
            IPropertyViewNode node = Utilities.CreatePropertyViewNode(stName, stDescription, stCategory, PropertyViewAccess.ReadWrite, type,
                value, new VisualElementHotkeysPropertiesChangedHelper(changedValue, value));
            node.ParentNode = root;
            root.AppendChild(node);
        }
    }

    /// <summary>The tag of a keyboard usage row: which value of the element's hotkey the row shows.</summary>
    internal class VisualElementHotkeysPropertiesChangedHelper
    {
        private readonly VisualElementHotkeyConfigurationChangedValue _changedValue;
        private object _value;

        internal VisualElementHotkeysPropertiesChangedHelper(VisualElementHotkeyConfigurationChangedValue changedValue, object value)
        {
            _changedValue = changedValue;
            _value = value;
        }

        internal VisualElementHotkeyConfigurationChangedValue ChangedValue
        {
            get { return _changedValue; }
        }

        /// <summary>
        /// Tells the element's listeners (the visual editor) of the row's new value, with the element's access rights
        /// where it has any, and returns the row's value before (the old value for undo).
        /// </summary>
        internal virtual object HandlePropertiesChanged(IPropertyViewNode node, GenericVisualElem element, object newValue, ArrayList accessRights)
        {
            object oldValue = _value;
            _value = newValue;
            if (node != null)
                node.Item.DataObject = newValue;
            if (accessRights != null)
                element.RaiseHotkeysWithAccessRighsChanged(new VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights(_changedValue, newValue, element.Id, accessRights));
            else
                element.RaiseHotkeysChanged(new VisualElementHotkeyConfigurationChangedEventArgs(_changedValue, newValue, element.Id));
            return oldValue;
        }
    }

    /// <summary>The element's access rights changed: its hotkey takes them over (AccessRightsFromElem).</summary>
    internal class VisualElementHotkeysPropertiesChangedHelper_AccessRights : VisualElementHotkeysPropertiesChangedHelper
    {
        internal VisualElementHotkeysPropertiesChangedHelper_AccessRights(object currentValue, int iElementId)
            : base(VisualElementHotkeyConfigurationChangedValue.AccessRightsFromElem, currentValue)
        {
        }
    }
}
