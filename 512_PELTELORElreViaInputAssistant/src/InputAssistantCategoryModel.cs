/*
 * Builds the flat list of input-assistant categories shown for one target and scope, one root row
 * per category in a single untitled column. The constructor asks the target for its categories and
 * sets the scope on built-in categories first. It then drops those that report themselves empty
 * for the scope's project and object. Each kept category becomes an InputAssistantCategoryNode and
 * is also recorded in Categories, so that list matches the root rows in insertion order. The nodes
 * are leaves and answer only column 0, giving the category name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Drawing.Design;

namespace PELTELOR.ElreVia.InputAssistant
{
    internal class InputAssistantCategoryModel : DefaultTreeTableModel
    {
        /// <summary>
        /// Holds the kept categories in the order their nodes were added as roots; skipped empty
        /// categories never appear here.
        /// </summary>
        readonly List<IInputAssistantCategory> _alCategories = new List<IInputAssistantCategory>();

        public InputAssistantCategoryModel(IInputAssistantTarget target, InputAssistantScope assistantScope)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            string stName = String.Empty;
            this.AddColumn(stName, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, false);

            // A null result from the target yields a model with the column but no rows.
            IInputAssistantCategory[] categories = target.GetInputAssistantCategories();
            if (categories != null)
            {
                foreach (IInputAssistantCategory category in categories)
                {
                    // The scope and emptiness steps apply only to IInputAssistantCategory2
                    // categories; other categories are always listed.
                    if (category is IInputAssistantCategory2)
                    {
                        if (category is IBuidInInputAssistantCategory)
                        {           //Set Assistant Scope to Category
                            IBuidInInputAssistantCategory buildinCat = category as IBuidInInputAssistantCategory;
                            // The scope is assigned before IsEmpty is called, so a built-in
                            // category can judge emptiness against this scope.
                            buildinCat.AssistantScope = assistantScope;
                        }

                        if ((category as IInputAssistantCategory2).IsEmpty(assistantScope.ProjectHandle,
                            assistantScope.ObjectGuid))
                        {                                       //Hide Empty Categories
                            continue;
                        }
                    }

                    InputAssistantCategoryNode node = new InputAssistantCategoryNode(category);
                    this.AddRootNode(node);
                    _alCategories.Add(category);
                }
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see and can change the model's own
        /// collection.
        /// </summary>
        public List<IInputAssistantCategory> Categories
        {
            get
            {
                return _alCategories;
            }
        }
    }

    /// <summary>
    /// Leaf row for one category: it has no parent or children, is read-only, and shows only the
    /// category name in column 0.
    /// </summary>
    internal class InputAssistantCategoryNode : ITreeTableNode, IComparable
    {
        IInputAssistantCategory _category;

        public InputAssistantCategoryNode(IInputAssistantCategory category)
        {
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            _category = category;
        }

        public IInputAssistantCategory Category
        {
            get
            {
                return _category;
            }
        }

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Only column 0 exists; any other index throws, matching the single column the model
        /// creates.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex != 0)
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }

            return _category.Name;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Not implemented
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// A leaf has no children, so any swap or child request is out of range.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex != 0)
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
  
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Additional ITreeTableNode Members

        /// <summary>
        /// Orders nodes by category name with string.CompareTo; the argument must be another
        /// InputAssistantCategoryNode or the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            string st1 = (string)GetValue(0);
            string st2 = (string)((InputAssistantCategoryNode)obj).GetValue(0);
            return st1.CompareTo(st2);
        }

        #endregion
    }
}
