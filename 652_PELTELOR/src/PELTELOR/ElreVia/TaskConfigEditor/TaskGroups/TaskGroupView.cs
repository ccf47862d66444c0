/*
 * Tree-table view for task groups that can save its expanded nodes and column widths and apply
 * them again later. Also holds a comparer that orders tasks by numeric priority, then by name.
 */
using System;
using System.Collections.Generic;
using Utilities = PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
    #region Klasse TaskGroupsTreeTableView (done)
    sealed class TaskGroupsTreeTableView : PELTELOR.ElreVia.Controls.Controls.TreeTableView
    {
        string[] _stExpandedNodes;
        int[] _iColWidths;

        /// <summary>
        /// Saves the expanded node keys and three column widths, or fixed widths of 300, 150 and
        /// 100 when the model is not a TaskGroupModel. An empty expanded list is stored as null, so
        /// RestoreState expands every node.
        /// </summary>
        internal void StoreState()
        {
            _stExpandedNodes = null;
            _iColWidths = new int[3];
            TaskGroupModel model = Model as TaskGroupModel;
            if (null == model)
            {
                _iColWidths[0] = 300;
                _iColWidths[1] = 150;
                _iColWidths[2] = 100;
            }
            else
            {
                _stExpandedNodes = model.GetExpandedNodes();
                if (null != _stExpandedNodes && 0 == _stExpandedNodes.Length)
                    _stExpandedNodes = null;

                _iColWidths[0] = Columns[0].Width;
                _iColWidths[1] = Columns[1].Width;
                _iColWidths[2] = Columns[2].Width;
            }
        } // StoreState

        /// <summary>
        /// Expands all nodes when none were saved, and otherwise expands only the saved ones.
        /// Widths are applied only after StoreState has filled _iColWidths.
        /// </summary>
        internal void RestoreState()
        {
            TaskGroupModel model = Model as TaskGroupModel;
            if (null == _stExpandedNodes)
                ExpandAll();
            else if (null != model)
                model.ExpandNodes(_stExpandedNodes);

            if (null != _iColWidths)
            {
                Columns[0].Width = _iColWidths[0];
                Columns[1].Width = _iColWidths[1];
                Columns[2].Width = _iColWidths[2];
            }
        } // RestoreState
    } // TaskGroupsTreeTableView
    #endregion

    #region Klasse TaskComparer
    sealed class TaskComparer : IComparer<ITaskObject5>
    {
        static TaskComparer s_Instance;
        /// <summary>
        /// One shared instance, created on first access.
        /// </summary>
        static internal TaskComparer Instance
        {
            get
            {
                if (null == s_Instance)
                    s_Instance = new TaskComparer();
                return s_Instance;
            }
        } // Instance

        TaskComparer()
        {
        } // Constructor

        #region IComparer<ITaskObject5> Member
        /// <summary>
        /// Priorities are compared as integers, and text that does not parse counts as 0. So
        /// priority 3 sorts before 10, although "10" comes first as text. Equal priorities fall
        /// back to the task names; if either task lacks a MetaObject, or x has no name, the two
        /// compare equal.
        /// </summary>
        public int Compare(ITaskObject5 x, ITaskObject5 y)
        {
            int iRes = 0;
            int iPrioX = 0;
            int iPrioY = 0;
            int.TryParse(x.Priority, out iPrioX);
            int.TryParse(y.Priority, out iPrioY);
            if(iPrioX < iPrioY)
                iRes = -1;
            else if(iPrioX > iPrioY)
                iRes = 1;
            else if(null != x.MetaObject && null != y.MetaObject && null != x.MetaObject.Name)
                iRes = x.MetaObject.Name.CompareTo(y.MetaObject.Name);
            return iRes;
        }
        #endregion

    } // TaskComparer
    #endregion
}
