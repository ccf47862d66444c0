/*
 * Holds a single compared value as a leaf of the remote-alarms tree. Two leaves match when
 * object.Equals finds their values equal. For display, a value accepted in the modifications table
 * takes precedence over the stored one. AssignValue passes the new value to the delegate given at
 * construction, which writes it into the model, and then stores it locally.
 */
using System;

using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	internal class ValueDiffNode : AbstractRemoteAlarmsDiffNode, IDiffGenericNodeWithSimpleValue
	{
		private IDiffGenericModificationsTable _modificationsTable;
		private readonly AssignmentDelegate _delegate;
		/// <summary>
		/// Last assigned value; starts as the constructor value and changes only in AssignValue.
		/// </summary>
		private object _value;

		internal ValueDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value, AssignmentDelegate assignDelegate)
			: base(provider)
		{
			_modificationsTable = modificationsTable;
			_value = value;
			_delegate = assignDelegate;
		}

		#region IDiffGenericNode Members

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			ValueDiffNode other = other_ as ValueDiffNode;
			if (other == null) { return false; }
			// object.Equals handles nulls and types: null vs null is true, and boxed 3 vs boxed 3
			// is true, but boxed 3 vs boxed 3L is false.
			return object.Equals(_value, other._value);
		}

		public override string GetString()
		{
			object effectiveValue;
			// An accepted value overrides the stored one for display; for example, stored 4 with
			// accepted 6 shows "6".
			if (_modificationsTable.TryGetAcceptValue(this, out effectiveValue))
			{
				return GetString(effectiveValue);
			}
			return GetString(_value);
		}

		private string GetString(object effectiveValue)
		{
			// A null value shows as empty text.
			if (effectiveValue == null) { return ""; }
			return effectiveValue.ToString();
		}
		#endregion

		#region IDiffGenericNodeWithSimpleValue Members

		public void AssignValue(IObject modifiableObject, object value)
		{
			var remoteAlarmsObject = modifiableObject as IRemoteAlarmsObject;
			// The delegate runs before _value is overwritten and gets this node so it can climb to
			// its parents through the provider.
			_delegate(remoteAlarmsObject, this, value);
			_value = value;
		}

		public object Value
		{
			get { return _value; }
		}
		#endregion
	}
}
