/*
 * Supplies a fixed editor context for visual elements handled by the multiplier. It holds only the
 * project handle and editor Guid given at construction, and reports null for the hotkeys provider,
 * hotkeys configuration, active style and target constraints.
 */
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier
{
	/// <summary>
	/// A IVisualElemEditiorContext implementing class for using VisualElems in the context of the Multiplier.
	/// </summary>
	internal class MultiplierEditorContext : IVisualElemEditiorContext
	{
		int _nProj;
		Guid _editorGuid;

		internal MultiplierEditorContext(int nProj, Guid editorGuid)
		{
			_nProj = nProj;
			_editorGuid = editorGuid;
		}

		public object AvailableHotkeysProvider
		{
			get { return null; }
		}

		public IVisualizationStyle CurrentlyActiveStyle
		{
			get { return null; }
		}

		public object HotkeysConfiguration
		{
			get { return null; }
		}

		public Guid ObjectGuid
		{
			get { return _editorGuid; }
		}

		public int ProjectHandle
		{
			get { return _nProj; }
		}

		public IVisualElemTargetConstraint[] TargetConstraints
		{
			// Returns null, not an empty array.
			get { return null; }
		}
	}
}
