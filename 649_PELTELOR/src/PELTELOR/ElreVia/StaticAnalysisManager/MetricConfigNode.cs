/*
 * Represents one metric as a leaf row of a four-column tree table and exposes its name, on/off
 * state and lower and upper limits to the view through GetValue and SetValue. The checkbox state
 * is kept in the node and copied back to the metric only by Save. Limit edits go straight to the
 * metric. Edits to the state or a limit raise the owning model's change event. Save, Print and
 * WriteXml write the current values as option keys, text lines and an XML element.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	public class MetricConfigNode : ITreeTableNode
	{
		/// <summary>
		/// These column indices must match the order in which the model adds its columns: name,
		/// active, lower limit, upper limit.
		/// </summary>
		public const int COLIDX_NAME = 0;
		public const int COLIDX_LOWERLIMIT = 2;
		public const int COLIDX_UPPERLIMIT = 3;
		public const int COLIDX_ACTIVE = 1;

		private MetricsConfigModel _model;
		private IStandardMetric _metric;
		/// <summary>
		/// Holds the pending checkbox state. It starts from metric.Active and then changes on its
		/// own until Save copies it back.
		/// </summary>
		private SeveralCheckedStates _state;

		public MetricConfigNode(MetricsConfigModel model, IStandardMetric metric)
		{
			this._model = model;
			this._metric = metric;
			if (metric.Active)
				_state = SeveralCheckedStates.Checked;
			else
				_state = SeveralCheckedStates.UnChecked;
		}

		#region ITreeTableNode Members

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					return _metric.Name;
				case COLIDX_ACTIVE:
					return this._state;
				case COLIDX_LOWERLIMIT:
					return _metric.LowerLimit;
				case COLIDX_UPPERLIMIT:
					return _metric.UpperLimit;
				default:
					throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					break; // set value should never be called for the name, because editing the name is not permitted.

				case COLIDX_ACTIVE:
					// The value must be a SeveralCheckedStates. Only the node's state changes
					// here, and the metric's Active flag stays as it was until Save.
					this.State = (SeveralCheckedStates)value;
					this._model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
					break;

				case COLIDX_LOWERLIMIT:
					// The value must be a string, or the cast throws. If the metric rejects the
					// limit, an error message is shown, but the change event is still raised so
					// the view rereads the stored limit.
					string tempStr = ((string)value).Trim();
					if (false == this._metric.SetLowerLimit(tempStr))
						APEnvironment.MessageService.Error(Strings.InvalidValue, Common.STATIC_ANALYSIS_MESSAGE_KEY);
					this._model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
					break;

				case COLIDX_UPPERLIMIT:
					tempStr = ((string)value).Trim();
					if (false == this._metric.SetUpperLimit(tempStr))
						APEnvironment.MessageService.Error(Strings.InvalidValue, Common.STATIC_ANALYSIS_MESSAGE_KEY);
					this._model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
					break;

				default:
					throw new System.InvalidOperationException("Cannot modify the cells of this node.");
			}
		}

		/// <summary>
		/// This is a leaf row, so the parent and child members all report no parent and no
		/// children.
		/// </summary>
		public ITreeTableNode Parent
		{
			get 
			{
				return null;
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Matches the editable flags passed to AddColumn, where every column except the name
			// is editable.
			if (nColumnIndex == MetricConfigNode.COLIDX_ACTIVE || nColumnIndex == MetricConfigNode.COLIDX_LOWERLIMIT || nColumnIndex == MetricConfigNode.COLIDX_UPPERLIMIT)
				return true;
			return false;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
		#endregion

		public SeveralCheckedStates State
		{
			get { return _state; }
			set { _state = value; }
		}

		public IStandardMetric GetMetric()
		{
			return this._metric;
		}

		public void Save(IOptionKey key)
		{
			// Only Checked or UnChecked changes the metric, and any other state leaves Active
			// unchanged. This copy has to happen before Active is written below.
			if (_state == SeveralCheckedStates.UnChecked)
				_metric.Active = false;
			else if (_state == SeveralCheckedStates.Checked)
				_metric.Active = true;

			// Each metric gets its own subkey named after its Guid, so metrics do not overwrite
			// each other. The metric then stores any further values of its own.
			IOptionKey subKey = key.CreateSubKey(_metric.MetricGuid.ToString());
			subKey[OptionsHelper.KEY_ACITVE] = _metric.Active;
			subKey[OptionsHelper.KEY_LOWERLIMIT] = _metric.LowerLimit;
			subKey[OptionsHelper.KEY_UPPERLIMIT] = _metric.UpperLimit;
			_metric.Store(subKey);
		}

		public void Print(List<string> stlLines)
		{
			string nodes = "Off";
			if (_state == SeveralCheckedStates.Checked)
				nodes = "On";

			string lowLimit = _metric.LowerLimit;
			if (string.IsNullOrEmpty(lowLimit))
				lowLimit = "--";

			string upLimit = _metric.UpperLimit;
			if (string.IsNullOrEmpty(upLimit))
				upLimit = "--";

			// For example, an active metric with lower limit 10 and no upper limit prints "Name:
			// On (10, --)". Any state other than Checked prints Off.
			string str1 = _metric.Name + ": " + nodes + " (" + lowLimit + ", " + upLimit + ")";

			stlLines.Add(str1);
		}

		public void WriteXml(XmlTextWriter xmlWriter)
		{
			// Activated comes from the node's state, so unsaved checkbox changes show up in the
			// XML. The metric writes its own content inside the Metric element before the element
			// is closed.
			bool bActive = this._state == SeveralCheckedStates.Checked;
			xmlWriter.WriteStartElement("Metric");
			xmlWriter.WriteAttributeString("Name", this._metric.Name);
			xmlWriter.WriteAttributeString("Guid", this._metric.MetricGuid.ToString());
			xmlWriter.WriteAttributeString("Activated", bActive ? "TRUE" : "FALSE");
			xmlWriter.WriteAttributeString("LowerLimit", this._metric.LowerLimit);
			xmlWriter.WriteAttributeString("UpperLimit", this._metric.UpperLimit);

			this._metric.WriteXml(xmlWriter);
			xmlWriter.WriteEndElement();
		}
	}
}
