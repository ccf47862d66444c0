using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	/// <summary>
	/// An undoable/redoable action to update the information inside the element configuration of a visual element
	/// to reference to "real" array variables.
	/// </summary>
	internal sealed class UpdateArrayConfigurationAction : IUndoableAction
	{
		/// <summary>
		/// Holds the element ID rather than the element, so undo and redo can look the element up
		/// again in the editor.
		/// </summary>
		private VisualEditor _editor;
		private int _nId;
		private List<IArrayConfigurationEntry> _originalConfiguredArrays;
		private List<IArrayConfigurationEntry> _configuredArraysWithEffectiveIndexAccess;

		/// <summary>
		/// Standard constructor.
		/// </summary>
		/// <param name="editor">The visual editor.</param>
		/// <param name="elem">The visual element.</param>
		/// <param name="configuredArrays">A list of array identifiers. Each entry contains the corresponding information about the array that will be checked for occurrence on the given
		/// visual element.</param>
		/// <param name="iIndex1stDim">The index of a possibly configured first dimension.</param>
		/// <param name="iIndex2ndDim">The index of a possibly configured second dimension.</param>
		internal UpdateArrayConfigurationAction(VisualEditor editor, IVisualElem elem, List<IArrayConfigurationEntry> configuredArrays, int iIndex1stDim, int iIndex2ndDim)
		{
			_editor = editor;
			_nId = editor.FindElementId(elem);
			_originalConfiguredArrays = configuredArrays;

			// Kept as clones so that the new values written for redo never overwrite the old
			// values kept for undo.
			_configuredArraysWithEffectiveIndexAccess = new List<IArrayConfigurationEntry>();
			IVisualElem5 elem5 = (IVisualElem5)elem;
			for (int i = 0; i < _originalConfiguredArrays.Count; i++)
			{
				IArrayConfigurationEntry cae = (IArrayConfigurationEntry)_originalConfiguredArrays[i].Clone();
				_configuredArraysWithEffectiveIndexAccess.Add(cae);

				string stCfgEntry = _originalConfiguredArrays[i].GetConfigurationEntry(elem5);
				// The old value is stored even when null or empty, so undo writes exactly what was
				// read.
				_originalConfiguredArrays[i].OldValue = stCfgEntry; // remember old value for "undo"
				// Empty entries get no new value, so redo writes the clone's default new value for
				// them.
				if (!string.IsNullOrEmpty(stCfgEntry))
				{					
					// modify "real" copy of visual element -> prepare for "do" and "redo"
					// (substitute placeholders with actual values)
					stCfgEntry = stCfgEntry.Replace("$FIRSTDIM$", iIndex1stDim.ToString());
					// Worked example: "arr[$FIRSTDIM$,$SECONDDIM$]" with indices 3 and 7 becomes
					// "arr[3,7]"; placeholders that are not present leave the text unchanged.
					stCfgEntry = stCfgEntry.Replace("$SECONDDIM$", iIndex2ndDim.ToString());
					_configuredArraysWithEffectiveIndexAccess[i].NewValue = stCfgEntry;
				}
			}
		}

		/// <summary>
		/// See <see cref="PELTELOR.ElreVia.Core.Objects.IAction.Description"/>.
		/// </summary>
		public string Description
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// See <see cref="PELTELOR.ElreVia.Core.Objects.IUndoableAction.Undo()"/>.
		/// </summary>
		public object Undo()
		{
			// Called before the lookup on every undo and redo; the element is fetched fresh by ID
			// each time.
			_editor.GetObjectToModify();
			IVisualElem5 elem5 = (IVisualElem5)_editor.FindElementById(_nId);
			for (int i = 0; i < _originalConfiguredArrays.Count; i++)
				_originalConfiguredArrays[i].SetConfigurationEntry(elem5, _originalConfiguredArrays[i].OldValue);
			// Redraws the element after all entries are written, so it updates only once.
			elem5.Update(VisualUpdateFlags.Visual);

			return elem5;
		}

		/// <summary>
		/// See <see cref="PELTELOR.ElreVia.Core.Objects.IUndoableAction.Redo()"/>.
		/// </summary>
		public object Redo()
		{
			_editor.GetObjectToModify();
			IVisualElem5 elem5 = (IVisualElem5)_editor.FindElementById(_nId);
			for (int i = 0; i < _configuredArraysWithEffectiveIndexAccess.Count; i++)
				_configuredArraysWithEffectiveIndexAccess[i].SetConfigurationEntry(elem5, _configuredArraysWithEffectiveIndexAccess[i].NewValue);
			elem5.Update(VisualUpdateFlags.Visual);

			return elem5;
		}

		/// <summary>
		/// See <see cref="PELTELOR.ElreVia.Core.Objects.IUndoableAction.Merge(IUndoableAction)"/>.
		/// </summary>
		public bool Merge(IUndoableAction action)
		{
			// Each update stays a separate undo step and is never combined with the one before.
			return false;
		}
	}
}
