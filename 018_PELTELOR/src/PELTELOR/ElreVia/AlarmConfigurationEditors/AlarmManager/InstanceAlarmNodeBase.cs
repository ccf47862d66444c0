/*
 * Tree-table node that wraps one alarm instance for the alarm manager editor and maps it onto four
 * columns: variable instance, alarm group template, alarm group and the create-alarm flag. Reads
 * go through GetValue, which builds new adapter objects on each call from the instance and the
 * model's project handle and object guids. Edits passed to SetValue are not applied here; they are
 * forwarded to the model as a change event. The optional template list is fetched lazily from the
 * model and decides both whether the template cell is editable and which combo items are offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Commands;
using System.Diagnostics;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager
{
	public class InstanceAlarmNodeBase : ITreeTableNode
	{
		private readonly InstanceAlarmNodeBase _nodeParent;
		private readonly InstanceAlarmModel _model;
		private readonly IAlarmInstance _aii;

		private IEnumerable<IMetaObjectStub> _optionalAlarmGroupTemplates = null;

		private readonly List<InstanceAlarmNodeBase> _lstChildren = new List<InstanceAlarmNodeBase>();

		public InstanceAlarmNodeBase( InstanceAlarmModel model, IAlarmInstance aii )
		{
			_model = model;
			_aii = aii;
		}

		/// <summary>
		/// Returns an empty string when no instance is attached.
		/// </summary>
		protected string GetVariableInstance()
		{
			string sVar = "";

			if( _aii != null )
				sVar = _aii.VariableInstance;

			return sVar;
		}

		/// <summary>
		/// Example: template AGT1 in namespace Lib gives Lib.AGT1, and with a blank namespace just
		/// AGT1; if the template cannot be resolved, the stored template name is followed by the
		/// localized not-existing text in parentheses.
		/// </summary>
		protected string GetAlarmTemplateName()
		{
			if( _aii != null )
			{
				var agt = this._aii.GetAlarmGroupTemplate( _model.ProjectHandle, _model.ObjectGuid );
				if( agt != null && agt.MetaObject != null )
				{
					string sQualifiedName = agt.GetLibraryNameSpace(_model.ProjectHandle, _model.ApplicationObjectGuid);
					if( string.IsNullOrWhiteSpace(sQualifiedName) )
						return agt.MetaObject.Name;
					return sQualifiedName + "." + agt.MetaObject.Name;
				}
				else
					return _aii.AlarmGroupTemplateName + String.Format( " ({0})", Strings.NotExisting );
			}
			else
				return String.Empty;
		}

		/// <summary>
		/// Defaults to true when no instance is attached; the setters below do nothing in that
		/// case.
		/// </summary>
		protected bool GetCreateAlarm()
		{
			bool bCreateAlarm = true;
			if (_aii != null)
				bCreateAlarm = _aii.CreateAlarm;

			return bCreateAlarm;
		}

		protected void SetCreateAlarm(bool value)
		{
			if (_aii != null)
				_aii.CreateAlarm = value;
		}

		protected void SetAlarmGroupInstance (IAlarmGroupObject value)
		{
			if (_aii != null)
				_aii.SetAlarmGroupInstance (value);
		}

		/// <summary>
		/// Returns a collection of IComboBoxItems representing the optional alarm group
		/// templates that still exist in the project.
		/// </summary>
		public List<IconComboBoxItem> GetAlarmGroupTemplateCollection()
		{
			List<IconComboBoxItem> listIconComboBoxItems = new List<IconComboBoxItem>();
			foreach (IMetaObjectStub agtDescriptor in OptionalAlarmGroupTemplates)
			{
				// Stubs whose object no longer exists are skipped, so the result can be shorter
				// than OptionalAlarmGroupTemplates; each item shows the qualified name and carries
				// the template object itself.
				if (APEnvironment.ObjectMgr.ExistsObject(agtDescriptor.ProjectHandle, agtDescriptor.ObjectGuid))
				{
					var agt = (IAlarmGroupTemplateObject)APEnvironment.ObjectMgr.GetObjectToRead(agtDescriptor.ProjectHandle, agtDescriptor.ObjectGuid).Object;
					IconComboBoxItem item = new IconComboBoxItem(AlarmInstanceUtilities.GetAlarmGroupTemplateQualifiedName(agt, _aii, this._model.ProjectHandle,this._model.ApplicationObjectGuid), InstanceAlarmModel.DetermineAGTIcon(), agt);
					listIconComboBoxItems.Add(item);
				}
			}
			return listIconComboBoxItems;
		}

		public IEnumerable<IMetaObjectStub> OptionalAlarmGroupTemplates
		{
			get
			{
				// Cached after the first non-null result from the model; a null result is
				// requested again on each read, and the setter can replace or clear the cache.
				if (_optionalAlarmGroupTemplates == null)
					_optionalAlarmGroupTemplates = _model.GetOptionalAlarmGroupTemplates(this);
				return _optionalAlarmGroupTemplates;
			}
			set { _optionalAlarmGroupTemplates = value; }
		}

		internal bool HasMultipleAlarmGroupTemplates()
		{ 
			// Count() may walk the whole sequence; zero or one template means there is nothing to
			// choose between.
			if (OptionalAlarmGroupTemplates == null || OptionalAlarmGroupTemplates.Count() <= 1)
				return false;
			return true;
		}

		#region ITreeTableNode Member
		public bool HasChildren
		{
			get
			{
				return ChildCount > 0;
			}
		}

		public int ChildCount
		{
			get
			{
				return _lstChildren.Count;
			}
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _nodeParent;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _lstChildren[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return _lstChildren.IndexOf(node as InstanceAlarmNodeBase);
		}

		public object GetValue(int nColumnIndex)
		{
			// Fixed column order: 0 is the variable text, 1 the template adapter, 2 the group
			// adapter and 3 the create-alarm bool; any other index throws. A missing template or
			// group yields a not-existing or not-found adapter rather than null.
			switch (nColumnIndex)
			{
				case 0 : return GetVariableInstance();
				case 1 :
				{
						var temp = _aii.GetAlarmGroupTemplate(_model.ProjectHandle, _model.ObjectGuid);
						if (temp == null)
						{
								return new NotExistingAlarmGroupTemplateAdapter();
						}
						else
							return new DefaultAlarmGroupTemplateAdapter(temp, _aii,
									_model.ProjectHandle, _model.ObjectGuid, _model.ApplicationObjectGuid);
				}
				case 2 :
					// When the model reports no alarm groups at all, the instance is not queried
					// and the not-found adapter is returned.
					if( _model.ExistAlarmGroupes )
					{
						IAlarmGroupObject temp = _aii.GetAlarmGroupInstance( _model.ProjectHandle, _model.ObjectGuid );
						if( temp == null )
                            return new NotFoundAlarmGroupAdapter();
						else
							return new DefaultAlarmGroupAdapter( temp, _aii,
							 _model.ProjectHandle, _model.ObjectGuid );
					}
					else
						return new NotFoundAlarmGroupAdapter();
				case 3 : return GetCreateAlarm();
				default : throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0 : return false;
				// The template cell is editable only when at least two templates are available.
				case 1: return HasMultipleAlarmGroupTemplates();
                case 2 :
                case 3 : return true;
				default : throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}	

		public void SetValue(int nColumnIndex, object value)
		{
			// The node's own index is looked up in its own child list and passed on with the
			// column and value; column 0 is read-only and ignored.
			var index = GetIndex(this);
			switch (nColumnIndex)
			{
				case 0 : break;
				case 1 :
				case 2 :
				case 3 :
					// Columns 1 to 3 are not written on the instance here; the model receives the
					// change through RaiseInstanceAlarmChanged.
					_model.RaiseInstanceAlarmChanged(this, index, nColumnIndex, value);
					break;
				default : throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		#endregion

		#region Node Members

		public IAlarmInstance AlarmInstance { get { return _aii; } }

		public TreeTableModelEventArgs CreateEventArgs(InstanceAlarmNodeBase node)
		{
			Debug.Assert(node != null, @"node != null");
			if (node == null)
				throw new ArgumentNullException("node");
			// Nodes without a parent use the model's Sentinel as parent, and the index is looked
			// up there.
			ITreeTableNode parent = (node.Parent != null) ? node.Parent : _model.Sentinel;
			return new TreeTableModelEventArgs(
			  parent, parent.GetIndex(node), node);
		}

		/// <summary>
		/// Swaps two entries in place; both indices must be valid, or the list indexer throws.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			InstanceAlarmNodeBase node = _lstChildren[nIndex1];
			_lstChildren[nIndex1] = _lstChildren[nIndex2];
			_lstChildren[nIndex2] = node;
		}

		#endregion
	}
}
