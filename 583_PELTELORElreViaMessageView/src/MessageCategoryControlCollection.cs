/*
 * Keeps one MessageCategoryControl per message category, with categories matched by their type
 * GUID, and relays message storage events to the matching control's model. Initialize stores the
 * control used for a null category and subscribes to storage, object and project events; nothing
 * is relayed before it runs. A category added while Added has no handler is queued and delivered
 * when the first handler subscribes. A column resize in one control is copied to the others, and a
 * flag stops those copies from echoing back.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.MessageView
{
    internal class MessageCategoryControlCollection
    {
        /// <summary>
        /// Stands for the null category. It is kept outside the map, and TryGet and GetOrAdd throw
        /// for a null category while it is unset.
        /// </summary>
        private MessageCategoryControl _emptyControl;
        /// <summary>
        /// Set while widths are copied, because updating another control can raise its
        /// ColumnWidthChanged and re-enter this handler.
        /// </summary>
        private bool _columnWidthChangedRunning;
        /// <summary>
        /// Stops a nested ProcessMessageQueues call from walking the controls again while a pass is
        /// running.
        /// </summary>
        private bool _processMessageQueuesRunning;
        /// <summary>
        /// The comparer makes two category objects with the same type GUID the same key.
        /// </summary>
        private readonly IDictionary<IMessageCategory, MessageCategoryControl> _categoryToControl = new Dictionary<IMessageCategory, MessageCategoryControl>(MessageCategoryEquality.Singleton);
        /// <summary>
        /// Holds events for categories added while Added had no handler.
        /// </summary>
        private readonly IList<MessageCategoryControlEventArgs> _queuedCategories = new List<MessageCategoryControlEventArgs>();

        public MessageCategoryControlCollection()
        {

        }

        public event EventHandler<MessageCategoryEventArgs> MaySwitchCategory;

        private event EventHandler<MessageCategoryControlEventArgs> _added;
        /// <summary>
        /// Subscribing flushes the queue at once, so only the first subscriber receives the
        /// categories added earlier.
        /// </summary>
        public event EventHandler<MessageCategoryControlEventArgs> Added 
        {
            add
            {
                _added += value;
                FireQueuedCategories();
            } 
            remove
            {
                _added -= value;
            }
        }

        private void FireQueuedCategories()
        {
            // The queue is copied and cleared before invoking. A handler that subscribes to Added
            // again then re-enters with an empty queue, and no category is delivered twice.
            var queued = _queuedCategories.ToArray();
            _queuedCategories.Clear();
            foreach (var e in queued)
            {
                _added?.Invoke(this, e);
            }
        }

        public event EventHandler<MessageCategoryControlEventArgs> Removed;

        public void Initialize(MessageCategoryControl emptyControl)
        {
            _emptyControl = emptyControl;
            APEnvironment.MessageStorage.CategoryAdded += OnCategoryAdded;
            APEnvironment.MessageStorage.CategoryRemoved += OnCategoryRemoved;
            APEnvironment.MessageStorage.MessageAdded += OnMessageAdded;
            APEnvironment.MessageStorage.MessagesCleared += OnMessagesCleared;
            APEnvironment.MessageStorage.MessagesRemoved += OnMessagesRemoved;
            APEnvironment.ObjectMgr.ObjectRenamed += OnObjectRenamed;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        /// <summary>
        /// A null category always yields the empty control and true. A known category yields false
        /// when it has no control, and none is created.
        /// </summary>
        public bool TryGet(IMessageCategory category, out MessageCategoryControl control)
        {
            if (category != null) return _categoryToControl.TryGetValue(category, out control);
            if (_emptyControl == null) throw new ArgumentException("No control for the empty category available.", nameof(category));
            control = _emptyControl;
            return true;
        }

        /// <summary>
        /// Creates the control on first request and loads its messages before storing it, so
        /// callers never get an empty list for an existing category.
        /// </summary>
        public MessageCategoryControl GetOrAdd(IMessageCategory category)
        {
            if (category != null)
            {
                if (!_categoryToControl.TryGetValue(category, out MessageCategoryControl control))
                {
                    control = new MessageCategoryControl(category);
                    control.Model.ReloadMessages(category);

                    // Add also subscribes the control to width syncing.
                    Add(category, control);
                }
                return control;
            }
            if (_emptyControl == null) throw new ArgumentException("No control for the empty category available.", nameof(category));
            return _emptyControl;
        }

        private void Add(IMessageCategory category, MessageCategoryControl control)
        {
            if (category == null) throw new ArgumentNullException(nameof(category));
            _categoryToControl.Add(category, control);
            control.ColumnWidthChanged += OnColumnWidthChanged;
        }

        /// <summary>
        /// Returns the removed control, or null if none existed. Unsubscribing stops it from taking
        /// part in width syncing.
        /// </summary>
        public MessageCategoryControl Remove(IMessageCategory category)
        {
            if (category == null) throw new ArgumentNullException(nameof(category));
            if (_categoryToControl.TryGetValue(category, out MessageCategoryControl control))
            {
                control.ColumnWidthChanged -= OnColumnWidthChanged;
                _categoryToControl.Remove(category);
                return control;
            }
            return null;
        }

        /// <summary>
        /// Empties the map only; the empty control and event subscriptions stay as they are.
        /// </summary>
        public void Clear()
        {
            _categoryToControl.Clear();
        }

        public void UpdateColumns(bool bInitial)
        {
            _emptyControl?.UpdateColumns(bInitial);
            // Works on a snapshot, so the map may change during the calls.
            foreach (MessageCategoryControl control in _categoryToControl.Values.ToArray())
            {
                control.UpdateColumns(bInitial);
            }
        }

        public void ProcessMessageQueues()
        {
            if (_processMessageQueuesRunning) return;
            _processMessageQueuesRunning = true;
            try
            {
                foreach (MessageCategoryControl control in _categoryToControl.Values.ToArray())
                {
                    // Only controls with a category have a queue to process.
                    if (control.Category != null) control.Model.ProcessMessageQueue(control.Category);
                }
            }
            finally
            {
                _processMessageQueuesRunning = false;
            }
        }

        /// <summary>
        /// Each model's flag is flipped on its own and the model reloaded, so models with different
        /// flags stay different.
        /// </summary>
        internal void OnShowErrorsButtonClick()
        {
            foreach (KeyValuePair<IMessageCategory, MessageCategoryControl> keyValuePair in _categoryToControl)
            {
                MessageListModel model = keyValuePair.Value.Model;
                model.ErrorsVisible = !model.ErrorsVisible;
                model.ReloadMessages(keyValuePair.Key);
            }
        }

        internal void OnShowWarningsButtonClick()
        {
            foreach (KeyValuePair<IMessageCategory, MessageCategoryControl> keyValuePair in _categoryToControl)
            {
                MessageListModel model = keyValuePair.Value.Model;
                model.WarningsVisible = !model.WarningsVisible;
                model.ReloadMessages(keyValuePair.Key);
            }
        }

        internal void OnShowMessagesButtonItemClick()
        {
            foreach (KeyValuePair<IMessageCategory, MessageCategoryControl> keyValuePair in _categoryToControl)
            {
                MessageListModel model = keyValuePair.Value.Model;
                model.MessagesVisible = !model.MessagesVisible;
                model.ReloadMessages(keyValuePair.Key);
            }
        }

        private void OnMessagesRemoved(object sender, MessagesRemovedEventArgs e)
        {
            if (_categoryToControl.TryGetValue(e.Category, out MessageCategoryControl control))
            {
                control.Model.OnMessagesRemoved(sender, e);
            }
        }

        /// <summary>
        /// MaySwitchCategory is raised for every message, even for a category with no control. It
        /// is raised before the message reaches the model.
        /// </summary>
        private void OnMessageAdded(IMessageCategory category, IMessage message)
        {
            MaySwitchCategory?.Invoke(this, new MessageCategoryEventArgs(category));
            if (_categoryToControl.TryGetValue(category, out MessageCategoryControl control))
            {
                control.Model.OnMessageAdded(message);
            }
        }

        /// <summary>
        /// Moves the PathChanged subscription from the old project to the new one, so only the
        /// primary project's path changes reach the models.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            MessageListModel.OnPrimaryProjectSwitched(oldProject, newProject);
            if (oldProject != null) oldProject.PathChanged -= OnPathChanged;
            if (newProject != null) newProject.PathChanged += OnPathChanged;
        }

        private static void OnPathChanged(IProject project)
        {
            MessageListModel.OnPathChanged(project);
        }

        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            MessageListModel.OnObjectRenamed(sender, e);
        }

        private void OnMessagesCleared(IMessageCategory category)
        {
            if (_categoryToControl.TryGetValue(category, out MessageCategoryControl control))
            {
                control.Model.OnMessagesCleared(category);
            }
        }

        /// <summary>
        /// Removed is raised only when a control existed for the category.
        /// </summary>
        private void OnCategoryRemoved(object sender, MessageCategoryEventArgs e)
        {
            if (e.Category != null)
            {
                MessageCategoryControl mc = Remove(e.Category);
                if (mc != null)
                {
                    Removed?.Invoke(this, new MessageCategoryControlEventArgs(mc));
                }
            }
        }

        private void OnCategoryAdded(IMessageCategory category)
        {
            if (category != null)
            {
                // A category already in the map yields its existing control, and Added is still
                // raised for it.
                MessageCategoryControl mc = GetOrAdd(category);

                // With no handler yet, the event is queued so the first subscriber still receives
                // it.
                if (_added == null)
                {
                    _queuedCategories.Add(new MessageCategoryControlEventArgs(mc));
                }
                else
                {
                    _added?.Invoke(this, new MessageCategoryControlEventArgs(mc));
                }
            }
        }

        /// <summary>
        /// When the empty control resized, only that control reapplies the layout it just reported.
        /// Otherwise every mapped control except the sender copies it, and the empty control is
        /// left as it is.
        /// </summary>
        private void OnColumnWidthChanged(object sender, TTVColumnWidthChangedEventArgs e)
        {
            if (_columnWidthChangedRunning) return;
            _columnWidthChangedRunning = true;
            try
            {
                if (_emptyControl != null && sender == _emptyControl)
                {
                    _emptyControl.UpdateColumnWidthsAndIndices(e.Widths, e.Indices);
                }
                else
                {
                    foreach (MessageCategoryControl control in _categoryToControl.Values)
                    {
                        if (sender != control)
                        {
                            control.UpdateColumnWidthsAndIndices(e.Widths, e.Indices);
                        }
                    }
                }
            }
            finally
            {
                _columnWidthChangedRunning = false;
            }
        }
    }
    /// <summary>
    /// Two nulls are equal, a null never equals a non-null, and otherwise categories match by the
    /// GUID of their type attribute. A null hashes like Guid.Empty.
    /// </summary>
    internal class MessageCategoryEquality : IEqualityComparer<IMessageCategory>
    {
        public bool Equals(IMessageCategory x, IMessageCategory y)
        {
            if(x == null && y == null) return true;
            else if(ReferenceEquals(x, y)) return true;
            return x != null && y != null && TypeGuidAttribute.FromObject(x).Guid == TypeGuidAttribute.FromObject(y).Guid;
        }

        public int GetHashCode(IMessageCategory obj)
        {
            if (obj != null) return TypeGuidAttribute.FromObject(obj).Guid.GetHashCode();
            return Guid.Empty.GetHashCode();
        }

        internal static bool AreEqual(IMessageCategory category1, IMessageCategory category2)
        {
            return Singleton.Equals(category1, category2);
        }

        /// <summary>
        /// Shared by the collection's map and AreEqual, so both compare categories the same way.
        /// </summary>
        internal static readonly MessageCategoryEquality Singleton = new MessageCategoryEquality();
    }

    public class MessageCategoryControlEventArgs : EventArgs
    {
        public MessageCategoryControlEventArgs(MessageCategoryControl control)
        {
            Control = control;
        }

        public MessageCategoryControl Control { get; }
    }
}
