/*
 * Keeps an in-memory index of error and warning messages for each object, keyed by project handle
 * and object guid. The index is fed by message-storage and object-manager events that the
 * constructor subscribes to and Dispose detaches. Each stored message is tagged with its
 * category's type guid. Adding, clearing or removing messages raises ObjectChanged for the object
 * and for every ancestor in the project structure, so indicators can refresh. Queries return
 * nothing useful while the pre-compile check option is off. GetReferenceSubMessage picks one
 * representative message for a node's children by priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public class MessageIndicatorService : IDisposable
    {
        #region ObjectId

        /// <summary>
        /// A dictionary key that compares by content, so two instances with the same project handle
        /// and guid find the same entry. Equals compares both fields, and the hash XORs their two
        /// hashes.
        /// </summary>
        private class ObjectId
        {
            public int ProjectHandle { get; private set; }
            public Guid ObjectGuid { get; private set; }

            public ObjectId(int nProjectHandle, System.Guid objectGuid)
            {
                ProjectHandle = nProjectHandle;
                ObjectGuid = objectGuid;
            }

            public override bool Equals(object obj)
            {
                ObjectId ret = obj as ObjectId;
                return ret != null && ret.ProjectHandle == ProjectHandle && ret.ObjectGuid == ObjectGuid;
            }

            public override int GetHashCode()
            {
                return ObjectGuid.GetHashCode() ^ ProjectHandle.GetHashCode();
            }
        }

        #endregion

        /// <summary>
        /// Lists can become empty and still stay here after a clear or an object modification. Only
        /// OnMessagesRemoved deletes an entry whose list is empty.
        /// </summary>
        private readonly Dictionary<ObjectId, List<IAssociatedMessage>> _messages = new Dictionary<ObjectId, List<IAssociatedMessage>>();
        /// <summary>
        /// Each message is classified by comparing its category's type guid against these three
        /// values.
        /// </summary>
        private readonly Guid GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
        private readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
        private static readonly Guid GUID_STATICANALYSISMESSAGECATEGORY = new Guid("{220493A1-F49B-4416-9A3F-A545DB707CBE}");
        private class AssociatedMessage : IAssociatedMessage
        {
            #region IAssociatedMessage Members

            public Guid CategoryGuid { get; private set; }
            public IMessage Message { get; private set; }

            #endregion

            public AssociatedMessage(Guid categoryGuid, IMessage message)
            {
                CategoryGuid = categoryGuid;
                Message = message;
            }
        }

        /// <summary>
        /// Returns true for messages that must be dropped. That is anything other than Error,
        /// Warning or StructureError, so an informational message is never stored.
        /// </summary>
        private readonly Predicate<IMessage> _declineMessagePredicate = p =>
            p.Severity != Severity.Error && p.Severity != Severity.Warning && p.Severity != Severity.StructureError;

        /// <summary>
        /// The handlers stay attached to the global storages until Dispose runs.
        /// </summary>
        public MessageIndicatorService()
        {
            APEnvironment.MessageStorage.MessageAdded += OnMessageAdded;
            APEnvironment.MessageStorage.MessagesCleared += OnMessagesCleared;
            APEnvironment.MessageStorage.MessagesRemoved += OnMessagesRemoved;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectMgrObjectModified;
        }

        /// <summary>
        /// When an object changes, its compile and static-analysis messages are discarded and its
        /// pre-compile messages are kept. No ObjectChanged is raised here.
        /// </summary>
        private void OnObjectMgrObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            var objectId = new ObjectId(e.ProjectHandle, e.ObjectGuid);
            List<IAssociatedMessage> messages;
            if (_messages.TryGetValue(objectId, out messages) && messages != null)
            {
                messages.RemoveAll(p => p.CategoryGuid == GUID_COMPILEMESSAGECATEGORY || p.CategoryGuid == GUID_STATICANALYSISMESSAGECATEGORY);
            }
        }

        private bool Enabled
        {
            get { return SmartCodingOptionsHelper.EnablePreCompileCheck; }
        }

        /// <summary>
        /// Returns an empty list while disabled. It returns null when the object has no entry, so
        /// callers must handle both cases.
        /// </summary>
        public IEnumerable<IAssociatedMessage> GetAssociatedMessages(int projectHandle, Guid objectGuid)
        {
            if (!Enabled)
                return new List<IAssociatedMessage>();
            List<IAssociatedMessage> messages;
            _messages.TryGetValue(new ObjectId(projectHandle, objectGuid), out messages);
            return messages;
        }
        
        /// <summary>
        /// Scans the children returned by GetNodes in order. The first child that has a pre-compile
        /// error or a compile error decides the result at once, and a pre-compile error wins over a
        /// compile error within that same child. The first warning found is remembered and returned
        /// only when no child has an error. The result is null if the node is not found or nothing
        /// matches.
        /// </summary>
        public IAssociatedMessage GetReferenceSubMessage (int projectHandle, Guid objectGuid)
        {
            if (!Enabled)
                return null;
            IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
            IPSNode node = ps.FindNode(objectGuid, true);
            IAssociatedMessage ret = null;
            IAssociatedMessage warning = null;
            if (node != null)
            {
                foreach (IPSNode subNode in node.GetNodes())
                {
                    List<IAssociatedMessage> messages;
                    if (_messages.TryGetValue(new ObjectId(projectHandle, subNode.ObjectGuid), out messages) && messages != null)
                    {
                        // 1. precompile error
                        ret = messages.FirstOrDefault(p => IsPrecompileError(p));
                        if (ret != null)
                            return ret;

                        // 2. compile error
                        ret = messages.FirstOrDefault(p => IsCompileError(p));
                        if (ret != null)
                            return ret;

                        // 3. warnings
                        if (warning == null)
                            warning = messages.FirstOrDefault(p => IsCompileOrPrecompileWarning(p));
                    }
                }
                // Reached only after every child was checked without finding an error. The value
                // is null if no child had a warning either.
                return warning;
            }
            // Reached only when the node was not found, so ret is still null here.
            return ret;
        }

        /// <summary>
        /// A warning counts whether it comes from the compile, pre-compile or static-analysis
        /// category.
        /// </summary>
        private bool IsCompileOrPrecompileWarning (IAssociatedMessage message)
        {
            return ((message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY) || 
                (message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY) ||
                (message.CategoryGuid == GUID_STATICANALYSISMESSAGECATEGORY)) &&
                (message.Message.Severity == Severity.Warning);
        }

        /// <summary>
        /// Static-analysis errors are ranked together with compile errors, below pre-compile
        /// errors.
        /// </summary>
        private bool IsCompileError(IAssociatedMessage message)
        {
            return ((message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY) ||
                (message.CategoryGuid == GUID_STATICANALYSISMESSAGECATEGORY)) &&
                ((message.Message.Severity == Severity.Error) || (message.Message.Severity == Severity.StructureError));
        }

        private bool IsPrecompileError(IAssociatedMessage message)
        {
            return (message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY) &&
                ((message.Message.Severity == Severity.Error) || (message.Message.Severity == Severity.StructureError));
        }

        public event EventHandler<MessageIndicatorServiceObjectChangedEventArgs> ObjectChanged;

        protected virtual void OnObjectChanged(MessageIndicatorServiceObjectChangedEventArgs e)
        {
            if (ObjectChanged != null)
            {
                ObjectChanged(this, e);
            }
        }

        /// <summary>
        /// Lazily yields ancestor guids from the direct parent up to the root. It yields nothing if
        /// the project does not exist or the node is not found. Because it runs lazily, lookup
        /// exceptions appear during enumeration rather than at the call.
        /// </summary>
        private IEnumerable<Guid> GetParentObjectGuids(int projectHandle, Guid objectGuid)
        {
            if (!APEnvironment.ObjectMgr.ExistsProject(projectHandle))
            {
                yield break;
            }

            IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
            IPSNode psNode = ps.FindNode(objectGuid, true);
            while (psNode != null && psNode.ParentNode != null)
            {
                yield return psNode.ParentNode.ObjectGuid;
                psNode = psNode.ParentNode;
            }
        }

        /// <summary>
        /// Raises ObjectChanged for each ancestor. An InvalidObjectGuidException during the walk
        /// ends notification quietly, and ancestors already notified stay notified.
        /// </summary>
        private void InvokeToParents(int projectHandle, Guid objectGuid)
        {
            try
            {
                foreach (Guid parentGuid in GetParentObjectGuids(projectHandle, objectGuid))
                {
                    OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(projectHandle, parentGuid));
                }
            }
            catch (InvalidObjectGuidException)
            {
            }
        }

        private void OnMessageAdded(IMessageCategory category, IMessage message)
        {
            int projectHandle = message.ProjectHandle;
            // A negative handle means the message has no project, so it is mapped to the primary
            // project when one exists. Otherwise it stays negative and is still used as the key.
            if (projectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // The severity filter runs after the handle is resolved, so dropped messages leave no
            // entry behind.
            if (_declineMessagePredicate.Invoke(message))
                return;

            var objectId = new ObjectId(projectHandle, message.ObjectGuid);

            List<IAssociatedMessage> messages;
            _messages.TryGetValue(objectId, out messages);
            // A list is created only when the first accepted message for that object arrives.
            if (messages == null)
            {
                messages = new List<IAssociatedMessage>();
                _messages[objectId] = messages;
            }

            // The stored category is the type guid of the category object, which is what the
            // classification helpers compare against.
            var guid = TypeGuidAttribute.FromObject(category).Guid;
            messages.Add(new AssociatedMessage(guid, message));

            // Ancestors are notified before the object itself here, the reverse of the clear and
            // remove handlers.
            InvokeToParents(projectHandle, message.ObjectGuid);
            OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(projectHandle, message.ObjectGuid));
        }

        /// <summary>
        /// Removes every message of the cleared category from all objects. Only objects that
        /// actually lost a message are notified, the object first and then its ancestors.
        /// </summary>
        private void OnMessagesCleared(IMessageCategory category)
        {
            var guid = TypeGuidAttribute.FromObject(category).Guid;
            foreach (var item in _messages)
            {
                bool hasChanged = false;
                // Iterating backwards keeps RemoveAt from shifting entries that have not been
                // visited yet. Only the lists change, not the dictionary, so the outer enumeration
                // stays valid.
                for (int i = item.Value.Count() - 1; i >= 0; --i)
                {
                    if (item.Value[i].CategoryGuid == guid)
                    {
                        hasChanged = true;
                        item.Value.RemoveAt(i);
                    }
                }
                if (hasChanged)
                {
                    OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(item.Key.ProjectHandle, item.Key.ObjectGuid));
                    InvokeToParents(item.Key.ProjectHandle, item.Key.ObjectGuid);
                }
            }
        }

        void OnMessagesRemoved(object owner, MessagesRemovedEventArgs args)
        {
            // Used as a set, so an object with several removed messages is processed only once.
            var all = new Dictionary<Guid, Guid>();
            foreach (var message in args.Messages)
            {
                all[message.ObjectGuid] = message.ObjectGuid;
            }

            foreach (var objectGuid in all.Keys.ToArray())
            {
                // The messages' own project handles are not used here. Each object is looked up
                // under the primary project's handle, or -1 when there is no primary project.
                int projectHandle = -1;
                if (projectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
                    projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                var objectId = new ObjectId(projectHandle, objectGuid);
                var guid = TypeGuidAttribute.FromObject(args.Category).Guid;
                List<IAssociatedMessage> messages;
                // Every stored message of the removed category is dropped for this object, not
                // only the ones listed in args. An emptied entry is deleted. ObjectChanged is
                // raised whenever an entry existed, even if nothing matched.
                if (_messages.TryGetValue(objectId, out messages))
                {
                    if (messages != null && messages.Any())
                    {
                        messages.RemoveAll(p => p.CategoryGuid == guid);
                    }
                    if (messages != null && !messages.Any())
                    {
                        _messages.Remove(objectId);
                    }

                    OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(projectHandle, objectGuid));
                    InvokeToParents(projectHandle, objectGuid);
                }
            }
        }

        /// <summary>
        /// Detaches all four handlers subscribed in the constructor, so the global storages stop
        /// referencing and calling this instance.
        /// </summary>
        public void Dispose()
        {
            APEnvironment.MessageStorage.MessageAdded -= OnMessageAdded;
            APEnvironment.MessageStorage.MessagesCleared -= OnMessagesCleared;
            APEnvironment.MessageStorage.MessagesRemoved -= OnMessagesRemoved;

            APEnvironment.ObjectMgr.ObjectModified -= OnObjectMgrObjectModified;
        }
    }

    /// <summary>
    /// Identifies the object whose indicator state may have changed, by project handle and guid.
    /// </summary>
    public class MessageIndicatorServiceObjectChangedEventArgs : EventArgs
    {
        public int ProjectHandle { get; private set; }
        public Guid ObjectGuid { get; private set; }

        public MessageIndicatorServiceObjectChangedEventArgs(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }
    }
}
