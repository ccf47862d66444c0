/*
 * Represents one input assistant category as a read-only leaf row in a tree-table, showing the
 * category name in its only column. It reports no parent and no children, and every child-related
 * call either returns an empty answer or throws ArgumentOutOfRangeException. Nodes are ordered by
 * their displayed names through CompareTo.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    internal class InputAssistantCategoryNode : ITreeTableNode, IComparable
    {
        #region private Members

        IInputAssistantCategory _category;

        #endregion


        #region constructors & destructors

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="category">Inputassistenten-Kategorie.</param>
        public InputAssistantCategoryNode(IInputAssistantCategory category)
        {
            if (category == null)
                throw new ArgumentNullException("category");
            _category = category;
        }

        #endregion

        #region public Methods

        public IInputAssistantCategory Category
        { get { return _category; } }

        /// <summary>
        /// Always a leaf, so the tree view never asks for children through GetChild.
        /// </summary>
        public bool HasChildren
        { get { return false; } }

        public int ChildCount
        { get { return 0; } }

        public ITreeTableNode Parent
        { get { return null; } }

        /// <summary>
        /// Only column 0 exists; any other index throws. The value is read from the category on
        /// each call, so a renamed category shows its new name.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex != 0)
                throw new ArgumentOutOfRangeException("nColumnIndex");

            return _category.Name;
        }

        /// <summary>
        /// Writes are ignored, since IsEditable always reports false.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
        }

        public int GetIndex(ITreeTableNode node)
        {
            // No node is ever a child of this one, so any node gives -1.
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // A leaf has no valid child index, so every call throws.
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex != 0)
                throw new ArgumentOutOfRangeException("nColumnIndex");

            return false;
        }

        /// <summary>
        /// Compares category names with string.CompareTo, which is culture-sensitive. An argument
        /// that is not an InputAssistantCategoryNode throws InvalidCastException. A null name on
        /// this node throws NullReferenceException, while a null name on the other node sorts it
        /// first.
        /// </summary>
        public int CompareTo(object obj)
        {
            string thisLabel = (string)this.GetValue(0);
            string thatLabel = (string)((InputAssistantCategoryNode)obj).GetValue(0);

            return thisLabel.CompareTo(thatLabel);
        }

        #endregion
    }
}
