/*
 * Represents one category as a leaf row in a tree table, with no parent and no children. Column 0
 * shows the category's Name and cannot be edited. SetValue ignores its input, and any child access
 * throws. Nodes compare by name.
 */
namespace PELTELOR.ElreVia.InputAssistant {
    using System;
    using PELTELOR.ElreVia.Controls.Controls;


    internal class InputAssistantCategoryNode : ITreeTableNode, IComparable {
        private IInputAssistantCategory _category;

        public IInputAssistantCategory Category => _category;

        public bool HasChildren => false;

        public int ChildCount => 0;

        public ITreeTableNode Parent => null;

        public InputAssistantCategoryNode(IInputAssistantCategory category) {
            if(category == null) throw new ArgumentNullException(nameof(category));
            _category = category;
        }

        public object GetValue(int nColumnIndex) {
            // Any column other than 0 throws.
            if(nColumnIndex != 0) throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            
            return _category.Name;
        }

        public void SetValue(int nColumnIndex, object value) {
            
        }

        public int GetIndex(ITreeTableNode node) {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2) {
            // There are no children, so every swap or child lookup is out of range.
            throw new ArgumentOutOfRangeException(nameof(nIndex1));
        }

        public ITreeTableNode GetChild(int nIndex) {
            throw new ArgumentOutOfRangeException(nameof(nIndex));
        }

        public bool IsEditable(int nColumnIndex) {
            if(nColumnIndex != 0) throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            return false;
        }

        /// <summary>
        /// The comparison is culture-sensitive, by name. obj must be an InputAssistantCategoryNode,
        /// or the cast throws. A null name on this node throws, while a null name on the other node
        /// sorts first.
        /// </summary>
        public int CompareTo(object obj) {
            string sThis = (string)GetValue(0);
            string sOther = (string)((InputAssistantCategoryNode)obj).GetValue(0);
            return sThis.CompareTo(sOther);
        }
    }
}
