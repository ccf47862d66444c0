/*
 * Fixed, unsorted input-assistant category holding items copied at construction. It ignores the
 * structured-view, project and object arguments, reports every flag as false and never offers a
 * structured view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal class TypesInputAssistentCategory : IInputAssistantCategory2, IInputAssistantCategory
    {
        private readonly List<IInputAssistantItem> _topLevelItems = new List<IInputAssistantItem>();

        /// <summary>
        /// Items are copied into a private list, so later changes to the passed array do not affect
        /// the category. A null array makes the foreach throw.
        /// </summary>
        internal TypesInputAssistentCategory(string name, IInputAssistantItem[] items)
        {
            Name = name;
            foreach (var item in items)
                _topLevelItems.Add(item);
        }

        #region IInputAssistantCategory2 Members

        public bool Sorted
        {
            get
            {
                return false;
            }
        }

        public string Name
        {
            get;
            set;
        }

        public bool EnableStructuredView
        {
            get
            {
                return false;
            }
        }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            return false;
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return _topLevelItems.ToArray();
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return _topLevelItems.Count == 0;
        }

        /// <summary>
        /// Flags are not stored, so GetFlag keeps returning false whatever is set here.
        /// </summary>
        public void SetFlag(CategoryFlags cfFlags, bool bSetTrue) { }

        #endregion
    }
}
