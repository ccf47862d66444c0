/*
 * Turns whatever the user has selected into a Selection: expression text, a parsed expression
 * where one can be had, project handle, object guid, pre-compile context and, in online mode, an
 * instance path. GetCurrentSelection tries the sources in a fixed order and takes the first
 * non-null result: the active view as a browser command target, then a selected navigator node,
 * then the first focused UI element that is a command target, and finally the active editor's own
 * text selection. Any exception in that chain becomes a null selection, so callers just get empty
 * outputs. A separate entry decodes a semicolon-separated selection string, and instance-path
 * questions go to OnlineInstancePreselectionHelper.
 */
namespace PELTELOR.ElreVia.BrowserCommands {
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Views;
	using _3S.ElreVia.NavigatorControl;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Helper class that represents the given selection as source position and expression.
	/// </summary>
	[TypeGuid("{301CBE34-6A17-4DE8-B9A3-3E03E8C4CB9C}")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Class cannot be divided into subclasses because of released interfaces")]
	class GetEditorSelectionHelper : IBrowserCommandHelper4
	{
		/// <summary>
		/// Creates a source position from a selection string and returns the expression.
		/// </summary>
		/// <param name="selectionString">A selection string in the format returned by <see cref="INavigatorControl.SelectionString"/> etc.</param>
		/// <param name="expression">The expression at the selection's source position.</param>
		/// <param name="projectHandle">The selection string's project handle.</param>
		/// <param name="objectGuid">The selection string's object guid.</param>
		/// <param name="pcc">The pre-compile context of the source position.</param>
		public void GetSelectionFromSelectionString(string selectionString, out string expression, out int projectHandle, out Guid objectGuid, out IPreCompileContext pcc) {
			// The outputs are preset so that an empty string or a parse failure leaves expression
			// null, projectHandle -1, objectGuid empty and pcc null.
			expression = null;
			projectHandle = -1;
			objectGuid = Guid.Empty;
			pcc = null;
			if (!string.IsNullOrWhiteSpace(selectionString)) {
				try {
					// Expects at least four fields: project handle, object guid, position and
					// length. A missing or unparsable field throws into the catch below, and
					// fields parsed before the failure stay assigned. For example, a string whose
					// third field is bad still returns its project handle and guid, with a null
					// expression.
					string[] parts = selectionString.Split(';');
					projectHandle = int.Parse(parts[0]);
					objectGuid = new Guid(parts[1]);
					long selectionPosition = long.Parse(parts[2]);
					int selectionLength = int.Parse(parts[3]);
					long selectionPositionId;
					short selectionPositionOffset;
					// A negative length means the selection runs backwards from the position. For
					// example, offset 10 with length -4 becomes offset 6 with length 4, so the
					// range starts at its lower end.
					if (0 > selectionLength) {
						// normalize selection range
						selectionLength = -selectionLength;
						PositionHelper.SplitPosition(selectionPosition, out selectionPositionId, out selectionPositionOffset);
						selectionPositionOffset = (short)(selectionPositionOffset - selectionLength);
						selectionPosition = PositionHelper.CombinePosition(selectionPositionId, selectionPositionOffset);
					}
					// This split is repeated after the optional normalization, so the id and
					// offset are valid on both paths.
					PositionHelper.SplitPosition(selectionPosition, out selectionPositionId, out selectionPositionOffset);
					ISourcePosition sourcepos = new SourcePosition(projectHandle, objectGuid, selectionPositionId, selectionPositionOffset, (short)selectionLength);
					// default(WhatToFind) is passed here, not a caller's choice.
					IExprement exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sourcepos, default(WhatToFind), out pcc);
					if (exprement != null) {
						expression = exprement.ToString();
					} else {
						// When the language model finds no expression, the raw text of the object
						// over the selected range is used instead. The asserts only act in debug
						// builds; a null object in a release build throws into the catch, leaving
						// expression null.
						var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
						Debug.Assert(metaObject != null);
						var obj = metaObject.Object;
						Debug.Assert(obj != null);
						expression = obj.GetContentString(ref selectionPosition, ref selectionLength, true);
					}
				} catch (Exception) {
					// silently ignore invalid selection string
				}
			}
		}

		/// <summary>
		/// Wraps the lookup chain so that any exception from it becomes a null selection.
		/// </summary>
		internal Selection GetCurrentSelectionWithInstancePath(WhatToFind expressionTypeToFind) {
			try {
				return GetCurrentSelection_Unsafe(expressionTypeToFind);
			} catch (Exception) {
				return null;
			}
		}

		/// <inheritdoc/>
		public void GetCurrentSelection(WhatToFind expressionTypeToFind, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc) {
			// Forwards to the overload below and discards the parsed expression.
			GetCurrentSelection(expressionTypeToFind, out _, out stExpression, out objectGuid, out pcc);
		}

		/// <inheritdoc/>
		public void GetCurrentSelection(WhatToFind expressionTypeToFind, out IExpression6 expFound, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc) {
			// These values stay in place when no source yields a selection.
			expFound = null;
			stExpression = null;
			objectGuid = Guid.Empty;
			pcc = null;

			var selection = GetCurrentSelectionWithInstancePath(expressionTypeToFind);
			if (selection != null) {
				expFound = selection.ExpFound;
				stExpression = selection.Expression;
				objectGuid = selection.ObjectGuid;
				pcc = selection.Pcc;
			}
		}

		/// <summary>
		/// The order of the sources matters, because each one returns as soon as it produces a
		/// selection.
		/// </summary>
		private Selection GetCurrentSelection_Unsafe(WhatToFind expressionTypeToFind) {
			var result = TryGetCurrentSelection_BrowserCommandTarget_ActiveView();
			if (result != null) {
				return result;
			}
			result = TryGetCurrentSelection_ActiveNavControlNode();
			if (result != null) {
				return result;
			}

			// The editor view is fetched before the focused-element step because its online state
			// is used there to build the instance path.
			var activeEditorView = Helper.GetActiveEditorView();
			result = TryGetCurrentSelection_BrowseCommandTarget_UiElement(activeEditorView as IHasOnlineMode);
			if (result != null) {
				return result;
			}

			if (activeEditorView == null) {
				// Fallback.
				return null;
			}
			// Only the editor-text path applies expressionTypeToFind and can add an instance path
			// through TryGetInstancePath.
			return GetCurrentSelection_FromObject(activeEditorView, expressionTypeToFind);
		}

		/// <summary>
		/// When the view implements IBrowserCommandsTarget3, the older interface is not consulted,
		/// even if the newer one returns false.
		/// </summary>
		private Selection TryGetCurrentSelection_BrowserCommandTarget_ActiveView() {
			// check whether view supports IBrowserCommandTarget3 interface
			var activeView = APEnvironment.Engine.Frame?.ActiveView;
			var browserCommandsTarget3 = activeView as IBrowserCommandsTarget3;
			if (browserCommandsTarget3 != null) {
				if (browserCommandsTarget3.GetSelectionForBrowserCommands(out var expStr, out var iProject, out var objectGuid, out var pcc)) {
					return new Selection(null, expStr, iProject, objectGuid, pcc);
				}
			} else {
				// use old interface
				var browserCommandsTarget = activeView as IBrowserCommandsTarget;
				if (browserCommandsTarget != null) {
					if (browserCommandsTarget.GetSelectionForBrowserCommands(out var expStr, out var objectGuid, out var pcc)) {
						// The older interface reports no project, so the primary project's handle
						// is used.
						var iProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
						return new Selection(null, expStr, iProject, objectGuid, pcc);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Only the first selected navigator node is used, and its selection text is the
		/// signature's OrgName. Nodes without an object guid, or whose signature is not an
		/// ISignature6, give null.
		/// </summary>
		private Selection TryGetCurrentSelection_ActiveNavControlNode() {
			if (APEnvironment.Engine.Frame?.ActiveView is INavigatorControl navCont) {
				var selected = navCont.SelectedSVNodes;
				if (selected != null && selected.Length > 0) {
					if (selected[0].ObjectGuid != Guid.Empty) {
						Guid guid = selected[0].ObjectGuid;
						int iProject = selected[0].ProjectHandle;
						var sig = APEnvironment.LanguageModelMgr.FindSignature(selected[0].ObjectGuid, out var pcc) as ISignature6;
						if (sig != null) {
							return new Selection(null, sig.OrgName, iProject, guid, pcc);
						}
					}
				}
			}
			return null;
		}

		private Selection GetCurrentSelection_FromObject(IEditorView editorView, WhatToFind expressionTypeToFind) {
			// Gets the editor selection already normalized to a forward range, split into id and
			// offset.
			this.GetSelectedSourceRange(editorView, out var nPosition, out var lPositionId, out var sPositionOffset, out var nLength);
			var obj = editorView.Editor.GetObjectToRead();
			if (obj == null) {
				return null;
			}
			var iobj = obj.Object;
			if (iobj == null) {
				return null;
			}
			var objectGuid = obj.ObjectGuid;
			int iProject = obj.ProjectHandle;
			ISourcePosition sourcepos = new SourcePosition(obj.ProjectHandle, objectGuid, lPositionId, sPositionOffset, (short)nLength);
			// A found expression that is not an IExpression6 is treated as not found and goes to
			// the text fallback.
			var expressionInSourceCode = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sourcepos, expressionTypeToFind, out var pcc) as IExpression6;
			string stExpression;
			if (expressionInSourceCode == null) {
				// no expFound --> fallback
				stExpression = FindExpression(nPosition, nLength, iobj, objectGuid, sourcepos, ref pcc, out expressionInSourceCode);
			} else {
				stExpression = expressionInSourceCode.ToString();
			}

			var result = new Selection(expressionInSourceCode, stExpression, iProject, objectGuid, pcc);
			// May return a new Selection that carries an instance path; otherwise returns result
			// unchanged.
			return TryGetInstancePath(sourcepos, result, expressionTypeToFind, editorView);
		}

		/// <summary>
		/// Reads the raw text of the range and, if it is non-empty, fills in a missing pre-compile
		/// context and parses the text. An empty text returns as is, with expFound null and pcc
		/// untouched.
		/// </summary>
		private static string FindExpression(long nPosition, int nLength, IObject obj, Guid objectGuid, ISourcePosition sourcepos, ref IPreCompileContext pcc, out IExpression6 expFound) {
			var stExpression = obj.GetContentString(ref nPosition, ref nLength, true);
			expFound = null;
			if (!string.IsNullOrEmpty(stExpression)) {
				// pcc is first taken from the object's signature and, if that fails, from the
				// application that contains the object.
				if (pcc == null) {
					APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out pcc);
				}
				if (pcc == null) {
					var appGuid = Helper.FindApplicationForObject(sourcepos.ProjectHandle, objectGuid);
					if (Guid.Empty != appGuid) {
						pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
					}
				}
				var builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder11;
				// expFound stays null when the parse result is not an IExpression6.
				expFound = builder.ParseExpression(stExpression) as IExpression6;
			}
			return stExpression;
		}

		/// <summary>
		/// An instance path is added only for RValue lookups that have both a pcc and a parsed
		/// expression, and only when the editor is online with a non-empty instance path. The
		/// Selection is rebuilt because the instance path is set at construction.
		/// </summary>
		private Selection TryGetInstancePath(ISourcePosition sourcePosition, Selection current, WhatToFind expressionTypeToFind, IEditorView editorView) {
			if (current.Pcc != null && current.ExpFound != null && WhatToFind.RValue == expressionTypeToFind) {
				var onlineMode = editorView as IHasOnlineMode;
				if (onlineMode != null && !string.IsNullOrEmpty(onlineMode.OnlineState.InstancePath)) {
					OnlineInstancePreselectionHelper.GetOnlinePreselection(sourcePosition, current.ExpFound, current.Pcc, onlineMode.OnlineState, out var stPreSelectedType, out var stPreSelectedInstancePath);
					if (!string.IsNullOrEmpty(stPreSelectedInstancePath)) {
						return new Selection(current.ExpFound, current.Expression, current.ProjectHandle, current.ObjectGuid, current.Pcc, stPreSelectedInstancePath);
					}
				}
			}
			return current;
		}

		/// <summary>
		/// Error expressions and results that are not IExpression6 give null, as does a null
		/// builder.
		/// </summary>
		private IExpression6 ParseExpression(string expressionText) {
			var builder = (ILanguageModelBuilder11)APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
			IExpression6 result = null;
			if (builder != null) {
				var expression = builder.ParseExpression(expressionText);
				if (!(expression is IErrorExpression)) {
					result = expression as IExpression6;
				}
			}
			return result;
		}


		private Selection TryGetCurrentSelection_BrowseCommandTarget_UiElement(IHasOnlineMode onlineMode) {
			IBrowserCommandsTarget focusedTargetCmdTarget = UIHelper.GetFirstFocusedUiElement<IBrowserCommandsTarget>();
			if (focusedTargetCmdTarget == null) {
				return null;
			}

			int iProject; //Will be assigned in the next lines
			IBrowserCommandsTarget2 targetTarget2 = focusedTargetCmdTarget as IBrowserCommandsTarget2;
			// The IBrowserCommandsTarget2 result is used only in online mode and only when it
			// describes a Full instance path. That path is then taken as reported, not built here.
			if (targetTarget2 != null && onlineMode != null && targetTarget2.GetSelectionForBrowserCommands(onlineMode.OnlineState.OnlineApplication, out var sd) && EInstancePathDescription.Full == sd.InstancePathDescription) {
				ISelectionDescription2 sdExtended = sd as ISelectionDescription2;
				// The project handle comes from the extended description when it offers one,
				// otherwise from the primary project.
				iProject = sdExtended != null ? sdExtended.ProjectHandle : APEnvironment.Engine.Projects.PrimaryProject.Handle;

				var expFountTarget2 = ParseExpression(sd.Expression);
				return new Selection(expFountTarget2, sd.Expression, iProject, sd.ObjectGuid, sd.PreCompileContext, sd.InstancePath);
			}

			bool getSelectionResult;
			string stExpressionTarget;
			Guid objectGuidTarget;
			IPreCompileContext pccTarget;
			// Otherwise the same element is asked through IBrowserCommandsTarget3 or the older
			// interface, as with the active view.
			var targetCmdTarget3 = focusedTargetCmdTarget as IBrowserCommandsTarget3;
			if (targetCmdTarget3 != null) {
				getSelectionResult = targetCmdTarget3.GetSelectionForBrowserCommands(out stExpressionTarget, out iProject, out objectGuidTarget, out pccTarget);
			} else {
				getSelectionResult = focusedTargetCmdTarget.GetSelectionForBrowserCommands(out stExpressionTarget, out objectGuidTarget, out pccTarget);
				iProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}

			if (!getSelectionResult) {
				return null;
			}
			var expFountTarget = ParseExpression(stExpressionTarget);

			// In online mode the instance path is the editor's instance path plus the expression,
			// with a dot added unless the expression already starts with one. For example,
			// "Dev.App.PLC_PRG" with "x" or ".x" both give "Dev.App.PLC_PRG.x".
			string instancePath = null;
			if (onlineMode != null) {
				string preDot = stExpressionTarget.StartsWith(".") ? string.Empty : ".";
				instancePath = onlineMode.OnlineState.InstancePath + preDot + stExpressionTarget;
			}

			var result = new Selection(expFountTarget, stExpressionTarget, iProject, objectGuidTarget, pccTarget, instancePath);
			return result;
		}


		/// <summary>
		/// Uses the same backwards-range normalization as GetSelectionFromSelectionString.
		/// </summary>
		private void GetSelectedSourceRange(IEditorView editorView, out long nPosition, out long lPositionId, out short sPositionOffset, out int nLength) {
			editorView.GetSelection(out nPosition, out nLength);
			if (nLength < 0) {
				// normalize selection range
				nLength = -nLength;
				PositionHelper.SplitPosition(nPosition, out lPositionId, out sPositionOffset);
				sPositionOffset = (short)(sPositionOffset - nLength);
				nPosition = PositionHelper.CombinePosition(lPositionId, sPositionOffset);
			}
			PositionHelper.SplitPosition(nPosition, out lPositionId, out sPositionOffset);
		}

		/// <inheritdoc/>
		public string GetSelectedInstancePath(ISourcePosition sourcePosition, OnlineState onlineState) {
			// Each of these two methods computes both the type and the instance path and returns
			// only one of them.
			OnlineInstancePreselectionHelper.GetOnlinePreselection(sourcePosition, onlineState, out var stPreSelectedType, out var stInstancePath);
			return stInstancePath;
		}

		/// <inheritdoc/>
		public string GetSelectedType(ISourcePosition sourcePosition, OnlineState onlineState) {
			OnlineInstancePreselectionHelper.GetOnlinePreselection(sourcePosition, onlineState, out var stPreSelectedType, out _);
			return stPreSelectedType;
		}
	}
}
