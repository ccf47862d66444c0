/*
 * Sort comparer for alarm manager nodes on one column. It compares the text of each node's
 * GetValue result for that column, and when ascending is false it negates the result to give
 * descending order.
 */
using System.Collections;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Table
{
	internal sealed class AlarmInstanceColumnComparer : IComparer
	{
		private readonly int _iColumn;
		private readonly bool _bAscending;

		internal AlarmInstanceColumnComparer(int iColumnIndex, bool bAscending)
		{
			_iColumn = iColumnIndex;
			_bAscending = bAscending;
		}

		#region IComparer Member

		public int Compare(object x, object y)
		{
			InstanceAlarmNodeBase iateX = (InstanceAlarmNodeBase)x;
			InstanceAlarmNodeBase iateY = (InstanceAlarmNodeBase)y;
			int iCompared = 0;
			string sCompareTo = null;

			// Column 0 compares variable strings, columns 1 and 2 the adapters' Name, and column 3
			// the bool as text, so False sorts before True; any other column index leaves every
			// pair equal.
			switch( _iColumn )
			{
				case 0 :
					string sVariableInstanceX = (string)iateX.GetValue( _iColumn );
					sCompareTo = (string)iateY.GetValue( _iColumn );
					iCompared = sVariableInstanceX.CompareTo( sCompareTo );
					break;
				case 1 :
				case 2 :
					string alarmGroupX = ((IAlarmGroupAdapter)iateX.GetValue(_iColumn)).Name;
					sCompareTo = ((IAlarmGroupAdapter)iateY.GetValue(_iColumn)).Name;
					iCompared = alarmGroupX.CompareTo( sCompareTo );
					break;
				case 3 :
				    string sAlarmState = iateX.GetValue( _iColumn ).ToString();
					sCompareTo = iateY.GetValue( _iColumn ).ToString();
					iCompared = sAlarmState.CompareTo( sCompareTo );
					break;
			} // end switch

			if( false == _bAscending )
				iCompared *= -1;

			return iCompared;
		}

		#endregion
	}
}
