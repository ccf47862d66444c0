/*
 * Tracks compiler, precompile and static-analysis messages as indications in an IEC text editor,
 * and qualifies auto-declared identifiers that belong to qualified_only global variable lists.
 * MessageIndicationController replays the existing messages, then follows message-storage and
 * text-change events. The events only set flags, and a shared one-second timer acts on them by
 * repainting the text area or saving the object's editors. AutoDeclareGvlQualifierHelper scans the
 * tokens of one editor line in several passes and inserts the list name plus a dot in front of
 * matching identifiers. The small types below carry token, source-position, search and
 * IntelliSense data between these parts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
#pragma warning disable 0169
	/// <summary>
	/// Read-only snapshot of an IntelliSenseItem for the input assistant; the private constructor
	/// leaves Create as the only way to build one.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{MainText}")]
	internal class IntellisenseItem : InputAssistant.IIntellisenseItem
	{
		private IntellisenseItem()
		{
		}

		/// <summary>
		/// Takes over the six property values of the source by assignment, so a later change to the
		/// source's properties does not reach this item.
		/// </summary>
		internal static IntellisenseItem Create(IntelliSenseItem source)
		{
			return new IntellisenseItem() { Icon = source.Icon, MainText = source.MainText,
				DecorationText = source.DecorationText, InsertionText = source.InsertionText,
				Description = source.Description, FilterScopes = source.FilterScopes };
		}

		public System.Drawing.Icon Icon { get; private set; }
		public string MainText { get; private set; }
		public string DecorationText { get; private set; }
		public string InsertionText { get; private set; }
		public string Description { get; private set; }
		public string[] FilterScopes { get; private set; }
	}
#pragma warning restore 0169

	/// <summary>
	/// Keeps the list of message indications for one editor in step with message storage and with
	/// edits, and batches repaints and language-model updates onto timer ticks.
	/// </summary>
	public class MessageIndicationController
	{
		/// <summary>
		/// Set when the indication list changes, so the next tick repaints the text area.
		/// </summary>
		private bool _requiresInvalidation;
		/// <summary>
		/// Set by text edits, so the next tick saves the editors and the language model is updated.
		/// </summary>
		private bool _requiresUpdateLanguageModel;
		/// <summary>
		/// Set once a save-on-tick ran longer than _timeOut; while it is true, edits no longer
		/// trigger saves until ResetTimeout or ForceUpdate clears it.
		/// </summary>
		private bool _updateLanguageModelTakesTooLong;
		/// <summary>
		/// While true, OnTimerTick returns at once and keeps its pending flags for a later tick.
		/// </summary>
		private bool _skipTimer;
		/// <summary>
		/// One timer shared by every controller instance; each initialized controller adds its own
		/// Tick handler to it.
		/// </summary>
		private static readonly System.Windows.Forms.Timer s_timer;
		/// <summary>
		/// Limit in DateTime ticks (100 ns each) that one save pass may take before automatic saves
		/// stop.
		/// </summary>
		private long _timeOut;

		public static readonly Guid GUID_COMPILEMESSAGECATEGORY;
		public static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY;
		public static readonly Guid GUID_STATICANALYSISMESSAGECATEGORY;

		public IECTextEditor TextEditor { get; private set; }

		public List<MessageIndication> MessageIndications { get; private set; }
		
		static MessageIndicationController()
		{
			s_timer = new System.Windows.Forms.Timer();
			GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
			GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
			GUID_STATICANALYSISMESSAGECATEGORY = new Guid("{220493A1-F49B-4416-9A3F-A545DB707CBE}");
			// Ticks once per second (1000 ms), so repaints and saves happen at most once a second
			// per controller.
			s_timer.Interval = 1000;
		}

		/// <summary>
		/// Starts the shared timer when precompile errors are shown, but Tick handlers are only
		/// added by Initialize.
		/// </summary>
		public MessageIndicationController(IECTextEditor textEditor)
		{
			if (textEditor == null)
			{
				throw new ArgumentNullException("textEditor");
			}
            TextEditor = textEditor;
            MessageIndications = new List<MessageIndication>();
			if (TextEditor.ShowPrecompileErrors)
			{
				s_timer.Start();
			}
        }

		/// <summary>
		/// Must be called before the controller reacts to anything; it only works when
		/// ShowPrecompileErrors is true, and Uninitialize undoes it under the same condition.
		/// </summary>
		public void Initialize()
		{
			if (TextEditor.ShowPrecompileErrors)
			{
				if (TextEditor.ObjectGuid == Guid.Empty)
				{
					// 500000 ticks is 50 ms; the longer 2000000 below is 200 ms.
					_timeOut = 500000;
				}
				else
				{
					try
					{
						var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(TextEditor.ProjectHandle, TextEditor.ObjectGuid);
						if (typeof(ILanguageModelProviderWithDependencies).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							// Time to wait for language model update will be much longer in this case
							_timeOut = 2000000;
						}
						else
						{
							_timeOut = 500000;
						}
					}
					catch (Exception)
					{
						// Let's not crash in this case, but simply continue with default timeout.
						_timeOut = 500000;
					}
				}

				// Replays the messages already in storage through OnMessageAdded before
				// subscribing, so messages that existed before this editor opened are shown too.
				foreach (var category in APEnvironment.MessageStorage.Categories)
				{
					foreach (var message in APEnvironment.MessageStorage.GetMessages(category))
					{
						OnMessageAdded(category, message);
					}
				}
				APEnvironment.MessageStorage.MessageAdded += OnMessageAdded;
				APEnvironment.MessageStorage.MessagesCleared += OnMessagesCleared;
				APEnvironment.MessageStorage.MessagesRemoved += OnMessagesRemoved;
				TextEditor.SynEdControl.ContentInserted += OnSynEdControlContentInserted;
				TextEditor.SynEdControl.ContentRemoved += OnSynEdControlContentRemoved;
				s_timer.Tick += OnTimerTick;
			}
		}
		/// <summary>
		/// Removes the same handlers Initialize added; the timer is left running because other
		/// controllers may share it.
		/// </summary>
		public void Uninitialize()
		{
			if (TextEditor.ShowPrecompileErrors)
			{
				APEnvironment.MessageStorage.MessageAdded -= OnMessageAdded;
				APEnvironment.MessageStorage.MessagesCleared -= OnMessagesCleared;
				APEnvironment.MessageStorage.MessagesRemoved -= OnMessagesRemoved;
				TextEditor.SynEdControl.ContentInserted -= OnSynEdControlContentInserted;
				TextEditor.SynEdControl.ContentRemoved -= OnSynEdControlContentRemoved;
				if (s_timer != null)
				{
					s_timer.Tick -= OnTimerTick;
				}
			}
		}

		/// <summary>
		/// Lazy iterator: the checks run when the result is enumerated, not at the call. It yields
		/// nothing while inline monitoring is active, pre-compile checking is off, or no text
		/// document is available.
		/// </summary>
		public IEnumerable<MessageIndication> GetMessageIndications(int physicalLine, Predicate<MessageIndication> predicate)
		{
			if (TextEditor.InlineMonitoring == null)
			{
				if (!Enabled)
				{
					yield break;
				}
				ITextDocument textDocument = null;
				try
				{
					textDocument = TextEditor.GetTextDocument(false);
				}
				catch
				{
				}
				if (textDocument == null)
				{
					yield break;
				}
				foreach (MessageIndication indication in MessageIndications)
			{
				// Skips indications with negative length or offset and those starting at or past
				// the end of the document before any line lookup.
				if (indication.Length >= 0
					&& predicate(indication)
						&& indication.Offset >= 0
					&& indication.Offset < textDocument.Length)
				{
					int startLine;
					int endLine;
					try
					{
						startLine = textDocument.FindLineByOffset(indication.Offset);
						endLine = textDocument.FindLineByOffset(indication.Offset + indication.Length);
					}
					catch
					{
						continue;
					}
					// The range is inclusive, so an indication is reported on every line it
					// touches.
					if (startLine <= physicalLine && physicalLine <= endLine)
						{
							yield return indication;
						}
					}
				}
			}
		}
		/// <summary>
		/// Reads the global smart-coding option on each call, so toggling it takes effect without
		/// reinitializing.
		/// </summary>
		private bool Enabled
		{
			get
			{
				return SmartCodingOptionsHelper.EnablePreCompileCheck;
			}
		}
		/// <summary>
		/// Returns null under the same conditions that make GetMessageIndications yield nothing.
		/// </summary>
		public MessageIndication GetMessageIndication(int offset)
		{
			if (TextEditor.InlineMonitoring != null || !Enabled)
			{
				return null;
			}
			// Ordering by Severity ascending makes the lowest Severity value win when spans
			// overlap; both ends are inclusive, so offset 10 and length 5 match offsets 10 through
			// 15.
			foreach (MessageIndication indication in MessageIndications.OrderBy(p => p.Severity))
			{
				if (indication.Offset <= offset && offset <= indication.Offset + indication.Length)
				{
					return indication;
				}
			}
			return null;
		}

		#region Event handlers

		/// <summary>
		/// MessageIndication.Create returns null for messages that cannot be placed in this editor;
		/// those are ignored and cause no repaint.
		/// </summary>
		private void OnMessageAdded(IMessageCategory category, IMessage message)
		{
			MessageIndication messageIndication = MessageIndication.Create(message, category, TextEditor);
			if (messageIndication != null)
			{
				MessageIndications.Add(messageIndication);
				_requiresInvalidation = true;
				EnableDisableTimer(false);
			}
		}

		/// <summary>
		/// Only the precompile, compile and static-analysis categories are handled; removals in any
		/// other category leave the list unchanged.
		/// </summary>
		private void OnMessagesRemoved(object sender, MessagesRemovedEventArgs args)
		{
			Guid categoryGuid = TypeGuidAttribute.FromObject(args.Category).Guid;
			if (categoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)
			{
				// Precompile removals only touch precompile indications, so compile results of the
				// same text survive.
				MessageIndications.RemoveAll(mi => { return mi.Precompile && args.Match(mi.Message); });
				_requiresInvalidation = true;
				EnableDisableTimer(false);
			}
			else if (categoryGuid == GUID_COMPILEMESSAGECATEGORY || categoryGuid == GUID_STATICANALYSISMESSAGECATEGORY)
			{
				// Compile and static-analysis indications are matched by their category GUID as
				// well, so clearing one of the two categories keeps the other.
				MessageIndications.RemoveAll(mi => { return !mi.Precompile && args.Match(mi.Message) && mi.CategoryGuid == categoryGuid; });
				_requiresInvalidation = true;
				EnableDisableTimer(false);
			}
		}

		/// <summary>
		/// Same category split as OnMessagesRemoved, but without matching individual messages:
		/// every indication of the category goes.
		/// </summary>
		private void OnMessagesCleared(IMessageCategory category)
		{
			Guid categoryGuid = TypeGuidAttribute.FromObject(category).Guid;
			if (categoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)
			{
				MessageIndications.RemoveAll(mi => { return mi.Precompile; });
				_requiresInvalidation = true;
				EnableDisableTimer(false);
			}
			else if (categoryGuid == GUID_COMPILEMESSAGECATEGORY || categoryGuid == GUID_STATICANALYSISMESSAGECATEGORY)
			{
				MessageIndications.RemoveAll(mi => { return !mi.Precompile && mi.CategoryGuid == categoryGuid; });
				_requiresInvalidation = true;
				EnableDisableTimer(false);
			}
		}

		/// <summary>
		/// Compile and static-analysis indications are dropped on any edit because their offsets
		/// refer to the text as it was compiled; precompile ones are shifted instead.
		/// </summary>
		private void OnSynEdControlContentInserted(object sender, ContentChangedEventArgs e)
		{
			// remove compile errors
			MessageIndications.RemoveAll(p => { return !p.Precompile; });
			// Each remaining indication adjusts its own offset and length to the insertion.
			foreach (MessageIndication indication in MessageIndications)
			{
				indication.HandleTextInserted(e.Offset, e.Length, TextEditor);
			}
			// Sets the language-model flag rather than saving here, so a burst of keystrokes leads
			// to one save on the next tick.
			_requiresUpdateLanguageModel = true;
			EnableDisableTimer(false);
		}
		private void OnSynEdControlContentRemoved(object sender, ContentChangedEventArgs e)
		{
			// remove compile errors
			MessageIndications.RemoveAll(p => { return !p.Precompile; });
			foreach (MessageIndication indication in MessageIndications)
			{
				// Only indications that start before the removed range or end after it are passed
				// to HandleTextRemoved; those lying wholly inside it are left as they are.
				if (indication.Offset < e.Offset || indication.Offset + indication.Length > e.Offset + e.Length)
				{
					indication.HandleTextRemoved(e.Offset, e.Length, TextEditor);
				}
			}
			_requiresUpdateLanguageModel = true;
			EnableDisableTimer(false);
		}

		/// <summary>
		/// Runs a save pass at once, even if a slow earlier pass had stopped the automatic ones. It
		/// passes null sender and args to the tick handler.
		/// </summary>
		internal void ForceUpdate()
		{
			_requiresUpdateLanguageModel = true;
			_updateLanguageModelTakesTooLong = false;
			OnTimerTick(null, null);
		}

		/// <summary>
		/// Allows automatic saves again after a slow pass, without starting one now.
		/// </summary>
		internal void ResetTimeout()
		{
			_updateLanguageModelTakesTooLong = false;
		}

		#endregion
		/// <summary>
		/// Despite the name, this only sets the skip flag, and every handler here passes false to
		/// clear it.
		/// </summary>
		internal void EnableDisableTimer(bool skipTimer)
		{
			_skipTimer = skipTimer;
		}
		/// <summary>
		/// Handles a tick; repainting and saving are independent, and each flag is cleared before
		/// its work runs.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			if (_skipTimer)
			{
				return;
			}
			if (_requiresInvalidation)
			{
				_requiresInvalidation = false;
				if (TextEditor.SynEdControl != null && TextEditor.SynEdControl.TextArea != null)
				{
					TextEditor.SynEdControl.TextArea.Invalidate();
				}
			}
			if (_requiresUpdateLanguageModel)
			{
				_requiresUpdateLanguageModel = false;
				if (!_updateLanguageModelTakesTooLong)
				{
					// Saving each editor of this object is how the language model gets refreshed;
					// the wall-clock time of the whole loop is compared with _timeOut.
					long startTime = DateTime.Now.Ticks;
					foreach (Core.Objects.IEditor editor in APEnvironment.Engine.EditorManager.GetEditors(TextEditor.ProjectHandle, TextEditor.ObjectGuid))
					{
						APEnvironment.Engine.EditorManager.SaveEditor(editor, true);
					}
					// Example: with the 50 ms limit, a pass taking 80 ms (800000 ticks) sets the
					// flag, and later edits no longer save until a reset.
					if (DateTime.Now.Ticks - startTime > _timeOut)
					{
						_updateLanguageModelTakesTooLong = true;
					}
				}
			}
		}
	}

	/// <summary>
	///	Helper class that qualifies identifiers that refer to entities declared as <em>qualified_only</em>
	///	in <em>global variable lists</em>.
	/// </summary>
	internal sealed class AutoDeclareGvlQualifierHelper
	{
		/// <summary>
		/// Line context stored by Qualify for the helper methods below, so Qualify must run first
		/// and one instance serves one call at a time.
		/// </summary>
		private Controls.Controls.SynEdControl _synEdControl;
		private int _iLine;

		/// <summary>
		/// Runs in order: find qualified_only globals, collect identifiers on the line, pick one
		/// offset per identifier, drop already-qualified ones, and insert. It returns early when a
		/// stage finds nothing.
		/// </summary>
		internal void Qualify(AutoDeclare.IAutoDeclare[] adDecls, Controls.Controls.SynEdControl synEdControl, int iLine)
		{
			_synEdControl = synEdControl;
			_iLine = iLine;
            Dictionary<string, string> htIdentifierGvl;
            // Also fills the identifier-to-list-name map used to build the inserted prefix.
            AutoDeclare.IAutoDeclare[] adQualiosDecls = DetermineQualifiedOnlyGvlAutoDeclares(adDecls, out htIdentifierGvl);
			if (adQualiosDecls.Length == 0)
			{
				return;
			}

			Dictionary<string, int> htIdentifierOccurrences = DetermineIdentifierOccurrences();
            Dictionary<string, int> htIdentifierOffsets = DetermineIdentifierOffsets(adQualiosDecls, htIdentifierOccurrences);
			SimpleQualifyingDescription[] regionsToQualify = DetermineQualifyingActions(htIdentifierOffsets, htIdentifierGvl);
			if (regionsToQualify.Length == 0)
			{
				return;
			}

			// All insertions happen inside one compound action, and the finally block ends it even
			// if an insert throws.
			int iLineStartOffset;
			try
			{
				iLineStartOffset = synEdControl.Buffer.GetLineStartOffset(iLine);
				synEdControl.Buffer.BeginCompoundAction();
				foreach (SimpleQualifyingDescription region in regionsToQualify)
				{
					// The regions arrive sorted by descending offset, so each insertion leaves the
					// offsets still to be used unchanged.
					synEdControl.Buffer.Insert(iLineStartOffset + region.Offset, region.GvlName + ".");
				}
			}
			finally
			{
				synEdControl.Buffer.EndCompoundAction();
			}
		}

		/// <summary>
		/// Keeps only global-scope declarations whose list carries the qualified_only attribute.
		/// The foreach casts each element to IAutoDeclare6, so every element must implement it.
		/// </summary>
		private AutoDeclare.IAutoDeclare[] DetermineQualifiedOnlyGvlAutoDeclares(AutoDeclare.IAutoDeclare[] adDecls, out Dictionary<string, string> htIdentifierGvl)
		{
			List<AutoDeclare.IAutoDeclare> adQualiosDecls = new List<AutoDeclare.IAutoDeclare>();
			htIdentifierGvl = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
			// Lists that cannot be read, have no text interface, or have empty declaration text
			// are skipped.
			foreach (AutoDeclare.IAutoDeclare6 adDecl in adDecls)
			{
				if (VarDeclObject.VarDeclarationScope.VAR_GLOBAL == adDecl.Scope)
				{
					Core.Objects.IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(adDecl.InvokedBy.ProjectHandle, adDecl.SelectedObject.ObjectGuid);

					GVLObject.IGVLObject gvlObject = metaObject?.Object as GVLObject.IGVLObject;
					VarDeclObject.ITextVarDeclObject textVarDeclObject = gvlObject?.Interface as VarDeclObject.ITextVarDeclObject;
					string gvlDeclText = textVarDeclObject?.TextDocument?.Text;
					if (string.IsNullOrEmpty(gvlDeclText))
					{
						continue;
					}

					// Parse global variable list declaration and check for 'qualified_only'.
					IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(gvlDeclText, false, false, true, false);
					// The declaration text is parsed into a signature only to read its attributes.
					IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
					ISignature gvlSignature = parser.ParseGlobalVarlist(metaObject.Name);
					if ((gvlSignature != null) && (gvlSignature.HasAttribute("qualified_only")))
					{
						adQualiosDecls.Add(adDecl);
						// Keys compare case-insensitively, and a later declaration with the same
						// name overwrites the list name.
						htIdentifierGvl[adDecl.Name] = metaObject.Name;
					}
				}
			}
			return adQualiosDecls.ToArray();
		}

		/// <summary>
		/// Counts each identifier token on the line, ignoring case; the next stage uses it to skip
		/// declarations whose name is not on the line.
		/// </summary>
		private Dictionary<string, int> DetermineIdentifierOccurrences()
		{
			Dictionary<string, int> htIdentifierOccurrences = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
			int iLineStartOffset = _synEdControl.Buffer.GetLineStartOffset(_iLine);
			for (Controls.Controls.Token token = _synEdControl.GetToken(_iLine, 0); token != null; token = token.Next)
			{
				string stTokenText = _synEdControl.Buffer.GetText(iLineStartOffset + token.Offset, token.Length);
				int iOccurrences;
				if ((int)Scanner.TokenId.Identifier == token.Id)
				{
					if (htIdentifierOccurrences.TryGetValue(stTokenText, out iOccurrences))
					{
						++iOccurrences;
						htIdentifierOccurrences[stTokenText] = iOccurrences;
					}
					else
					{
						htIdentifierOccurrences[stTokenText] = 1;
					}
				}
			}
			return htIdentifierOccurrences;
		}

		/// <summary>
		/// Picks one token offset per declared name. The token text must match the name exactly,
		/// even though the map ignores case.
		/// </summary>
		private Dictionary<string, int> DetermineIdentifierOffsets(AutoDeclare.IAutoDeclare[] adDecls, Dictionary<string, int> htIdentifierOccurrences)
		{
			Dictionary<string, int> htIdentifierOffsets = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
			foreach (AutoDeclare.IAutoDeclare6 adDecl in adDecls)
			{
				int iAutoDeclareOccurrences;
				if ((VarDeclObject.VarDeclarationScope.VAR_GLOBAL == adDecl.Scope)
					&& htIdentifierOccurrences.TryGetValue(adDecl.Name, out iAutoDeclareOccurrences))
				{
					int iLineStartOffset = _synEdControl.Buffer.GetLineStartOffset(_iLine);
					for (Controls.Controls.Token token = _synEdControl.GetToken(_iLine, 0); token != null; token = token.Next)
					{
						string stTokenText = _synEdControl.Buffer.GetText(iLineStartOffset + token.Offset, token.Length);
						if ((int)Scanner.TokenId.Identifier == token.Id && adDecl.Name == stTokenText)
						{
							int iIdentifierOffset;
							if (htIdentifierOffsets.TryGetValue(stTokenText, out iIdentifierOffset))
							{
								// Identifier occurs multiple times within the current line; find the one that is
								// closest to the global variable declaration (sort of heuristic).
								int iSourcePositionOffset = 0;
								if (null != adDecl.Position)
								{
									iSourcePositionOffset = adDecl.Position.PositionOffset;
								}
								// Example: the name at offsets 3 and 20 with PositionOffset 18
								// keeps 20, since 2 is less than 15; on a tie the earlier token
								// stays. With no Position, 0 is used, which favors the leftmost
								// occurrence.
								if (Math.Abs(token.Offset - iSourcePositionOffset) < Math.Abs(iIdentifierOffset - iSourcePositionOffset))
								{
									htIdentifierOffsets[stTokenText] = token.Offset;
								}
							}
							else
							{
								htIdentifierOffsets[stTokenText] = token.Offset;
							}
						}
					}
				}
			}
			return htIdentifierOffsets;
		}

		/// <summary>
		/// One pending insertion: offset relative to the line start and the name of the list to put
		/// in front.
		/// </summary>
		[System.Diagnostics.DebuggerDisplay("SimpleQualifyingDescription: Offset = {Offset}, GvlName = {GvlName}")]
		private sealed class SimpleQualifyingDescription
		{
			private readonly int _iOffset;
			private readonly string _stGvlName;

			internal SimpleQualifyingDescription(int iOffset, string stGvlName)
			{
				_iOffset = iOffset;
				_stGvlName = stGvlName;
			}

			internal int Offset
			{
				get
				{
					return _iOffset;
				}
			}

			internal string GvlName
			{
				get
				{
					return _stGvlName;
				}
			}
		}

		[System.Diagnostics.DebuggerDisplay("SimpleTokenDescription: Id = {Id}, TokenText = {TokenText}")]
		private sealed class SimpleTokenDescription
		{
			private readonly int _iId;
			private readonly string _stTokenText;

			internal SimpleTokenDescription(int iId, string stTokenText)
			{
				_iId = iId;
				_stTokenText = stTokenText;
			}

			internal int Id
			{
				get
				{
					return _iId;
				}
			}

			internal string TokenText
			{
				get
				{
					return _stTokenText;
				}
			}
		}

		/// <summary>
		/// Orders by descending offset; this order is what keeps insertions from shifting each
		/// other.
		/// </summary>
		private sealed class SimpleQualifyingDescriptionComparer : IComparer<SimpleQualifyingDescription>
		{
			public int Compare(SimpleQualifyingDescription x, SimpleQualifyingDescription y)
			{
				if (x.Offset > y.Offset)
				{
					return -1;
				}
				else if (x.Offset < y.Offset)
				{
					return 1;
				}
				return 0;
			}
		}


		/// <summary>
		/// Walks the line's tokens once, recording each one so the two tokens before a candidate
		/// can be inspected.
		/// </summary>
		private SimpleQualifyingDescription[] DetermineQualifyingActions(Dictionary<string, int> htIdentifierOffsets, Dictionary<string, string> htIdentifierGvl)
		{
			List<SimpleQualifyingDescription> lstRegionsToQualify = new List<SimpleQualifyingDescription>();
			int iLineStartOffset = _synEdControl.Buffer.GetLineStartOffset(_iLine);
			Controls.Controls.Token token = _synEdControl.GetToken(_iLine, 0);
			List<SimpleTokenDescription> simpleTokens = new List<SimpleTokenDescription>();
			// The scanner serves only to get the text of the dot operator.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
			for (; token != null; token = token.Next)
			{
				string stTokenText = _synEdControl.Buffer.GetText(iLineStartOffset + token.Offset, token.Length);
				simpleTokens.Add(new SimpleTokenDescription(token.Id, stTokenText));
				int iIdentifierOffset;
				string stGvlName;
				if ((int)Scanner.TokenId.Identifier == token.Id
					&& htIdentifierOffsets.TryGetValue(stTokenText, out iIdentifierOffset)
					&& token.Offset == iIdentifierOffset
					&& htIdentifierGvl.TryGetValue(stTokenText, out stGvlName))
				{
					bool bIsAlreadyQualified = false;
					// A candidate counts as qualified only when the two tokens before it are the
					// dot and an identifier equal to the list name, compared case-sensitively.
					if (2 < simpleTokens.Count)
					{
						SimpleTokenDescription preSimpleToken = simpleTokens[simpleTokens.Count - 2];
						SimpleTokenDescription preSimpleToken2 = simpleTokens[simpleTokens.Count - 3];
						if ((int)Scanner.TokenId.Delimiter == preSimpleToken.Id 
							&& scanner.GetOperatorText(Operator.Dot) == preSimpleToken.TokenText)
						{
							bIsAlreadyQualified = (int)Scanner.TokenId.Identifier == preSimpleToken2.Id 
								&& stGvlName == preSimpleToken2.TokenText;
						}
					}
					if (!bIsAlreadyQualified)
					{
						lstRegionsToQualify.Add(new SimpleQualifyingDescription(iIdentifierOffset, stGvlName));
					}
				}
			}
			// Sorting right to left lets Qualify insert without recomputing offsets.
			lstRegionsToQualify.Sort(new SimpleQualifyingDescriptionComparer());
			return lstRegionsToQualify.ToArray();			
		}

		/// <summary>
		/// Combines the line's id with its leading-whitespace count as the position offset, so the
		/// position points at the first non-blank character.
		/// </summary>
		private long DetermineSourcePositionOfLine(ITextDocument textDocument, int iLine)
		{
			long lngBasePos = textDocument.GetLineId(iLine);
			int iWhitespaceToSkip = Utilities.TextUtilities.GetLeadingWhitespace(textDocument.GetLineText(iLine));
			return Utilities.PositionHelper.CombinePosition(lngBasePos, (short)iWhitespaceToSkip);
		}

		/// <summary>
		/// Widens the edited line to the block of adjacent lines whose source positions resolve to
		/// the same expression. If the edited line has none, both outputs stay on that line.
		/// </summary>
		internal void DetermineAffectedLines(int iProjectHandle, Guid gdObject, ITextDocument textDocument,
		   int iEditedLine, out int iFirstLine, out int iLastLine)
		{
			iFirstLine = iEditedLine;
			iLastLine = iEditedLine;

			// Determine source position of the given line.
			long lSourcePositionEditedLine = DetermineSourcePositionOfLine(textDocument, iEditedLine);
			// Length 0, since only the start position is looked up.
			IExprement expressionAtEditedLine = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(new MySourcePosition(iProjectHandle, gdObject, lSourcePositionEditedLine, 0), WhatToFind.Expression, out IPreCompileContext _);
			if (null == expressionAtEditedLine)
			{
				return;
			}

			// Determine source position of preceding lines and compare them with source position of the given line.
			while (0 < iFirstLine)
			{
				--iFirstLine;
				lSourcePositionEditedLine = DetermineSourcePositionOfLine(textDocument, iFirstLine);
				IExprement expressionAtCandidateLine = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(new MySourcePosition(iProjectHandle, gdObject, lSourcePositionEditedLine, 0), WhatToFind.Expression, out IPreCompileContext _);
				// Stops at the first line above that resolves to a different expression and steps
				// back to the last matching one.
				if (!expressionAtEditedLine.Equals(expressionAtCandidateLine))
				{
					++iFirstLine;
					break;
				}
			}

			// Determine source position of succeeding lines and compare them with source position of the given line.
			IExprement expressionAtSucceedingLine;
			// Moves down until a line resolves to a different expression, then steps back so
			// iLastLine is the last line that matched.
			do
			{
				++iLastLine;
				lSourcePositionEditedLine = DetermineSourcePositionOfLine(textDocument, iLastLine);
				expressionAtSucceedingLine = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(new MySourcePosition(iProjectHandle, gdObject, lSourcePositionEditedLine, 0), WhatToFind.Expression, out IPreCompileContext _);
			}
			while (expressionAtEditedLine.Equals(expressionAtSucceedingLine));
			--iLastLine;
		}
	}

	/// <summary>
	/// Pairs a language-model token with its text, shown in the debugger with an optional
	/// nesting-depth prefix.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{GetDebuggerDisplay()}")]
	internal sealed class HumanReadableToken
	{
		private IToken _token;
		private string _stTokenText;

		internal HumanReadableToken(IToken token, string stTokenText)
		{
			this._token = token;
			this._stTokenText = stTokenText;
			// -1 marks the depth as not yet assigned; the debugger display only shows it from 0
			// upward.
			this.NestingDepth = -1;
		}

		private string GetDebuggerDisplay()
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (0 <= this.NestingDepth)
			{
				stringBuilder.AppendFormat("[{0}]   ", this.NestingDepth);
			}
			stringBuilder.Append(this.TokenText);
			return stringBuilder.ToString();
		}

		internal IToken Token
		{
			get
			{
				return _token;
			}
		}

		internal string TokenText
		{
			get
			{
				return _stTokenText;
			}
		}

		internal int NestingDepth
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Source position built from a combined value; Position and PositionOffset split it on each
	/// access, while PositionCombination returns it unchanged.
	/// </summary>
	internal class MySourcePosition : ISourcePosition
	{
		private int _nProjectHandle;
		private Guid _objectGuid;
		private long _nPosition;
		private short _nLength;

		public MySourcePosition(int nProjectHandle, Guid objectGuid, long nPosition, short nLength)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_nPosition = nPosition;
			_nLength = nLength;
		}

		public short Length { get { return _nLength; } }
		/// <summary>
		/// The base part here is the line id from DetermineSourcePositionOfLine, and PositionOffset
		/// is its whitespace count.
		/// </summary>
		public long Position { get { long lBasePosition; short shPositionOffset; Utilities.PositionHelper.SplitPosition(_nPosition, out lBasePosition, out shPositionOffset); return lBasePosition; } }
		public Guid ObjectGuid { get { return _objectGuid; } }
		public short PositionOffset { get { long lBasePosition; short shPositionOffset; Utilities.PositionHelper.SplitPosition(_nPosition, out lBasePosition, out shPositionOffset); return shPositionOffset; } }
		public long PositionCombination { get { return _nPosition; } }
		public int ProjectHandle { get { return _nProjectHandle; } }
	}

	/// <summary>
	/// Carries the inputs of a symbol search; only Nodes can be replaced after construction.
	/// </summary>
	internal class SymbolsSearchArguments
	{
		public SymbolsSearchArguments(string stIdentifier, Guid objectGuid, long posId, int nTokenPosOffset, IList<ICrossReferenceNode> crNodes)
		{
			Identifier = stIdentifier;
			ObjectGuid = objectGuid;
			PositionId = posId;
			TokenPositionOffset = nTokenPosOffset;
			Nodes = crNodes;
		}

		public string Identifier { get; }

		public Guid ObjectGuid { get; }

		public long PositionId { get; }

		public int TokenPositionOffset { get; }

		public IList<ICrossReferenceNode> Nodes { get; set; }
	}
}
