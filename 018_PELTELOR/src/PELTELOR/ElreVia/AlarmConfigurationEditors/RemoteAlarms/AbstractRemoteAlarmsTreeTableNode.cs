/*
 * Base for every node in the remote alarms tree table. It holds the owning model, an Unavailable
 * flag and the parent, and it gives read-only defaults that subclasses override. Device nodes use
 * the parentless constructor and become roots. Application, alarm class and alarm group nodes pass
 * their parent.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    internal abstract class AbstractRemoteAlarmsTreeTableNode : ITreeTableNode
    {
        internal AbstractRemoteAlarmsTreeTableNode(RemoteAlarmsModel model, bool bUnavailable)
        {
            Model = model;
            Unavailable = bUnavailable;
        }

        /// <summary>
        /// Parent stays null when the other constructor is used, and RemoteAlarmsModel.RaiseChanged
        /// then falls back to the model's sentinel.
        /// </summary>
        internal AbstractRemoteAlarmsTreeTableNode(RemoteAlarmsModel model, AbstractRemoteAlarmsTreeTableNode parent, bool bUnavailable)
            : this(model, bUnavailable)
        {
            Parent = parent;
        }

        internal RemoteAlarmsModel Model { get; }
        /// <summary>
        /// Set at construction from the availability checks in RemoteAlarmsModel.Refill; the
        /// coloured renderer paints the node red when it is true.
        /// </summary>
        internal bool Unavailable { get; set; }

        internal AbstractRemoteAlarmsTreeTableNode InternalParent { get; }

        public ITreeTableNode Parent { get; }

        public abstract bool HasChildren { get; }

        public abstract int ChildCount { get; }

        public abstract ITreeTableNode GetChild(int nIndex);

        public abstract int GetIndex(ITreeTableNode node);

        public virtual bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public abstract void SwapChildren(int nIndex1, int nIndex2);

        /// <summary>
        /// This default goes with IsEditable returning false for every column; only the alarm class
        /// node overrides both.
        /// </summary>
        public virtual void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only");
        }

        public abstract object GetValue(int nColumnIndex);

        /// <summary>
        /// Returns an empty list by default; the alarm class node returns the local alarm class
        /// names instead.
        /// </summary>
        internal virtual LList<string> GetChoice()
        {
            return new LList<string>();
        }
    }
}
