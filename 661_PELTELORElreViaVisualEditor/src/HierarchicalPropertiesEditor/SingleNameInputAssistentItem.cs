/*
 * Minimal input-assistant item for a single name. Its qualified name, type and documentation all
 * return the name, it is always selectable and it has no child items. The first constructor uses
 * the small variable icon.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal class SingleNameInputAssistentItem : IInputAssistantItem
    {
        internal SingleNameInputAssistentItem(string stName)
        {
            Name = stName;
            Icon = Icons.VarIconSmall;
        }

        internal SingleNameInputAssistentItem(string stName, Icon itemIcon)
        {
            Name = stName;
            Icon = itemIcon;
        }

        #region IInputAssistantItem Members

        public System.Drawing.Icon Icon
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string QualifiedName
        {
            get
            {
                return Name;
            }
        }

        public string Type
        {
            get
            {
                return Name;
            }
        }

        public string HtmlDocumentation
        {
            get
            {
                return Name;
            }
        }

        public bool Selectable
        {
            get
            {
                return true;
            }
        }

        public IInputAssistantItem[] GetItems()
        {
            // Returns an empty array, not null, so a caller enumerating the children finds none.
            IInputAssistantItem[] items = new SingleNameInputAssistentItem[0];
            return items;
        }

        #endregion
    }
}
