/*
 * Represents one mapping row as a leaf node holding a source library name and a target, where a
 * null target means the source is ignored. The node never changes its own fields: SetValue passes
 * the new value to the owning MappingModel, which replaces this node with a new one.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	class MappingNode : ITreeTableNode
	{
		public MappingNode(MappingModel model, String stSource, String stTarget)
		{
			if (model == null)
				throw new ArgumentNullException("model");
			if (stSource == null)
				throw new ArgumentNullException("stSource");

			_model = model;
			_stSource = stSource;
			_stTarget = stTarget;
		}

		public String Source
		{
			get { return _stSource; }
		}

		public String Target
		{
			get { return _stTarget; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case MappingModel.COLIDX_SOURCE:
					return _stSource;
				case MappingModel.COLIDX_TARGET:
					// A null target is shown as the "$ignore$" marker, which the target renderer
					// turns into localized text.
					return (_stTarget != null) ? _stTarget : "$ignore$";
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return true;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case MappingModel.COLIDX_SOURCE:
					_model.SetMappingSource(this, (String)value);
					break;
				case MappingModel.COLIDX_TARGET:
					// The marker returned by the editor is turned back into null before the model
					// stores it.
					if ((String)value == "$ignore$") value = null;
					_model.SetMappingTarget(this, (String)value);
					break;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		private MappingModel _model;
		private String _stSource;
		private String _stTarget;
	}
}
