/*
 * Remembers which fold regions are collapsed in each editor control and collapses them again when
 * the view reopens. Once all system instances exist, it waits for the engine's UIReady event, then
 * hooks the frame's ViewOpened and ViewClosing events. On closing, each SynEdControl in the view
 * is keyed by the editor's object GUID plus the child-index path to it. Its collapsed lines are
 * stored with a hash of its text, and reopening collapses them again only if the hash still
 * matches. Closing also prunes stored entries whose object no longer exists in the primary
 * project.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextEditorBase
{
	[SystemInterface("PELTELOR.ElreVia.TextEditorBase.IExpansionStateTracker")]
	[TypeGuid("{10E5EEAD-A6DB-428E-9265-EAF3D85613D3}")]
	public class ExpansionStateTracker : ISystemInstanceRequiresInitialization
	{
		#region ISystemInstanceRequiresInitialization Members

		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.Engine.UIReady += new EngineStateHandler(OnEngineUIReady);
		}

		#endregion

		#region EngineEvents

		private void OnEngineUIReady()
		{
			// If the frame isn't an IFrame4, no handlers are attached and fold state is never
			// saved or restored.
			IFrame4 frame = APEnvironment.Engine.Frame as IFrame4;
			if (frame != null)
			{
				frame.ViewOpened += new ViewEventHandler(OnViewOpened);
				frame.ViewClosing += new ViewCancelEventHandler(OnViewClosing);
			}
		}

		#endregion

		#region FrameEvents

		private void OnViewOpened(object sender, ViewEventArgs e)
		{
			foreach (KeyValuePair<string, Control> pair in FindSynEdControls(e.View))
			{
				// A malformed entry or a reflection failure deletes the stored entry, so it is not
				// retried on the next open.
				try
				{
					string expansionState = ProjectOptionsHelper.GetExpansionState(pair.Key);
					if (expansionState != null)
					{
						string[] expandedLines = expansionState.Split(';');
						int hash = int.Parse(expandedLines[0]);
						int textHash = Common.SynEdControl_GetText(pair.Value).GetHashCode();
						// If the text changed since closing, the hash differs and the stored lines
						// are left unused.
						if (hash == textHash)
						{
							object foldVisibilityManager = Common.Buffer_GetFoldVisibilityManager(Common.SynEdControl_GetBuffer(pair.Value));
							// The loop stops before index 0 because that slot holds the hash, not
							// a line.
							for (int i = expandedLines.Length - 1; i > 0; i--)
							{
								int line = int.Parse(expandedLines[i]);
								Common.FoldVisibilityManager_CollapseFold(foldVisibilityManager, line);
							}
						}
					}
				}
				catch { ProjectOptionsHelper.RemoveExpansionState(pair.Key); }
			}
		}

		private void OnViewClosing(object sender, ViewCancelEventArgs e)
		{
			foreach (KeyValuePair<string, Control> pair in FindSynEdControls(e.View))
			{
				object buffer = Common.SynEdControl_GetBuffer(pair.Value);
				object offsetManager = Common.Buffer_GetOffsetManager(buffer);

				if (buffer != null && offsetManager != null)
				{
					try
					{
						int lineCount = Common.Buffer_GetLineCount(buffer);

						List<int> collapsedLines = new List<int>();
						// Every zero-based line index from 0 to lineCount - 1 is probed through
						// reflection.
						for (int i = 0; i < lineCount; i++)
						{
							if (Common.OffsetManager_IsExplicitlyCollapsed(offsetManager, i))
							{
								collapsedLines.Add(i);
							}
						}

						int textHash = Common.SynEdControl_GetText(pair.Value).GetHashCode();
						List<string> expandedLines = new List<string>();
						expandedLines.Add(textHash.ToString(CultureInfo.InvariantCulture));
						foreach (int line in collapsedLines)
						{
							expandedLines.Add(line.ToString(CultureInfo.InvariantCulture));
						}

						// An entry is written even when nothing is collapsed; it then holds only
						// the hash.
						ProjectOptionsHelper.StoreExpansionState(pair.Key, string.Join(";", expandedLines.ToArray()));
					}
					catch { ProjectOptionsHelper.RemoveExpansionState(pair.Key); }
				}
			}

			foreach (string persistenceString in ProjectOptionsHelper.GetExpansionStatePersistenceStrings())
			{
				try
				{
					string[] parts = persistenceString.Split(';');
					// The first part of each key is the editor GUID placed there by
					// FindSynEdControls. A key that doesn't parse is removed by the catch.
					Guid objectGuid = new Guid(parts[0]);
					// When there is no primary project, nothing is pruned.
					if (APEnvironment.Engine.Projects.PrimaryProject != null &&
					    !APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid))
					{
						ProjectOptionsHelper.RemoveExpansionState(persistenceString);
					}
				}
				catch { ProjectOptionsHelper.RemoveExpansionState(persistenceString); }
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Views that aren't editor views, or that have no editor, yield an empty dictionary.
		/// </summary>
		private Dictionary<string, Control> FindSynEdControls(IView view)
		{
			Dictionary<string, Control> synEdControls = new Dictionary<string, Control>();

			IEditorView editorView = view as IEditorView;
			if (editorView != null && editorView.Editor != null)
			{
				List<string> persistenceString = new List<string>();
				persistenceString.Add(editorView.Editor.ObjectGuid.ToString());
				CollectSynEdControls(view.Control, persistenceString, synEdControls);
			}

			return synEdControls;
		}

		/// <summary>
		/// Walks the control tree depth-first. Each child index is pushed before the recursive call
		/// and popped after it, so the path list is back in its entry state on return. For example,
		/// Controls[1].Controls[0] gets the key "guid;1;0". The search stops at a SynEdControl and
		/// does not visit its children.
		/// </summary>
		private void CollectSynEdControls(Control control, List<string> persistenceString, Dictionary<string, Control> result)
		{
			if (control == null) return;

			if (control.GetType().FullName == "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
			{
				string key = string.Join(";", persistenceString.ToArray());
				result[key] = control;
			}
			else
			{
				for (int i = 0; i < control.Controls.Count; i++)
				{
					persistenceString.Add(i.ToString(CultureInfo.InvariantCulture));
					CollectSynEdControls(control.Controls[i], persistenceString, result);
					persistenceString.RemoveAt(persistenceString.Count - 1);
				}
			}
		}

		#endregion
	}
}
