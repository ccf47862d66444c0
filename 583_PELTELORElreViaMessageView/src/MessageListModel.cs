using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.MessageView
{
	#region Class MessageListModel

	/// <summary>
	/// Implements the model for the message view.
	/// </summary>
	internal class MessageListModel : AbstractTreeTableModel
	{
		#region Constructors

		/// <summary>
		/// Initializes the current instance. Registers for events and creates the columns of the internal view model.
		/// </summary>
		public MessageListModel()
		{
			// Create the model.
			this.UnderlyingModel.AddColumn(ResourceManager.Instance.GetString(typeof (Strings), "Column_Description"), 
				HorizontalAlignment.Left, MessageItemRendererWithIcon.Singleton, IconTextBoxTreeTableViewEditor.TextBox, false);
			// The column order fixes the column indices the renderers are called with; the second
			// column is the details button column.
			this.UnderlyingModel.AddColumn(ResourceManager.Instance.GetString(typeof (Strings), "Column_Action"),
				HorizontalAlignment.Left, MessageItemDetailsRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(ResourceManager.Instance.GetString(typeof(Strings), "Column_Project"),
				HorizontalAlignment.Left, MessageItemRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(ResourceManager.Instance.GetString(typeof(Strings), "Column_Object"),
				HorizontalAlignment.Left, MessageItemRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(ResourceManager.Instance.GetString(typeof(Strings), "Column_Position"),
				HorizontalAlignment.Left, MessageItemRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			
			// Initialize the event handlers.
			ehProjectLoadFinished = new ProjectLoadFinishedEventHandler(MessageListModel_ProjectLoadFinished);
			
			// Register for events.
			APEnvironment.ObjectMgr.ProjectLoadFinished += ehProjectLoadFinished;
		}
		#endregion

		#region Destructors
		/// <summary>
		/// Unregisters from the ProjectLoadFinished event.
		/// </summary>
		~MessageListModel()
		{
			// The finalizer unsubscribes, but as long as the subscription exists the event source
			// holds a reference to this instance.
			APEnvironment.ObjectMgr.ProjectLoadFinished -= ehProjectLoadFinished;
		}
		#endregion
		
		#region Methods
		#region Event handling
		/// <summary>
		/// This method is invoked when a project has been completely loaded. It determines all message items
		/// which are related to the given project and updates their descriptions.
		/// </summary>
		/// <param name="sender">The object who has raised the event.</param>
		/// <param name="e">The event data describing the project which has loaded.</param>
		internal void MessageListModel_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			// Determine all message items with the given project handle.
			if (IncompleteMessageItems.Count > 0)
			{
				// Completed items are collected first and removed afterwards, because removing
				// from IncompleteMessageItems while enumerating it would throw.
				List<MessageItem> lstCompletedMessageItems = new List<MessageItem>();
				foreach (MessageItem mi in IncompleteMessageItems)
				{
					// Only items of the project that just finished loading are refreshed; items of
					// other projects stay incomplete.
					if (e.ProjectHandle == mi.Message.ProjectHandle)
					{
						lstCompletedMessageItems.Add(mi);

						// Notify all clients that the message item has been completed.
						this.RaiseChanged(new TreeTableModelEventArgs(null, this.UnderlyingModel.Sentinel.GetIndex(mi), mi));
					}
				}

				// Remove all completed message items from the list of incomplete message items.
				foreach (MessageItem mi in lstCompletedMessageItems)
					IncompleteMessageItems.Remove(mi);
			}
		}

		/// <summary>
		/// Removals are only queued here; the view changes when ProcessMessageQueue runs.
		/// </summary>
		internal void OnMessagesRemoved(object sender, MessagesRemovedEventArgs args)
		{
			// queue message
			foreach (IMessage message in args.Messages)
			{
				QueuedMessage qm = QueuedMessage.CreateRemove(message);
				_messageQueue.Enqueue(qm);
			}
		}

		/// <summary>
		/// Removes the (first) MessageItem from our model's UnderlyingModel that corresponds to the given message.
		/// </summary>
		/// <param name="queuedMsg">The QueuedMessage to be (iteratively) removed from the underlying model.</param>
		/// <returns><c>true</c> if the message has been removed, <c>false</c> otherwise.</returns>
		private bool RemoveMessageItem(QueuedMessage queuedMsg)
		{
			// We don't know the position (index) of the MessageItem within the underlying model, so
			// linear search the underlying model for every MessageItem.
			if (this.UnderlyingModel.Sentinel.HasChildren)
			{
				// Only root nodes are searched, because AddMessageItem only ever adds root nodes.
				for (int i = 0; i < this.UnderlyingModel.Sentinel.ChildCount; ++i)
				{
					ITreeTableNode child = this.UnderlyingModel.Sentinel.GetChild(i);
					MessageItem mitem = child as MessageItem;
					// Matching is by reference to the message object, so an equal but distinct
					// message is not found.
					if (mitem != null && mitem.Message == queuedMsg.Message)
					{
						// found it!
						this.UnderlyingModel.RemoveRootNode(child);
						// Only the first match is removed, so a message added twice needs two
						// removals.
						return true;
					}
				}
			}

			// A message hidden by a visibility filter was never added, so it is not found here and
			// its counter is left unchanged.
			return false;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the number of error messages in the MessageView.
		/// </summary>
		public int ErrorCount
		{ 
			get
			{
				return _nErrorCount;
			}
		}

		/// <summary>
		/// Gets the number of warning messages in the MessageView.
		/// </summary>
		public int WarningCount
		{ 
			get
			{
				return _nWarningCount;
			}
		}
		
		/// <summary>
		/// Gets the number of information messages in the MessageView.
		/// </summary>
		public int MessageCount
		{ 
			get
			{
				return _nMessageCount;
			}
		}
		
		/// <summary>
		/// Gets or sets the visibility state of error messages.
		/// </summary>
		public bool ErrorsVisible
		{ 
			get
			{
				return _bErrorsVisible;
			}
			set
			{
				_bErrorsVisible = value;
			}
		}

		/// <summary>
		/// Gets or sets the visibility state of warning messages.
		/// </summary>
		public bool WarningsVisible
		{ 
			get
			{
				return _bWarningsVisible;
			}
			set
			{
				_bWarningsVisible = value; 
			}
		}

		/// <summary>
		/// Gets or sets the visibility state of information messsages.
		/// </summary>
		public bool MessagesVisible
		{ 
			get
			{
				return _bMessagesVisible;
			}
			set
			{
				_bMessagesVisible = value;
			}
		}
		#endregion

		#region Miscellaneous
		/// <summary>
		/// Update the model according to WhatsNew in the message queue
		/// </summary>
		public void ProcessMessageQueue(IMessageCategory category)
		{
			if(_messageQueue.Count > 0)
			{
				// Tracks whether any error, warning or information message was added; messages of
				// other severities do not set it.
				bool countableMessageHasBeenAdded = false;;
				bool messageHasBeenRemoved = false;
				
				try
				{
					this.OnBeginLengthyOperation(EventArgs.Empty);

					// The overload does the work so that the finally block can still raise the
					// events and end the lengthy operation if processing throws.
					ProcessMessageQueue(ref countableMessageHasBeenAdded, ref messageHasBeenRemoved);
				}
				finally
				{
					// A removal clears the view's listeners through MessagesCleared before
					// MessagesAdded is raised.
					if(messageHasBeenRemoved)
					{
						RaiseMessagesCleared(EventArgs.Empty);
						RemoveMarks(category);
					}

					Guid categoryGuid = TypeGuidAttribute.FromObject(category).Guid;
					// The second flag is true whenever the processed category is the precompile
					// category, whatever the queued messages were.
					MessagesAddedEventArgs argument = new MessagesAddedEventArgs(countableMessageHasBeenAdded, categoryGuid == Common.GUID_PRECOMPILEMESSAGECATEGORY);
					// MessagesAdded is raised even when nothing was added or an exception is
					// propagating.
					this.RaiseMessagesAdded(argument);

					this.OnEndLengthyOperation(EventArgs.Empty);
				}
			}
		}

		private void ProcessMessageQueue(ref bool countableMessageHasBeenAdded, ref bool messageHasBeenRemoved)
		{
			while(_messageQueue.Count > 0)
			{
				QueuedMessage qm = null;
				try
				{
					// A failed dequeue leaves qm null and the entry is skipped.
					qm = (QueuedMessage)_messageQueue.Dequeue();
				}
				catch {}

				if (qm != null)
				{
					switch (qm.MsgType)
					{
						// message added
						case QueuedMessageTypes.Add:
							AddMessageItem(qm.Message);
							// Counters go up even for messages hidden by the visibility filters,
							// so the counts include hidden messages.
							if (UpdateCounters(qm.Message, qm.MsgType))
								countableMessageHasBeenAdded = true;
							break;
		
						// message removed
						case QueuedMessageTypes.Remove:
							if (RemoveMessageItem(qm))
							{
								// On removal, counters go down only if the item was found in the
								// view, so removing a hidden message leaves its count too high.
								UpdateCounters(qm.Message, qm.MsgType);
								messageHasBeenRemoved = true;
							}
							break;

						default:
							// An unknown type aborts the loop; entries still queued stay for the
							// next call.
							throw new InvalidOperationException("Unknown type of queued message found.");
					} // switch

				} // if (qm != null)

			} // while
		}

		#endregion

		#region Message handling

		/// <summary>
		/// Reload all messages of the given category from the global message store.
		/// </summary>
		/// <param name="category">The category whose messages are loaded.</param>
		internal void ReloadMessages(IMessageCategory category)
		{
			try
			{
				OnBeginLengthyOperation(EventArgs.Empty);

				// Pending queue entries are discarded, because the store is about to be read in
				// full.
				_messageQueue.Clear();
                this.UnderlyingModel.ClearRootNodes();

				// clear counters
				_nErrorCount = 0;
				_nWarningCount = 0;
				_nMessageCount = 0;
	
				// A null category leaves the view empty with all counters at zero.
				if (category != null)
				{
					// reload all messages from the given category
					IMessage[] messages = APEnvironment.MessageStorage.GetMessages(category);
					// A null result from the store is treated as no messages.
					if (messages!= null)
					{
						foreach(IMessage message in messages)
						{
							AddMessageItem(message);

							// update counters
							UpdateCounters(message);
						}
					}
				}
				// remove marks of the selected category
				RemoveMarks(category);
			}
			finally
			{
				this.OnEndLengthyOperation(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Add a message item to the model. The message item contains the underlying message.
		/// </summary>
		/// <param name="message">The message to add.</param>
		private void AddMessageItem(IMessage message)
		{
			Debug.Assert(message != null);

			// Check, whether the message shall be added to the message view.
			bool bVisible;
			// The visibility flags are read when the item is added; changing a flag later does not
			// add or remove existing items.
			switch (message.Severity)
			{
				case Severity.Error:
					bVisible = _bErrorsVisible;
					break;
				case Severity.Warning:
					bVisible = _bWarningsVisible;
					break;
				case Severity.Information:
					bVisible = _bMessagesVisible;
					break;
				// Severities without a flag, FatalError for example, are always shown.
				default:
					bVisible = true;
					break;
			}

			if (bVisible == true)
			{
				// the visibility of the current message restricts its addition
				MessageItem mi = new MessageItem(message);
				this.UnderlyingModel.AddRootNode(mi); 
			}
		}

		/// <summary>
		/// Updates the counter that matches the severity of the message.
		/// </summary>
		/// <param name="message">The message whose severity selects the counter.</param>
		/// <param name="queuedMsgType">chose between increasing (Add) or decreasing (Remove) the counter</param>
		private bool UpdateCounters(IMessage message, QueuedMessageTypes queuedMsgType = QueuedMessageTypes.Add)
		{
			Debug.Assert(message != null);
			// FatalError counts as an error; any other unlisted severity is not counted and
			// returns false.
			switch(message.Severity)
			{
				case Severity.FatalError:
				case Severity.Error:
					UpdateCounter(ref _nErrorCount, queuedMsgType);
					return true;
					
				case Severity.Warning:
					UpdateCounter(ref _nWarningCount, queuedMsgType);
					return true;
					
				case Severity.Information:
					UpdateCounter(ref _nMessageCount, queuedMsgType);
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Update the message counters
		/// </summary>
		/// <param name="counter">a message counter variable</param>
		/// <param name="type">Add = increse counter, Remove = decrease counter</param>
		private void UpdateCounter(ref int counter, QueuedMessageTypes type)
		{
			// Any type other than Add or Remove leaves the counter unchanged.
			switch (type)
			{
				case QueuedMessageTypes.Add:
					// Counters are not checked against zero, so unmatched removals can take them
					// below zero.
					counter++;
					break;
				case QueuedMessageTypes.Remove:
					counter--;
					break;
			}
		}
	
		/// <summary>
		/// These caches are static and shared by every model instance; entries stay until a rename,
		/// path change or primary project switch removes them.
		/// </summary>
		private static readonly Dictionary<int, string> s_projectNames = new Dictionary<int, string>();
		private static readonly Dictionary<Guid, string> s_objectNames = new Dictionary<Guid, string>();

		/// <summary>
		/// Returns the display name of the project with the given handle. Library projects are named by their id.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project.</param>
		internal static string GetProjectName(int nProjectHandle)
		{
			string stName;
			s_projectNames.TryGetValue(nProjectHandle, out stName);
			// A cached empty string is a hit too, so a handle that failed once keeps an empty name
			// until the cache entry is dropped.
			if (stName != null)
				return stName;

			try
			{
				IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
				if (project == null)
					stName = string.Empty;
				else if (project.HasAttribute(ProjectAttributes.Library) && !string.IsNullOrEmpty(project.Id))
					stName = project.Id;
				else
					stName = Path.GetFileNameWithoutExtension(project.Path);
			}
			catch
			{
				stName = string.Empty;
			}

			s_projectNames[nProjectHandle] = stName;
			return stName;
		}

		/// <summary>
		/// Returns the full name of the given object.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project which contains the object.</param>
		/// <param name="objectGuid">The guid of the object.</param>
		internal static string GetObjectName(int nProjectHandle, Guid objectGuid)
		{
			string stName;
			// The cache key is the object guid only, so the project handle of the first lookup
			// decides the cached name.
			s_objectNames.TryGetValue(objectGuid, out stName);
			if (stName != null)
				return stName;

			try
			{
				// A negative project handle is never looked up and gives an empty name.
				if (nProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
					stName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);
				else
					stName = string.Empty;
			}
			catch
			{
				stName = string.Empty;
			}

			s_objectNames[objectGuid] = stName;
			return stName;
		}

		/// <summary>
		/// Returns the readable text of this model in a verbose way.
		/// </summary>
		public override string ToString()
		{
			StringBuilder stb = new StringBuilder();
			for (int i = 0; i < this.Sentinel.ChildCount; ++i)
			{
				// The cast throws if a root node is not a MessageItem.
				MessageItem child = (MessageItem)this.Sentinel.GetChild(i);
				stb.Append(child.ToString());
			}
			
			return stb.ToString();
		}

		/// <summary>
		/// Response to the 'MessageAdded' event. Queues the given message for addition to the model.
		/// </summary>
		/// <param name="message">The newly added message.</param>
		internal void OnMessageAdded(IMessage message)
		{
			// The message is only queued; ProcessMessageQueue adds it to the view.
			_messageQueue.Enqueue(QueuedMessage.CreateAdd(message));
		}

		internal void OnMessagesCleared(IMessageCategory category)
		{
			try
			{
				OnBeginLengthyOperation(EventArgs.Empty);

				// Clearing the queue first stops pending additions from re-adding items after the
				// view is emptied.
				_messageQueue.Clear();
                this.UnderlyingModel.ClearRootNodes();

				RaiseMessagesCleared(EventArgs.Empty);
		
				RemoveMarks(category);

				// clear counters
				_nErrorCount = 0;
				_nWarningCount = 0;
				_nMessageCount = 0;
			}
			finally
			{
				this.OnEndLengthyOperation(EventArgs.Empty);
			}
		}

		internal static void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			s_objectNames.Remove(e.ObjectGuid);
		}

		/// <summary>
		/// Shared by all instances; items are only removed from it when their project finishes
		/// loading.
		/// </summary>
		internal static readonly List<MessageItem> IncompleteMessageItems = new List<MessageItem>();

		internal static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Both caches are dropped, since project handles and object names may refer to the
			// previous project.
			s_projectNames.Clear();
			s_objectNames.Clear();
		}

		internal static void OnPathChanged(IProject project)
		{
			// Only the project name is dropped; cached object names keep their text.
			s_projectNames.Remove(project.Handle);
		}

		/// <summary>
		/// Raises the MessagesAdded event
		/// </summary>
		protected virtual void RaiseMessagesAdded(MessagesAddedEventArgs e)
		{
			MessagesAdded?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the MessagesCleared event
		/// </summary>
		protected virtual void RaiseMessagesCleared(EventArgs e)
		{
			MessagesCleared?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the BeginLengthyOperation event
		/// </summary>
		protected virtual void OnBeginLengthyOperation(EventArgs e)
		{
			BeginLengthyOperation?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the EndLengthyOperation event
		/// </summary>
		protected virtual void OnEndLengthyOperation(EventArgs e)
		{
			EndLengthyOperation?.Invoke(this, e);
		}

		protected virtual void OnCategoryChanged(EventArgs e)
		{
			CategoryChanged?.Invoke(this, e);
		}

		#endregion
		
		#endregion

		#region Events
		public event EventHandler<MessagesAddedEventArgs> MessagesAdded;
		public event EventHandler MessagesCleared;
		public event EventHandler BeginLengthyOperation;
		public event EventHandler EndLengthyOperation;
		public event EventHandler CategoryChanged;
		#endregion

		#region Svn integration
		
		private static void RemoveMarks(IMessageCategory category)
		{

		}
			
		#endregion

		#region Resource manager
		private class ResourceManager : IResourceManager
		{
			#region Methods
			#region Interface IResourceManager

			Bitmap IResourceManager.GetBitmap(Type caller, string stManifestResourceName)
			{
				return null;
			}

			Cursor IResourceManager.GetCursor(Type caller, string stManifestResourceName)
			{
				return null;
			}

			Icon IResourceManager.GetIcon(Type caller, string stManifestResourceName)
			{
				return null;
			}

			object IResourceManager.GetObject(Type caller, string stName)
			{
				return null;
			}

			object IResourceManager.GetObject(Type caller, string stName, System.Globalization.CultureInfo culture)
			{
				return null;
			}

			string IResourceManager.GetString(Type caller, string stName)
			{
				return stName;
			}

			string IResourceManager.GetString(Type caller, string stName, System.Globalization.CultureInfo culture)
			{
				return stName;
			}

			#endregion
			#endregion

			#region Properties
			/// <summary>
			/// Created on first access: the engine's resource manager if it can be reached,
			/// otherwise this fallback, which returns keys as strings and null for all other
			/// resources.
			/// </summary>
			internal static IResourceManager Instance
			{
				get
				{
					if (s_resourceManager == null)
					{
						try
						{
							s_resourceManager = APEnvironment.Engine.ResourceManager;
						}
						catch
						{
							s_resourceManager = new ResourceManager();
						}
					}
					return s_resourceManager;
				}
			}
			#endregion

			#region Fields
			private static IResourceManager s_resourceManager = null;
			#endregion
		}
		/// <summary>
		/// Non-generic queue; ProcessMessageQueue casts each entry to QueuedMessage.
		/// </summary>
		private readonly Queue _messageQueue = new Queue();

		private bool _bErrorsVisible = true;
		private bool _bWarningsVisible = true;
		private bool _bMessagesVisible = true;

		// numbers of different kind of messages
		private int _nErrorCount;
		private int _nWarningCount;
		private int _nMessageCount;

		private readonly ProjectLoadFinishedEventHandler ehProjectLoadFinished;
		#endregion
	}
	#endregion
}
