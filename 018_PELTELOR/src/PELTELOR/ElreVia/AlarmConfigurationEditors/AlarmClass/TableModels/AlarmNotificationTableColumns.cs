/*
 * Maps notification table columns to action properties and back. The action column is fixed at 0,
 * and Initialize places the details and deactivation columns after the state transition columns.
 * Both lookups throw InvalidOperationException until Initialize has run.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels {
	using System;

	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// extension points of the notification table column definition
	/// </summary>
	[TypeGuid("{E7BE8F18-120D-4370-A6EA-F8D10E8AA4A3}")]
	internal sealed class AlarmNotificationTableColumns : IAlarmNotificationActionColumnLookup {
		internal const int COLIDX_ACTION = 0;
		internal const int COLIDX_DEACTIVATE = -1;
		/// <summary>
		/// The column of the action's notifiable, by the name the alarm class editor's controller checks it under: the
		/// action column.
		/// </summary>
		internal const int Notifiable = COLIDX_ACTION;

		private int _iColDeactivate;
		private int _iColDetails;

		private bool _bInitialized;

		public void Initialize(int iCountAlarmStateTransitions) {
			// With 3 transitions, details lands at 4 and deactivation at 5, and indexes 1 to 3 map
			// to no property here.
			_iColDetails = iCountAlarmStateTransitions + 1; 
			_iColDeactivate = iCountAlarmStateTransitions + 2; 
			// Initialize can be called again to place the columns for a new transition count.
			_bInitialized = true;
		}

		public int GetColumnIndex(AlarmNotificationActionProperty prop) {
			if (!_bInitialized) {
				throw new InvalidOperationException(
					"IAlarmNotificationActionColumnLookup: Call method Initialize before calling method GetColumnIndex");
			}

			int iColumnIndex = 0;
			switch (prop) {
				case AlarmNotificationActionProperty.Action: iColumnIndex = COLIDX_ACTION; break;
				case AlarmNotificationActionProperty.Details: iColumnIndex = _iColDetails; break;
				case AlarmNotificationActionProperty.Deactivation: iColumnIndex = _iColDeactivate; break;
				// Any other property has no column and yields -1.
				default: iColumnIndex = -1; break;
			}
			return iColumnIndex;
		}

		public AlarmNotificationActionProperty GetProperty(int iColumnIndex) {
			if (!_bInitialized) {
				throw new InvalidOperationException(
					"IAlarmNotificationActionColumnLookup: Call method Initialize before calling method GetProperty");
			}

			// An index that matches no column returns this default, the enum's zero value.
			AlarmNotificationActionProperty prop = default(AlarmNotificationActionProperty);
			// The checks run in this order, so if two indexes coincide, the earlier property wins.
			if (iColumnIndex == COLIDX_ACTION) {
				prop = AlarmNotificationActionProperty.Action; 
			} else if (iColumnIndex == _iColDetails) {
				prop = AlarmNotificationActionProperty.Details;
			} else if (iColumnIndex == _iColDeactivate) {
				prop = AlarmNotificationActionProperty.Deactivation;
			}
			return prop;
		}
	}
}
