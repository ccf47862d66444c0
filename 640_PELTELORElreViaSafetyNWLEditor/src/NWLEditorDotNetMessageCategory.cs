/*
 * Keeps a per-editor list of error and warning indications taken from the compile and precompile
 * categories of the environment's message storage, so the graphical network editor can draw them.
 * Initialize first replays the messages already stored, then subscribes to storage,
 * object-modified, editor-cell and timer events. Each added message passes through
 * MessageIndication.Create, which filters it and finds its network. Removals and clears drop the
 * matching compile or precompile entries and redraw the control. Cell edits only raise a flag, and
 * a shared one-second timer later saves the editors open on this object. Uninitialize detaches the
 * storage, editor-control, timer and object handlers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;
using System.Text.RegularExpressions;
 

namespace PELTELOR.ElreVia.SafetyNWLEditor
{																																
	public class MessageIndicationController
	{
		/// <summary>
		/// Type GUIDs compared with a category's TypeGuidAttribute to tell compile messages from
		/// precompile messages; indications are only created for, and only removed or cleared by,
		/// these two categories.
		/// </summary>
		public static readonly Guid GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
		public static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
		public MessageIndicationController(NWLEditor nwleditor)
		{
			if (nwleditor == null)
			{
				throw new ArgumentNullException("implementationObject");
			}
			NWLEditor = nwleditor;

			MessageIndications = new System.Collections.Generic.List<MessageIndication>();
		}

		public NWLEditor NWLEditor { get; private set; }

		/// <summary>
		/// Set by cell add, change and remove and by SetUpdateLanguageModelRequired, and consumed
		/// by OnTimerTick, so any number of edits between two ticks lead to a single save pass.
		/// </summary>
		bool _requiresUpdateLanguageModel;
		/// <summary>
		/// Only OnTimerTick sets this, and nothing in the class clears it, so once a pass runs over
		/// budget every later tick skips the save pass for the controller's lifetime.
		/// </summary>
		bool _updateLanguageModelTakesTooLong = false;

		public System.Collections.Generic.List<MessageIndication> MessageIndications { get; private set; }

		/// <summary>
		/// Static, so all controllers share one timer started by the static constructor, and each
		/// Initialize adds its own Tick handler. A Windows Forms timer raises Tick on the UI
		/// thread.
		/// </summary>
		static System.Windows.Forms.Timer s_timer;
		/// <summary>
		/// Time budget in DateTime ticks of 100 ns each: 1,000,000 ticks is 100 ms, granted once
		/// plus once per saved editor.
		/// </summary>
		const long EDITOR_TIMESPAN = 1000 * 1000L;
		static MessageIndicationController()
		{
			s_timer = new System.Windows.Forms.Timer();
			s_timer.Interval = 1000;
			s_timer.Start();
		}

		public void Initialize()
		{
			// Messages already in storage are replayed before the handlers are attached, so the
			// list starts out matching the storage.
			foreach (IMessageCategory category in APEnvironment.MessageStorage.Categories)
			{
				foreach (IMessage message in APEnvironment.MessageStorage.GetMessages(category))
				{
					OnMessageAdded(category, message);
				}
			}
			APEnvironment.MessageStorage.MessageAdded += new MessageEventHandler(OnMessageAdded);
			APEnvironment.MessageStorage.MessagesCleared += new MessageCategoryEventHandler(OnMessagesCleared);
			APEnvironment.MessageStorage.MessagesRemoved += new EventHandler<MessagesRemovedEventArgs>(OnMessagesRemoved);

			NWLEditor.GfxEdControl.CellAdded += new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellAdded);
			NWLEditor.GfxEdControl.CellRemoved += new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellRemoved);
			// CellChanged reuses the add handler, so any change also marks the language model for
			// update.
			NWLEditor.GfxEdControl.CellChanged += new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellAdded);
			s_timer.Tick += new EventHandler(OnTimerTick);

			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectMgrObjectModified);
		}

		void OnObjectMgrObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (e.ProjectHandle == NWLEditor.ProjectHandle && e.ObjectGuid == NWLEditor.ObjectGuid)
			{
				// #102208: Clear 'OnlineChange required' messages when implementation object has changed
				MessageIndications.RemoveAll(p => (!p.Precompile));
			}
		}

		/// <summary>
		/// Marks the model for update and detaches the child-cell handlers that
		/// OnGfxEdControlCellAdded attached to a network cell.
		/// </summary>
		void OnGfxEdControlCellRemoved(object sender, GfxCellEventArgs e)
		{
			_requiresUpdateLanguageModel = true;
			if (e.Cell is NWLNetworkCell)
			{
				((NWLNetworkCell)e.Cell).CellAdded -= new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellAdded);
				((NWLNetworkCell)e.Cell).CellRemoved  -= new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellRemoved);
			}
		}

		/// <summary>
		/// Marks the model for update, and for a network cell also subscribes to that cell's own
		/// add and remove events, so edits to its children are tracked too.
		/// </summary>
		void OnGfxEdControlCellAdded(object sender, GfxCellEventArgs e)
		{
			_requiresUpdateLanguageModel = true;
			if (e.Cell is NWLNetworkCell)
			{
				((NWLNetworkCell)e.Cell).CellAdded += new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellAdded);
				((NWLNetworkCell)e.Cell).CellRemoved += new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellRemoved);
			}
		}

		public void Uninitialize()
		{
			APEnvironment.MessageStorage.MessageAdded -= new MessageEventHandler(OnMessageAdded);
			APEnvironment.MessageStorage.MessagesCleared -= new MessageCategoryEventHandler(OnMessagesCleared);
			NWLEditor.GfxEdControl.CellAdded -= new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellAdded);
			NWLEditor.GfxEdControl.CellRemoved -= new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellRemoved);
			NWLEditor.GfxEdControl.CellChanged -= new PELTELOR.ElreVia.Controls.Controls.GfxCellEventHandler(OnGfxEdControlCellAdded);
			if (null != s_timer)
			{
				s_timer.Tick -= new EventHandler(OnTimerTick);
			}
			APEnvironment.MessageStorage.MessagesRemoved -= new EventHandler<MessagesRemovedEventArgs>(OnMessagesRemoved);
			APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectMgrObjectModified);
		}

		void InvalidateEditorControl()
		{
			NWLEditor.GfxEdControl.Invalidate();
		}

		bool Enabled
		{
			get
			{
				return SmartCodingOptionsHelper.EnablePreCompileCheck;
			}
		}

		/// <summary>
		/// Being an iterator, the checks run when enumeration starts, not at the call. It yields
		/// nothing while an application is online, while the precompile check is off, or without an
		/// implementation object. Adding or removing messages during enumeration makes
		/// List&lt;T&gt; throw InvalidOperationException.
		/// </summary>
		public IEnumerable<MessageIndication> GetMessageIndications(Predicate<MessageIndication> predicate)
		{
			if (NWLEditor.OnlineState.OnlineApplication != Guid.Empty || !this.Enabled)
			{
				yield break;
			}
			INWLImplementationObject implObject = NWLEditor.GetImplementationObject(false);
			if (implObject == null)
			{
				yield break;
			}

			foreach (MessageIndication mi in MessageIndications)
			{
				if (mi.ItemId < 0)
				{
					// standard project messages
					continue;
				}
				if (!predicate(mi))
				{
					continue;
				}
				yield return mi;
			}
		}

		/// <summary>
		/// Returns the first indication with that item id, or null when online, disabled or nothing
		/// matches. Unlike GetMessageIndications, it does not skip negative ids.
		/// </summary>
		public MessageIndication GetMessageIndication(long nItemId)
		{
			if (NWLEditor.OnlineState.OnlineApplication != Guid.Empty || !Enabled)
			{
				return null;
			}

			foreach (MessageIndication mi in this.MessageIndications)
			{
				if (mi.ItemId == nItemId)
				{
					return mi;
				}
			}
			return null;
		}

		/// <summary>
		/// Create returns null for other projects, objects, categories or severities, and only
		/// accepted messages are stored and trigger a redraw. Duplicates are not checked.
		/// </summary>
		private void OnMessageAdded(IMessageCategory category, IMessage message)
		{
			MessageIndication mi = MessageIndication.Create(message, category, NWLEditor);
			if (null != mi)
			{
				MessageIndications.Add(mi);
				InvalidateEditorControl();
			}
		}

		private void OnMessagesRemoved(object sender, MessagesRemovedEventArgs args)
		{
			// The category's type GUID decides which part of the list args.Match filters:
			// Precompile entries for the precompile category, the others for the compile category.
			Guid guidCategory = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(args.Category).Guid;
			if (guidCategory == GUID_PRECOMPILEMESSAGECATEGORY)
			{
				MessageIndications.RemoveAll(p => (p.Precompile && args.Match(p.Message)));
				InvalidateEditorControl();
			}
			else if (guidCategory == GUID_COMPILEMESSAGECATEGORY)
			{
				MessageIndications.RemoveAll(p => (!p.Precompile && args.Match(p.Message)));
				InvalidateEditorControl();
			}
		}

		/// <summary>
		/// A clear drops every entry of the cleared kind, whatever its message.
		/// </summary>
		private void OnMessagesCleared(IMessageCategory category)
		{
			Guid guidCategory = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(category).Guid;

			if (guidCategory == GUID_PRECOMPILEMESSAGECATEGORY)
			{
				MessageIndications.RemoveAll(p => (p.Precompile));
				InvalidateEditorControl();
			}
			else if (guidCategory == GUID_COMPILEMESSAGECATEGORY)
			{
				MessageIndications.RemoveAll(p => (!p.Precompile));
				InvalidateEditorControl();
			}
		}

		public void SetUpdateLanguageModelRequired()
		{
			_requiresUpdateLanguageModel = true;
		}

		/// <summary>
		/// Runs at most one save pass per timer tick. It saves every editor open on this object and
		/// times the pass. Example: with two editors the budget is 3,000,000 ticks (300 ms), and a
		/// slower pass sets _updateLanguageModelTakesTooLong.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			if (_requiresUpdateLanguageModel)
			{
				_requiresUpdateLanguageModel = false;

				if (!_updateLanguageModelTakesTooLong)
				{
					long lEditorTimeSpan = EDITOR_TIMESPAN;

					// DuringUpdateLanguageModel reads true only while the save loop runs.
					DuringUpdateLanguageModel = true;
					long lNow = DateTime.Now.Ticks;
					foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors(NWLEditor.ProjectHandle, NWLEditor.ObjectGuid))
					{
						APEnvironment.Engine.EditorManager.SaveEditor(editor, true);
						lEditorTimeSpan += EDITOR_TIMESPAN;
					}

					long lLater = DateTime.Now.Ticks;
					DuringUpdateLanguageModel = false;

					if (lLater - lNow > lEditorTimeSpan)
					{
						_updateLanguageModelTakesTooLong = true;
					}
				}
			}
		}

		public bool DuringUpdateLanguageModel { get; private set; }
	}

	/// <summary>
	/// Built only through Create, because the constructor is private; every property is set there
	/// and is read-only afterwards.
	/// </summary>
	public class MessageIndication
	{
		public long ItemId { get; private set; }
		public string Text { get; private set; }
		public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }
		public bool Precompile { get; private set; }
		public Guid ObjectGuid { get; private set; }
		public IMessage Message { get; private set; }

		/// <summary>How a message names its place: by an item of a network (code), or by a source position.</summary>
		public const int ViaCode = 0;
		public const int ViaPosition = 1;

		/// <summary>ViaCode where the message's item is an item of a network, else ViaPosition.</summary>
		public int Via { get; private set; }

		/// <summary>The number (from 1) of the network that holds the message's item; 0 where no network does.</summary>
		public int NetworkNumber { get; private set; }

		/// <summary>The message's position as it came.</summary>
		public long Position { get; private set; }

		private MessageIndication() { }

		/// <summary>
		/// Returns true, meaning decline, for every severity except FatalError, Error and Warning.
		/// </summary>
		static readonly Predicate<IMessage> s_declineMessagePredicate = (IMessage p) => p.Severity != Severity.FatalError && p.Severity != Severity.Error && p.Severity != Severity.Warning;
		public static MessageIndication Create(IMessage message, IMessageCategory category, NWLEditor editor)
		{
			bool bPrePopulated;

			// A project handle of -1 matches any editor project.
			if (message.ProjectHandle != editor.ProjectHandle && !(message.ProjectHandle == -1))
			{
				return null;
			}
			if (message.ObjectGuid != editor.ObjectGuid)
			{
				return null;
			}

			Guid guidCategory = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(category).Guid;
			if (guidCategory == MessageIndicationController.GUID_COMPILEMESSAGECATEGORY)
			{
				bPrePopulated = false;
				if (s_declineMessagePredicate(message))
				{
					return null;
				}
			}
			else if (guidCategory == MessageIndicationController.GUID_PRECOMPILEMESSAGECATEGORY)
			{
				bPrePopulated = true;
				if (s_declineMessagePredicate(message))
				{
					return null;
				}
			}
			else
			{
				return null;
			}

			INWLImplementationObject implObject = editor.GetImplementationObject(false);
			if (implObject == null)
			{
				return null;
			}

			Int64 itemId;
			Int16 sLine;
			// ItemId takes the item part of the packed position, while Position keeps the raw
			// value.
			PositionHelper.SplitPosition(message.Position, out itemId, out sLine);

			MessageIndication mi = new MessageIndication();
			mi.ItemId = itemId;
			// Turns line breaks and tabs into spaces, then halves runs of spaces in a single pass:
			// four spaces become two, not one.
			mi.Text = message.Text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Replace("  ", " ");
			// Longer texts are cut to 80 characters plus " [...]", so a 120-character text becomes
			// 86 characters.
			if (mi.Text.Length > 80)
			{
				mi.Text = mi.Text.Substring(0, 80) + " [...]";
			}
			mi.Severity = message.Severity;
			mi.Precompile = bPrePopulated;
			mi.ObjectGuid = message.ObjectGuid;
			mi.Message = message;
			mi.Position = message.Position;
			mi.Via = ViaPosition;
			// The first network that holds the item wins. A null NetworkList or no match leaves
			// Via at ViaPosition and NetworkNumber at 0.
			INetwork[] networks = implObject.NetworkList;
			for (int i = 0; networks != null && i < networks.Length; i++)
			{
				if (networks[i].GetItemById(itemId) != null)
				{
					mi.Via = ViaCode;
					mi.NetworkNumber = i + 1;
					break;
				}
			}

			return mi;
		}
	}
}
