/*
 * Drives text search and replace across a project's objects, without any UI. It runs over a cached
 * SearchSet of objects and their text blocks, which the active filter builds. Matches come from a
 * cached ISearchMatcher, which is rebuilt whenever a search option changes. A cursor of object
 * index, block index and character offset walks the set; AdvanceToNextBlock and DoFindNext move
 * it, and matches are turned into editor positions. FindNext, Replace, FindAll and ReplaceAll save
 * all editors first and then share this cursor. Object-manager or project-structure events refill
 * the set and reset the search position.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Views;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UserManagement;
using System.Xml;
using System.Diagnostics;
using Debug = System.Diagnostics.Debug;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// Implements the functionality of Find/Replace, excluding the UI.
	/// </summary>
	internal class FindReplace
	{
	#region FindReplace singleton
		/// <summary>
		/// Search options. Each setter that changes how text is matched drops the cached matcher so
		/// that the next Matcher access rebuilds it.
		/// </summary>
		private string _stFindWhat = string.Empty;
		private string _stReplaceWith = string.Empty;
		private bool _bMatchCase;
		private bool _bMatchWholeWord;
		private bool _bSearchUp;
		private bool _bUseRegularExpressions;
		private bool _bKeepModifiedObjectsOpen;

		//CACHED!!!
		private ISearchMatcher _matcher;
		/// <summary>
		/// Starts with the entire-project filter; the Filter setter refuses null, so a filter is
		/// always present.
		/// </summary>
		private ISearchFilter _filter = new EntireProjectSearchFilter();
		/// <summary>
		/// Built lazily by the SearchSet getter and set to null wherever it must be rebuilt from
		/// scratch.
		/// </summary>
		private SearchSet _searchSet;

		//Current search context
		private int _nCurrentObject = -1;
		/// <summary>
		/// Cursor into SearchSet: object index, block index within that object, and character
		/// offset within the block's text. A value of -1 means there is no cursor yet, and
		/// AdvanceToNextBlock then starts at the first or last object.
		/// </summary>
		private int _nCurrentBlock = -1;
		/// <summary>
		/// For an upward search the offset is where NextMatch starts looking backwards; for a
		/// downward search it is where it starts looking forwards.
		/// </summary>
		private int _nCurrentOffset = -1;
		/// <summary>
		/// Combined editor position of the last match found by Find; Find sets it to 0 when nothing
		/// is found.
		/// </summary>
		private long _nCurrentPosition = -1;

		//Initial search context
		private long _nInitialPosition = -1;
		/// <summary>
		/// Position and object index of the first match in a FindNext series; FindNext compares
		/// later matches with them to detect that the search has wrapped around to its start. -1
		/// means no series is being tracked.
		/// </summary>
		private long _nInitialObject = -1;

		/// <summary>
		/// Set while Replace writes through the object's IFindReplace interface, so that
		/// OnTransactionCompleted leaves the search position alone during that write.
		/// </summary>
		private bool _bIsReplaceActionInProgress;
		private IProjectStructure2 _projectStructure2;

		//Create a singleton instance of the find/replace class.
		private FindReplace()
		{
			// Subscribes for the lifetime of the process; if a primary project is already open,
			// its events are attached at once, because the switch event would never fire for it.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
				OnPrimaryProjectSwitched(null, APEnvironment.Engine.Projects.PrimaryProject);
			APEnvironment.Engine.Frame.ViewClosed += OnViewClosed;
			_permissionChecker = APEnvironment.PermissionCheckerFactory?.Create();
			_objectPermissionChecker = _permissionChecker as IObjectPermissionChecker;
		}

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null)
				this.DetachFromEvents(oldProject.Handle);
			if (newProject != null)
				this.AttachToEvents(newProject.Handle);
		}

		private void AttachToEvents(int nProjectHandle)
		{
			// Prefers transaction-level notification when the project structure offers it;
			// otherwise it falls back to the object manager's add, modify and remove events.
			_projectStructure2 = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle) as IProjectStructure2;
			if (_projectStructure2 != null)
			{
				_projectStructure2.TransactionCompleted += new EventHandler<PSChangedEventArgs>(OnTransactionCompleted);
			}
			else
			{
				APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
				APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
				APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			}
		}

		private void DetachFromEvents(int nProjectHandle)
		{
			if (_projectStructure2 != null)
			{
				// Removing a freshly created delegate works because delegates compare equal by
				// target and method.
				_projectStructure2.TransactionCompleted -= new EventHandler<PSChangedEventArgs>(OnTransactionCompleted);
				_projectStructure2 = null;
			}
		}

		private void OnTransactionCompleted(object sender, PSChangedEventArgs e)
		{
			if (e == null) throw new ArgumentNullException(nameof(e));

			if(e.Changes != null)
			{
				foreach(IPSChange change in e.Changes)
				{
					// A change to an object that still exists refreshes that object's blocks in
					// the set; a change to an object that is gone removes the object from the set.
					// Reading SearchSet here builds the whole set first if it was discarded.
					if(APEnvironment.ObjectMgr.ExistsObject(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid))
					{
						var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid);
						Filter.Fill(mos, SearchSet);
					}
					else
					{
						Filter.Unfill(change.AffectedNode.ProjectHandle, change.AffectedNode.ObjectGuid, SearchSet);
					}
				}
			}
			// Any project change normally breaks wrap-around tracking, so the position is reset;
			// this is skipped while Replace is writing its own change.
			if (!_bIsReplaceActionInProgress)
			{
				//Reset search position
				_nCurrentPosition = 0;
				_nInitialPosition = -1;
				_nInitialObject = -1;
			}
		}

		
		/// <summary>
		/// Created on first access. The constructor subscribes to environment events, so creating
		/// the instance has side effects.
		/// </summary>
		public static FindReplace Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new FindReplace();
				}

				Debug.Assert(s_singleton != null);
				return s_singleton;
			}
		}
	#endregion
	#region Properties
		public string FindWhat
		{
			get { return _stFindWhat; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}

				// Assigning the same text again changes nothing, so the cached matcher and the
				// wrap tracking are kept.
				if (value != _stFindWhat)
				{
					_stFindWhat = value;
					_matcher = null;

					//Reset search position
					_nInitialPosition = -1;
					_nInitialObject = -1;

					OnPropertyChanged(new PropertyChangedEventArgs("FindWhat"));
				}
			}
		}

		public string ReplaceWith
		{
			get { return _stReplaceWith; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}

				if (value != _stReplaceWith)
				{
					_stReplaceWith = value;
					// The matcher is built with the replacement text, so it must be rebuilt even
					// though the search position is kept.
					_matcher = null;

					//Do not reset search position - user might want to repeatedly change
					//the replacement text and try out different replacement scenarios

					OnPropertyChanged(new PropertyChangedEventArgs("ReplaceWith"));
				}
			}
		}

		public bool MatchCase
		{
			get { return _bMatchCase; }
			set
			{
				if (value != _bMatchCase)
				{
					_bMatchCase = value;
					_matcher = null;

					//Reset search position
					_nInitialPosition = -1;
					_nInitialObject = -1;

					OnPropertyChanged(new PropertyChangedEventArgs("MatchCase"));
				}
			}
		}

		public bool MatchWholeWord
		{
			get { return _bMatchWholeWord; }
			set
			{
				if (value != _bMatchWholeWord)
				{
					_bMatchWholeWord = value;
					_matcher = null;

					//Reset search position
					_nInitialPosition = -1;
					_nInitialObject = -1;

					OnPropertyChanged(new PropertyChangedEventArgs("MatchWholeWord"));
				}
			}
		}

		public bool SearchUp
		{
			get { return _bSearchUp; }
			set
			{
				if (value != _bSearchUp)
				{
					_bSearchUp = value;
					_matcher = null;

					//Reset search position
					_nInitialPosition = -1;
					_nInitialObject = -1;

					OnPropertyChanged(new PropertyChangedEventArgs("SearchUp"));
				}
			}
		}

		public bool UseRegularExpressions
		{
			get { return _bUseRegularExpressions; }
			set
			{
				if (value != _bUseRegularExpressions)
				{
					_bUseRegularExpressions = value;
					_matcher = null;

					//Reset search position
					_nInitialPosition = -1;
					_nInitialObject = -1;

					OnPropertyChanged(new PropertyChangedEventArgs("UseRegularExpressions"));
				}
			}
		}

		/// <summary>
		/// Affects only how ReplaceAll opens editors, so the matcher and the position are kept.
		/// </summary>
		public bool KeepModifiedObjectsOpen
		{
			get { return _bKeepModifiedObjectsOpen; }
			set
			{
				if (value != _bKeepModifiedObjectsOpen)
				{
					_bKeepModifiedObjectsOpen = value;

					OnPropertyChanged(new PropertyChangedEventArgs("KeepModifiedObjectsOpen"));
				}
			}
		}

		public ISearchFilter Filter
		{
			get { return _filter; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}

				if (value != _filter)
				{
					_filter = value;
					// A different filter selects different objects, so the whole search set is
					// dropped and rebuilt on next access.
					_searchSet = null;

					//Reset search position
					_nInitialPosition = -1;
					_nInitialObject = -1;

					// unfreeze selection
					// (caretaker of the frozen selection state is the option storage. It is, however,
					// too early to save the changes to the XML document)
					UnfreezeSelectionAllEditors();

					OnPropertyChanged(new PropertyChangedEventArgs("Filter"));
				}
			}
		}

		public ISearchMatcher Matcher
		{
			get
			{
				if (_matcher == null)
				{
					// The regex matcher receives no search-up flag, while the simple matcher does;
					// GetSearchParamDesc also leaves "search up" out for regex searches.
					if (_bUseRegularExpressions)
					{
						_matcher = new RegexSearchMatcher(_stFindWhat, _stReplaceWith, _bMatchCase, _bMatchWholeWord);
					}
					else
					{
						_matcher = new SimpleSearchMatcher(_stFindWhat, _stReplaceWith, _bMatchCase, _bMatchWholeWord, _bSearchUp);
					}
				}

				Debug.Assert(_matcher != null);
				return _matcher;
			}
		}

		public SearchSet SearchSet
		{
			get
			{
				if (_searchSet == null)
				{
					Debug.Assert(_filter != null);
					_searchSet = new SearchSet();

					// Fill runs only once per rebuild; later changes reach the set through the
					// per-object Fill and Unfill calls in the event handlers.
					Filter.Fill(_searchSet);
				}

				Debug.Assert(_searchSet != null);
				return _searchSet;
			}
		}
	#endregion
	#region ICommands.FindNext/FindNextAdvanced

		public void FindNext()
		{
			// Saves all editors first so that the search runs on the current text of open editors.
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);
			Tuple<IMetaObjectStub, long, int> result = Find(true, false, null);

			bool bReset = true;
			// The first successful match of a series records where it started; a later match at
			// the same position and object index means the search has gone all the way round. For
			// example, a match at object 2 is recorded, and when Find next returns object 2 at the
			// same position again, bReset becomes false.
			if (_nInitialPosition == -1 && _nCurrentPosition > 0)
			{
				_nInitialPosition = _nCurrentPosition;
				_nInitialObject = _nCurrentObject;
			}
			else if (_nInitialPosition == _nCurrentPosition &&
				_nInitialObject == _nCurrentObject)
			{
				// The match found is the starting one, so it is not selected again; the user is
				// told instead.
				bReset = false;
			}

			if (result != null)
			{
				if (bReset)
				{
					IEditorView view = OpenBestEditorView(result.Item1);

					if (view != null)
					{
						APEnvironment.Engine.Frame.EditorViewInFront = view;
						SelectExclusively(view, result.Item2, result.Item3);
					}
				}
				else
				{
					APEnvironment.MessageService.Information(Strings.SearchReachedInitialPosition, "SearchReachedInitialPosition");

					//Reset search position
					_nInitialPosition = -1;
					// Clearing both values makes the next FindNext start a new series.
					_nCurrentPosition = -1;
				}
			}
		}

		public void FindAll()
		{
			//Reset search position
			_nCurrentPosition = 0;
			_nInitialPosition = -1;
			_nInitialObject = -1;

			APEnvironment.Engine.EditorManager.SaveAllEditors(true);
			FindReplaceAll(false);
		}
	#endregion
	#region ICommands.Replace/ReplaceAdvanced

		public void Replace()
		{
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);

			IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
			// Only the front editor of the primary project is replaced in; otherwise the method
			// just moves on to the next match.
			if (editorView != null && editorView.Editor.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				// Freezes the selection when searching within the selection only, so that it keeps
				// marking the search scope while text is replaced.
				SetSelectionFreezeState(editorView);

				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
				if (mo == null)
				{
					return;
				}

				long nPosition;
				int nLength;
				SelectionHelper.GetSelection(editorView, out nPosition, out nLength, SelectionContext.Text);

				// GetContentString receives the position and length by reference, so they may come
				// back adjusted to what the object actually returned.
				string stContent = mo.Object.GetContentString(ref nPosition, ref nLength, true);
				int nStartAt = 0;

				// A negative length means the selection runs backwards from the caret. The short
				// part of the position is moved back to the start and the length made positive;
				// for example, offset 10 with length -4 becomes offset 6 with length 4. If the
				// offset would go below zero, the values are left as they are.
				if (nLength < 0)
				{
					long nPos;
					short nLen;
					PositionHelper.SplitPosition(nPosition, out nPos, out nLen);
					nLen += (short)nLength;
					if (nLen >= 0)
					{
						nPosition = PositionHelper.CombinePosition(nPos, nLen);
						nLength = -1 * nLength;
					}
				}

  if (_bSearchUp && Filter is SelectionOnlySearchFilter)
				{
					// For an upward search inside the selection, matching starts at the last
					// character of the selected text.
					nStartAt = stContent.Length - 1;
				}

				int nLengthToReplace;
				string stReplacement;
				// A replacement happens only for a non-empty selection and a non-empty match;
				// NextMatch moves nStartAt to where the match begins within the selected text.
				if (nLength > 0 && Matcher.NextMatch(stContent, ref nStartAt, out nLengthToReplace, out stReplacement) && nLengthToReplace > 0)
				{
					long nPositionWithOffset = nPosition;
					if (nStartAt != 0)
					{
						long nPos;
						short nLen;
						PositionHelper.SplitPosition(nPositionWithOffset, out nPos, out nLen);
						nLen += (short)nStartAt;
						nPositionWithOffset = PositionHelper.CombinePosition(nPos, nLen);
					}

					var iUndoableEditor = editorView.Editor as IEditorBasedFindReplace;
					bool bReplaced = false;
					if (iUndoableEditor != null)
					{
						// First choice is the editor's own undoable replace, so that the change
						// goes through the editor's undo history.
						bReplaced = iUndoableEditor.UndoableReplace(nPositionWithOffset, nLengthToReplace, stReplacement);
					}

					if (bReplaced == false)
					{
						var igeip = editorView.Editor as IGenericInterfaceExtensionProvider;
						if (igeip != null && igeip.IsFunctionAvailable("UndoableReplace"))
						{
							// Second choice is the generic extension call: the input is an Input
							// element with nPosition, nLength and stReplacement children, and the
							// result document's text is parsed as a bool.
							XmlDocument xmlInput = new XmlDocument();
							xmlInput.AppendChild(xmlInput.CreateElement("Input"));
							xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nPosition"));
							xmlInput.DocumentElement["nPosition"].InnerText = nPositionWithOffset.ToString();
							xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nLength"));
							xmlInput.DocumentElement["nLength"].InnerText = nLengthToReplace.ToString();
							xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("stReplacement"));
							xmlInput.DocumentElement["stReplacement"].InnerText = stReplacement;
							bReplaced = bool.Parse(igeip.CallFunction("UndoableReplace", xmlInput).DocumentElement.InnerText);
						}
					}

					if (bReplaced)
					{
						// When the editor replaced text of a different length, the frozen
						// selection no longer matches the scope. It is briefly unfrozen,
						// reselected and frozen again; for example, a 20-character selection in
						// which "ab" becomes "abcd" is reselected with length 22.
						int lengthDiff = stReplacement.Length - nLengthToReplace;
						if (lengthDiff != 0 && Filter is SelectionOnlySearchFilter)
						{
							// the editor (part of the editorview) has reselected (the replacement)
							// but the selection is not available from outside
							IFreezableSelection freezable = editorView as IFreezableSelection;
							if (freezable != null)
							{
								freezable.SetSelectionFreeze(false, SelectionContext.Text);
								editorView.Select(nPosition, nLength+lengthDiff);
								freezable.SetSelectionFreeze(true, SelectionContext.Text);
							}
						}
					}
					else
					{
						try
						{
							_bIsReplaceActionInProgress = true;
							// Last choice writes straight into the object through the object
							// manager: Replace2 if the object offers it (and any message it
							// returns is shown as a warning), otherwise Replace.
							mo = APEnvironment.ObjectMgr.GetObjectToModify(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
							Debug.Assert(mo != null);

							IFindReplace fr = mo.Object as IFindReplace;
							IFindReplace3 fr3 = fr as IFindReplace3;
							if (fr3 != null)
							{
								IMessage message = fr3.Replace2(nPositionWithOffset, nLengthToReplace, stReplacement);
								if (message != null)
								{
									APEnvironment.MessageService.Warning(message.Text, "ReplaceMessage");
								};
							}
							else if(fr != null)
							{
								fr.Replace(nPositionWithOffset, nLengthToReplace, stReplacement);
							}
						}
						finally
						{
							_bIsReplaceActionInProgress = false;
							if (mo != null)
							{
								// The finally block stores the modified object, brings the editor
								// back to front, refreshes this object's blocks in the search set
								// and selects the replacement text.
								APEnvironment.ObjectMgr.SetObject(mo, true);
								APEnvironment.Engine.Frame.EditorViewInFront = editorView;
							}
							IMetaObjectStub modified = APEnvironment.ObjectMgr.GetMetaObjectStub(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
							Debug.Assert(modified != null);
							Filter.Fill(modified, SearchSet);
							SelectExclusively(editorView, nPositionWithOffset, stReplacement.Length);
						}
					}
				}
			}

			// Always moves on to the next match, whether or not anything was replaced, so repeated
			// Replace steps through the occurrences.
			FindNext();
		}

		public void ReplaceAll()
		{
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);
			FindReplaceAll(true);
		}
	#endregion
	#region Find-related support methods

		/// <summary>
		/// Returns the object, editor position and length of the next match, or null. With
		/// bConsiderSelection the search starts from the front editor's selection; otherwise, or if
		/// the selection's object is not in the search set, it starts at the first block (the last
		/// one when searching up). A failed search is retried once from the start, which gives
		/// wrap-around; only if that also fails is "not found" shown.
		/// </summary>
		private Tuple<IMetaObjectStub, long, int> Find(bool bConsiderSelection, bool bRecursiveCall, IProgressCallback2 callback)
		{
			bool bStart = false;
			bool bEnd = false; //reset hack

			// Reset so that FindNext's wrap tracking only starts once a match has really been
			// found.
			_nCurrentPosition = 0;

			// determine current position within search set
			if (bConsiderSelection)
			{
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorView != null)
				{
					long nPosition;
					int nSelectionLength;
					SelectionHelper.GetSelection(editorView, out nPosition, out nSelectionLength, SelectionContext.Text);

					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
					Debug.Assert(mos != null);

					// Positions the cursor at the selection; this fails when the front editor's
					// object is not in the search set.
					if (ConvertFromPosition(mos, nPosition, out _nCurrentObject, out _nCurrentBlock, out _nCurrentOffset))
					{
						int nMinOffset = Math.Min(_nCurrentOffset, _nCurrentOffset + nSelectionLength);
						int nMaxOffset = Math.Max(_nCurrentOffset, _nCurrentOffset + nSelectionLength);
						// With a non-empty selection, a downward search starts at the end of the
						// selection and an upward one just before its start, so the selected match
						// is not found again. For example, offset 10 with length 5 gives 15
						// downwards and 9 upwards; length -5 gives min 5 and max 10.
						if (nMinOffset != nMaxOffset)
						{
							if (_bSearchUp)
							{
								_nCurrentOffset = nMinOffset - 1;
								if (_nCurrentOffset < 0)
									_nCurrentOffset = 0;
							}
							else
							{
								_nCurrentOffset = nMaxOffset;
							}
						}

						//Selected object found - set flag
						bStart = true;
					}
				}
			}

			// -- or --
			if (!bStart)
			{
				_nCurrentObject = -1;
				_nCurrentBlock = -1;
				_nCurrentOffset = -1;
				// Dropping the set makes it rebuild on next access, so the fresh search sees the
				// current state of the project.
				_searchSet = null;

				if (AdvanceToNextBlock(callback))
					bStart = true;
			}


			//Get next occurrence
			int nObject;
			int nBlock;
			int nOffset;
			int nLength;
			string stReplacement;
			if (bStart && DoFindNext(callback, out nObject, out nBlock, out nOffset, out nLength, out stReplacement))
			{
				IMetaObjectStub moToSelect = SearchSet.GetObject(nObject);
				_nCurrentPosition = ConvertToPosition(nObject, nBlock, nOffset);

				return new Tuple<IMetaObjectStub, long, int>(moToSelect, _nCurrentPosition, nLength);
			}

			//Reset hack
			if (!bEnd && !bRecursiveCall)
			{
				_nCurrentObject = -1;
				_nCurrentBlock = -1;
				_nCurrentOffset = -1;

				// The recursive call ignores the selection and starts from the beginning (or end)
				// of the set; bRecursiveCall stops any further retry.
				return Find(false, true, callback);
			}

			if (!bEnd)
			{
				//Indicate that the search has failed
				string stMessageText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SpecifiedTextNotFound");
				APEnvironment.MessageService.Information(stMessageText, "SpecifiedTextNotFound");
			}

			return null;
		}

		/// <summary>
		/// Walks every match in the search set from its start and adds a result message for each.
		/// With bReplace it also replaces each match, through the editor when possible or otherwise
		/// through an object fetched for modification. Those objects are stored together in one
		/// compound undo action, and types that ask for it then get an update pass.
		/// </summary>
		private void FindReplaceAll(bool bReplace)
		{
			//Reset search position to the beginning
			_nCurrentObject = -1;
			_nCurrentBlock = -1;
			_nCurrentOffset = -1;

			_nCurrentPosition = 0;
			_nInitialPosition = -1;
			_nInitialObject = -1;
			_searchSet = null;

			//Prepare message category
			IMessageCategory category = FindResultsMessageCategory.GetCategory(GetSearchParamDesc(bReplace));
			MessageStorageWrapper.ClearMessages(category);

			int nOccurences = 0;
			int nObjects = 0;
			int nPreviousObject = -1;
			// Holds each object fetched for direct modification, so that all replacements in one
			// object go into the same modifiable instance, which is stored once at the end.
			LDictionary<IMetaObjectStub, IMetaObject> mosToModify = new LDictionary<IMetaObjectStub, IMetaObject>();
			LDictionary<IMetaObjectStub, IMetaObject> mosToModify2 = new LDictionary<IMetaObjectStub, IMetaObject>();

			//Find and (possibly) replace all occurrences
			bool bCanceled = true;

			// Permission checks run only when the checker created in the constructor supports
			// per-object permissions.
			bool bCheckPermission = _permissionChecker != null && _objectPermissionChecker != null;

			Dictionary<int, HashSet<Guid>> projectsMissingPermission = new Dictionary<int, HashSet<Guid>>();

			IProgressCallback2 callback = null;
			try
			{
				callback = APEnvironment.Engine.StartLengthyOperation() as IProgressCallback2;
				if (callback != null)
				{
					callback.Abortable = true;
					callback.NextTask(Strings.Searching, this.SearchSet.ObjectCount);
				}

				if (AdvanceToNextBlock(callback))
				{
					int nObject;
					int nBlock;
					int nOffset;
					int nLength;
					string stReplacement;

					while (DoFindNext(callback, out nObject, out nBlock, out nOffset, out nLength, out stReplacement))
					{
						IMetaObjectStub mos = SearchSet.GetObject(nObject);

						// Replacing is limited to the primary project; matches in other projects
						// are skipped entirely and are not even listed.
						if ((bReplace && mos.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle))
						{
							continue;
						}

						if (bCheckPermission)
						{
							Guid permissionId = _objectPermissionChecker.GetPermissionId(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.Modify);
							// Objects that need a modify permission the user lacks are skipped in
							// both find and replace mode. Only one error message is added per
							// object, tracked per project in projectsMissingPermission.
							if (permissionId != Guid.Empty && !APEnvironment.UserManagement.CheckPermission(mos.ProjectHandle, _permissionChecker, permissionId, true))
							{
								HashSet<Guid> currentProjectObjects;
								bool projectExists = projectsMissingPermission.TryGetValue(mos.ProjectHandle, out currentProjectObjects);
								if( projectExists)
								{
									bool bPrintMessage = !currentProjectObjects.Contains(mos.ObjectGuid);
									if (bPrintMessage)
									{
										FindPermissionErrorMessage pem = new FindPermissionErrorMessage(mos);
										MessageStorageWrapper.AddMessage(category, pem);
										currentProjectObjects.Add(mos.ObjectGuid);
									}
								}
								else
								{
									FindPermissionErrorMessage pem = new FindPermissionErrorMessage(mos);
									MessageStorageWrapper.AddMessage(category, pem);
									currentProjectObjects = new HashSet<Guid>();
									currentProjectObjects.Add(mos.ObjectGuid);
									projectsMissingPermission.Add(mos.ProjectHandle, currentProjectObjects);
								}
								continue;
							}
						}

						IMetaObject mo = null;
						IMessage message = null;
						long nPosition = ConvertToPosition(nObject, nBlock, nOffset);
						message = new FindResultsMessage(mos, nPosition, nLength);
						MessageStorageWrapper.AddMessage(category, message);

						nOccurences++;
						// Matches arrive object by object in set order, so a change of object
						// index marks a new object in the count.
						if (nObject != nPreviousObject)
						{
							nObjects++;
							nPreviousObject = nObject;
						}

						if (bReplace)
						{
							try
							{
								IEditorView[] openViews = APEnvironment.Engine.Frame.GetEditorViews(mos);
								IEditorView eView = null;
								if (openViews != null && openViews.Length > 0)
								{
									// An editor already open on the object is preferred; a new one
									// is opened only when KeepModifiedObjectsOpen is set.
									eView = openViews[0];
								}
								else if (KeepModifiedObjectsOpen)
								{
									eView = OpenBestEditorView(mos);
								}
								bool bReplaced = false;
								if (eView != null && eView.Editor is IEditorBasedFindReplace)
								{
									bReplaced = ((IEditorBasedFindReplace)eView.Editor).UndoableReplace(nPosition, nLength, stReplacement);
									mo = eView.Editor.GetObjectToRead();
								}
								else if (eView != null && eView.Editor is IGenericInterfaceExtensionProvider && 
									((IGenericInterfaceExtensionProvider)eView.Editor).IsFunctionAvailable("UndoableReplace"))
								{
									XmlDocument xmlInput = new XmlDocument();
									xmlInput.AppendChild(xmlInput.CreateElement("Input"));
									xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nPosition"));
									xmlInput.DocumentElement["nPosition"].InnerText = nPosition.ToString();
									xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nLength"));
									xmlInput.DocumentElement["nLength"].InnerText = nLength.ToString();
									xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("stReplacement"));
									xmlInput.DocumentElement["stReplacement"].InnerText = stReplacement;
									XmlDocument xmlOutput = ((IGenericInterfaceExtensionProvider)eView.Editor).CallFunction("UndoableReplace", xmlInput);
									bReplaced = xmlOutput != null && bool.Parse(xmlOutput.DocumentElement.InnerText);
									mo = eView.Editor.GetObjectToRead();
								}
								if (!bReplaced)
								{
									// Objects modified directly are fetched once and reused from
									// mosToModify for all later matches in them.
									if (mosToModify.ContainsKey(mos))
									{
										mo = mosToModify[mos];
										Debug.Assert(mo.IsToModify);
									}
									else
									{
										mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
										Debug.Assert(mo != null);
										mosToModify[mos] = mo;
									}

									IFindReplace fr = mo.Object as IFindReplace;
									Debug.Assert(fr != null);
									

									if (fr is IFindReplace3)
									{
										message = ((IFindReplace3)fr).Replace2(nPosition, nLength, stReplacement);
										if (message != null)
										{
											MessageStorageWrapper.AddMessage(category, message);
										}
										      
									}
									else
									{
										fr.Replace(nPosition, nLength, stReplacement);
									}
								}

								//Update current selection position if needed
								if (!_bSearchUp && nBlock == _nCurrentBlock)
								{
									_nCurrentOffset += stReplacement.Length - nLength;
								}
							}
							catch (Exception e)
							{
								// A failing replacement is recorded as an error message for that
								// object, and the loop goes on with the next match.
								message = new ReplaceErrorMessage(mos, e.Message);
								MessageStorageWrapper.AddMessage(category, message, true);
							}
							finally
							{
								if (mo != null)
								{
									//Fill in the new search set
									Filter.Fill(mo, SearchSet);
								}
							}
						}
					}
				}

				FindResultsOccurrencesMessage occurrencesMessage = new FindResultsOccurrencesMessage(nOccurences, nObjects, SearchSet.ObjectCount);
				MessageStorageWrapper.AddMessage(category, occurrencesMessage, true);
			}
			catch (OperationCanceledException)
			{
				//Search cancelled
				bCanceled = false;
				if (bReplace)
				{
					APEnvironment.MessageService.Information(Strings.ReplaceCancelled, "ReplaceCancelled");
				}
				else
				{
					APEnvironment.MessageService.Information(Strings.SearchCancelled, "SearchCancelled");
				}
			}
			finally
			{
				if (callback != null)
				{
					callback.Finish();
					callback = null;
				}
			}

			//Store the actual replacements
			IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			undoMgr.BeginCompoundAction("");
			try
			{
				if (bCanceled && mosToModify.Count > 0)
				{
					// The storing progress is shown only for a run that was not aborted, and it
					// cannot be aborted itself.
					callback = APEnvironment.Engine.StartLengthyOperation() as IProgressCallback2;
					if (callback != null)
					{
						callback.Abortable = false;
						callback.NextTask(Strings.StoringReplacements, mosToModify.Count);
					}
				}
				foreach (KeyValuePair<IMetaObjectStub, IMetaObject> pair in mosToModify)
				{
					IMetaObject mo = pair.Value;
					Debug.Assert(mo != null);
					if (callback != null)
					{
						callback.TaskProgress(mo.Name);
					}
				    APEnvironment.ObjectMgr.SetObject(mo, bCanceled);
				}
			}
			finally
			{
				if (callback != null)
				{
					callback.Finish();
					callback = null;
				}

				undoMgr.EndCompoundAction();
			}

			//Call INotifyAfterFindReplaceEnd if needed
			bool bSavedAll = false;
			foreach (KeyValuePair<IMetaObjectStub, IMetaObject> item in mosToModify)
			{
				IMetaObject mo = item.Value;
				Debug.Assert(mo != null);

				// Object types that implement INotifyAfterFindReplaceEndAction get a follow-up
				// update once all replacements are stored.
				if (typeof(INotifyAfterFindReplaceEndAction).IsAssignableFrom(item.Key.ObjectType))
				{
					if (bSavedAll == false)
					{
						//Save all open editors now
						APEnvironment.Engine.EditorManager.SaveAllEditors(true);
						// Editors are saved only once, before the first such object, and only if
						// such an object exists.
						bSavedAll = true;
					}

					//Re-get the object from objmgr in order to get rid of all local pending changes 
					mo = APEnvironment.ObjectMgr.GetObjectToModify(item.Key.ProjectHandle, item.Key.ObjectGuid);
					if (mo != null && mo.IsToModify)
					{
						if (((INotifyAfterFindReplaceEndAction)mo.Object).UpdateObjectAfterFindReplace())
						{
							mosToModify2.Add(item.Key, mo);
						}
					}
				}
			}

			//Set the new objects permanently in the objmgr
			if (mosToModify2.Count > 0)
			{
				// Objects whose update reported a change are stored in a second compound undo
				// action.
				undoMgr.BeginCompoundAction("");
                	
				try
				{
					foreach (KeyValuePair<IMetaObjectStub, IMetaObject> item in mosToModify2)
					{
						IMetaObject mo = item.Value;
						Debug.Assert(mo != null);
					    APEnvironment.ObjectMgr.SetObject(mo, true);
					}
				}
				finally
				{
					undoMgr.EndCompoundAction();
				}
			}
		}

		/// <summary>
		/// Returns the default editor view factory for the object's type and embedded types. Any
		/// exception during the lookup, including from the factory check whose result is discarded,
		/// yields Guid.Empty, as does a null stub.
		/// </summary>
		private static Guid FindEditorViewFactory(IMetaObjectStub mos)
		{
			if (mos != null)
			{
				try
				{
					Guid EditorViewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);
					APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(EditorViewFactory);
					return EditorViewFactory;
				}
				catch { }
			}

			return Guid.Empty;
		}
		
		/// <summary>
		/// Tries the current block first, except when searching up at offset 0, and then moves
		/// block by block through the set until a match is found or the set is exhausted. All
		/// outputs are -1 when it returns false.
		/// </summary>
		private bool DoFindNext(IProgressCallback2 callback, out int nObject, out int nBlock, out int nOffset, out int nLength, out string stReplacement)
		{
			stReplacement = string.Empty;

			do
			{
				if (_nCurrentOffset != 0 || !_bSearchUp)
				{
					if (_DoFindNext(callback, out nObject, out nBlock, out nOffset, out nLength, out stReplacement))
						return true;
				}

				do
				{
					if (AdvanceToNextBlock(callback))
					{
						if (_DoFindNext(callback, out nObject, out nBlock, out nOffset, out nLength, out stReplacement))
							return true;
					}
					else
					{
						nObject = -1;
						nBlock = -1;
						nOffset = -1;
						nLength = -1;
						return false;
					}
				} while (true);
			} while (true);
		}

		/// <summary>
		/// Matches only within the block at the cursor; an invalid block index or null text is
		/// treated as empty text. On success the cursor moves past the match (downwards) or one
		/// character before it (upwards), ready for the next call.
		/// </summary>
		private bool _DoFindNext(IProgressCallback2 callback, out int nObject, out int nBlock, out int nOffset, out int nLength, out string stReplacement)
		{
			IMetaObjectStub mos = SearchSet.GetObject(_nCurrentObject);
			Debug.Assert(mos != null);
			SearchableTextBlock[] blocks = SearchSet.GetBlocks(mos);

			string stContent = string.Empty;
			if (blocks != null && _nCurrentBlock >= 0 && _nCurrentBlock < blocks.Length)
			{
				stContent = blocks[_nCurrentBlock].Text;
			}
			if (stContent == null)
			{
				stContent = string.Empty;
			}

			// NextMatch moves _nCurrentOffset to the start of the match, which is why the cursor
			// is read back afterwards as the match offset.
			if (Matcher.NextMatch(stContent, ref _nCurrentOffset, out nLength, out stReplacement))
			{
				nObject = _nCurrentObject;
				nBlock = _nCurrentBlock;
				nOffset = _nCurrentOffset;

				if (_bSearchUp)
				{
					_nCurrentOffset--;
				}
				else
				{
					_nCurrentOffset += nLength;
				}

				// If the cursor leaves the text, the next block is selected at once. For example,
				// an upward match at offset 0 leaves -1 and moves on; a downward match ending
				// exactly at the text length (17 + 3 in 20 characters) stays in the block.
				if (_nCurrentOffset < 0 || _nCurrentOffset > stContent.Length)
				{
					AdvanceToNextBlock(callback);
				}

				return true;
			}
			else
			{
				nObject = -1;
				nBlock = -1;
				nOffset = -1;
				nLength = -1;
				return false;
			}
		}

		/// <summary>
		/// Moves the cursor to the next block in search order, going into the next object when the
		/// current one has no more blocks. Without a cursor it starts at the first object, or the
		/// last one when searching up. It sets the offset to the block's first character, or its
		/// last when searching up (0 for empty text), and returns false once the set is exhausted.
		/// </summary>
		private bool AdvanceToNextBlock(IProgressCallback2 callback)
		{
			int nObject = _nCurrentObject;
			int nBlock = _nCurrentBlock;

			if (nObject < 0)
			{
				nObject = (_bSearchUp) ? (this.SearchSet.ObjectCount - 1) : (0);
			}

			while (nObject >= 0 && nObject < SearchSet.ObjectCount)
			{
				IMetaObjectStub mos = SearchSet.GetObject(nObject);
				Debug.Assert(mos != null);

				SearchableTextBlock[] blocks = SearchSet.GetBlocks(mos);
				Debug.Assert(blocks != null);

				if (callback != null)
				{
					// This is the only place that checks for an abort, so cancelling takes effect
					// when the search moves to another block.
					if (callback.Aborting)
					{
						throw new OperationCanceledException();
					}

					// Progress counts objects done; for an upward search over 10 objects, object
					// index 7 reports 3.
					callback.TaskProgressAbsolute(mos.Name, (_bSearchUp) ? (SearchSet.ObjectCount - nObject) : (nObject));
				}

				if (nBlock < 0)
				{
					nBlock = (_bSearchUp) ? (blocks.Length - 1) : (0);
				}
				else
				{
					if (_bSearchUp)
					{
						nBlock--;
					}
					else
					{
						nBlock++;
					}
				}

				if (nBlock >= 0 && nBlock < blocks.Length)
				{
					//Block found
					_nCurrentObject = nObject;
					_nCurrentBlock = nBlock;
					if (_bSearchUp && (!string.IsNullOrEmpty(blocks[nBlock].Text)))
					{
						_nCurrentOffset = blocks[nBlock].Text.Length - 1;
					}
					else
					{
						_nCurrentOffset = 0;
					}

					return true;
				}
				else
				{
					//No more blocks in this object
					if (_bSearchUp)
					{
						nObject--;
					}
					else
					{
						nObject++;
					}

					// A new object starts without a block index, so the next pass picks its first
					// or last block.
					nBlock = -1;
				}
			}

			return false;
		}
	#endregion
	#region Save/load FindReplace params
		/// <summary>
		/// Builds the title of the result category from the filter name, the active options and the
		/// search and replacement texts, using the FindAll or ReplaceAll format resources.
		/// </summary>
		private string GetSearchParamDesc(bool bReplace)
		{
			//Get scope
			string stScope = Filter.PersistentName;

			//Get (default) options
			if (_bMatchCase)
				stScope += ", " + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MatchCase");
			if (_bMatchWholeWord)
				stScope += ", " + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MatchWholeWord");
			if (_bSearchUp && !_bUseRegularExpressions)
				stScope += ", " + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SearchUp");
			if (_bUseRegularExpressions)
				stScope += ", " + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UseRegularExpressions");

			if (bReplace)
			{
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceAll"),
					_stFindWhat, _stReplaceWith, stScope);
			}
			else
			{
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FindAll"),
					_stFindWhat, stScope);
			}
		}
	#endregion
	#region Position conversion methods

		//Note: assumes _searchSet to be up-to-date!
		private long ConvertToPosition(int nObject, int nBlock, int nOffset)
		{
			IMetaObjectStub mos = SearchSet.GetObject(nObject);
			Debug.Assert(mos != null);

			// PositionIds and PositionOffsets are parallel: each id starts at the matching
			// character offset in the block text.
			SearchableTextBlock block = SearchSet.GetBlocks(mos)[nBlock];

			int nPositionIndex;
			// Finds the last entry whose start offset is at most nOffset and combines its id with
			// the distance from that start. For example, offsets [0, 12, 30] and nOffset 15 give
			// the second id with a short part of 3.
			for (nPositionIndex = 1; nPositionIndex <= block.PositionOffsets.Length; nPositionIndex++)
			{
				if (nPositionIndex == block.PositionOffsets.Length ||
					block.PositionOffsets[nPositionIndex] > nOffset)
				{
					//The correct block found
					long nPos = block.PositionIds[nPositionIndex - 1];
					// The distance is cast to short, the type of the short part of a combined
					// position.
					short nLen = (short)(nOffset - block.PositionOffsets[nPositionIndex - 1]);

					return PositionHelper.CombinePosition(nPos, nLen);
				}
			}

			//This part of code should never be reached
			return 0;
		}

		//Note: assumes _searchSet to be up-to-date!
		private bool ConvertFromPosition(IMetaObjectStub mos, long nPosition,
			out int nObject, out int nBlock, out int nOffset)
		{
			if (mos == null) throw new ArgumentNullException("mos");

			//It is possible for the _searchSet not to contain the mos in case it is the primary object
			nObject = -1;
			nBlock = -1;
			nOffset = -1;
			// Stubs are matched by reference, so only the stub instance held by the set is found.
			for (int nIndex = 0; nIndex < SearchSet.ObjectCount; nIndex++)
			{
				IMetaObjectStub objectStub = SearchSet.GetObject(nIndex);
				if (mos == objectStub)
				{
					nObject = nIndex;
					break;
				}
			}
			if (nObject < 0)
			{
				return false;
			}
			//Get pos and len from nPosition
			long nPos;
			short nLen;
			// The combined position is split into an id and a short offset; the offset within the
			// block text is the start of that id plus the short offset.
			PositionHelper.SplitPosition(nPosition, out nPos, out nLen);

			SearchableTextBlock[] blocks = SearchSet.GetBlocks(mos);

			for (int nBlockIndex = 0; nBlockIndex < blocks.Length; nBlockIndex++)
			{
				for (int nPositionIndex = 0; nPositionIndex < blocks[nBlockIndex].PositionIds.Length; nPositionIndex++)
				{
					if (blocks[nBlockIndex].PositionIds[nPositionIndex] == nPos)
					{
						nBlock = nBlockIndex;
						nOffset = blocks[nBlockIndex].PositionOffsets[nPositionIndex] + nLen;
						// The break leaves only the inner loop; if the id occurs in more than one
						// block, the last block found wins.
						break;
					}
				}
			}

			return (nBlock >= 0) && (nOffset >= 0);
		}
	#endregion
	#region UI-related support methods

		private void SelectExclusively(IEditorView editorView, long nPosition, int nLength)
		{
			//Deselect in all editors
			IEditorView[] editorViews = APEnvironment.Engine.Frame.GetEditorViews();
			Debug.Assert(editorViews != null);

			foreach (IEditorView view in editorViews)
			{
				// Clears the selection in every other view by selecting position -1 with length 0,
				// so that only one match is highlighted.
				if (view != editorView)
				{
					SelectionHelper.Select(view, -1, 0, SelectionContext.Text);
				}
			}

			//Select in the active editor
			if (editorView != null)
			{
				SelectionHelper.Select(editorView, nPosition, nLength, SelectionContext.Text);
			}
		}

		/// <summary>
		/// Called when the filter changes, because a frozen selection only has meaning while the
		/// search is limited to the selection.
		/// </summary>
		private void UnfreezeSelectionAllEditors()
		{
			IEditorView[] editorViews = APEnvironment.Engine.Frame.GetEditorViews();
			if (editorViews == null) return;
			foreach (IEditorView view in editorViews)
			{
				IFreezableSelection f = view as IFreezableSelection;
				if (f != null)
				{
					f.SetSelectionFreeze(false, SelectionContext.Text);
				}
			}
		}

		private void SetSelectionFreezeState(IEditorView editorView)
		{
			IFreezableSelection freezable = editorView as IFreezableSelection;
			if (freezable != null)
			{
				// A selection is frozen only when it is not frozen already, so an existing scope
				// is left as it is; any other filter unfreezes it.
				if (Filter is SelectionOnlySearchFilter)
				{
					if (! freezable.IsSelectionFrozen(SelectionContext.Text))
					{
						freezable.SetSelectionFreeze(true, SelectionContext.Text);
					}
				}
				else
				{
					freezable.SetSelectionFreeze(false, SelectionContext.Text);
				}
			}
		}
	#endregion
	#region Events
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// The sender and the event arguments are passed to the handlers as an object array.
			if (_ehPropertyChanged != null)
				_ehPropertyChanged.Invoke(new object[] { this, e });
		}

		private WeakMulticastDelegate _ehPropertyChanged;
		public event PropertyChangedEventHandler PropertyChanged
		{
			// Handlers are kept in a WeakMulticastDelegate and added through CombineUnique.
			add { _ehPropertyChanged = WeakMulticastDelegate.CombineUnique(_ehPropertyChanged, value); }
			remove { _ehPropertyChanged = WeakMulticastDelegate.Remove(_ehPropertyChanged, value); }
		}
	#endregion
	#region IObjectManager event handlers

		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");

			// Used only when no transaction-level events are available: the object's blocks are
			// refreshed and the search position is reset.
			IMetaObjectStub mosModified = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			Debug.Assert(mosModified != null);

			Filter.Fill(mosModified, SearchSet);

			//Reset search position
			_nInitialPosition = -1;
			_nInitialObject = -1;
			_nCurrentPosition = 0;
		}

		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");

			IMetaObjectStub mosModified = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			Debug.Assert(mosModified != null);

			Filter.Fill(mosModified, SearchSet);

			//Reset search position
			_nInitialPosition = -1;
			_nInitialObject = -1;
			_nCurrentPosition = 0;
		}

		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			// A removal discards the whole search set instead of removing a single object, so the
			// set is rebuilt on next access.
			_searchSet = null;

			//Reset search position
			_nInitialPosition = -1;
			_nInitialObject = -1;
			_nCurrentPosition = 0;
		}

		private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			_searchSet = null;

			//Reset search position
			_nInitialPosition = -1;
			_nInitialObject = -1;
			_nCurrentPosition = 0;
		}

		private void OnViewClosed(object sender, ViewEventArgs e)
		{
			// Any view closing discards the search set, so the next search rebuilds it.
			_searchSet = null;
		}

		#endregion

		//Common helper methods
		private static IEditorView OpenBestEditorView(IMetaObjectStub mos)
		{
			// Reuses the front view if it already shows this object, otherwise the first open view
			// on it, and opens a new view only as a last resort.
			if (APEnvironment.Engine.Frame.EditorViewInFront != null &&
				APEnvironment.Engine.Frame.EditorViewInFront.Editor.ProjectHandle == mos.ProjectHandle &&
				APEnvironment.Engine.Frame.EditorViewInFront.Editor.ObjectGuid == mos.ObjectGuid)
			{
				return APEnvironment.Engine.Frame.EditorViewInFront;
			}

			IEditorView[] openedViews = APEnvironment.Engine.Frame.GetEditorViews(mos);
			if (openedViews != null && openedViews.Length > 0)
			{
				return openedViews[0];
			}

			try
			{
				// Opening runs between Begin and End of an online-state preselection with no
				// online application and no instance path; the finally block makes sure End is
				// always called.
				OnlineUI.OnlineState state = new OnlineUI.OnlineState();
				state.OnlineApplication = Guid.Empty;
				state.InstancePath = null;
				APEnvironment.OnlineUIMgr.BeginPreselectOnlineState(state);

				Guid viewFactory = FindEditorViewFactory(mos);
				return APEnvironment.Engine.Frame.OpenEditorView(mos, viewFactory, null);
			}
			finally
			{
				APEnvironment.OnlineUIMgr.EndPreselectOnlineState();
			}
		}

		private static FindReplace s_singleton;
		private IPermissionChecker _permissionChecker;
		private IObjectPermissionChecker _objectPermissionChecker;
	}
}
