/*
 * Base for actions that edit one alarm group. ModifyObject fetches the object for modification and
 * runs the delegate only if the object is an IAlarmGroupObject4. It then always hands the object
 * back.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
	internal abstract class AbstractAlarmGroupModifyingAction
	{
		private readonly int _iProjectHandle;
		private readonly Guid _gdAlarmGroup;

		protected AbstractAlarmGroupModifyingAction( int iProjectHandle, Guid gdAlarmGroup )
		{
			this._iProjectHandle = iProjectHandle;
			this._gdAlarmGroup = gdAlarmGroup;
		}

		protected void ModifyObject( GenericAlarmGroupModifyingAction action )
		{
			IMetaObject obj = null;
			bool isToModify = false;
			try
			{
				obj = APEnvironment.ObjectMgr.GetObjectToModify( _iProjectHandle, _gdAlarmGroup );

				var alarm = obj.Object as IAlarmGroupObject4;
				if( alarm != null )
					action( alarm );

				isToModify = obj.IsToModify;
			}
			finally
			{
				// This runs even if the delegate throws, and isToModify then stays false.
				if( obj != null )
					APEnvironment.ObjectMgr.SetObject( obj, isToModify, this );
			}
		}

		public bool Merge( IUndoableAction action )
		{
			return false;
		}
	}
}
