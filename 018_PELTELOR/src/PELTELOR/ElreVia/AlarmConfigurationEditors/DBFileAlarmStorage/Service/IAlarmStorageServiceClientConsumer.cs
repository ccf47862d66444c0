/*
 * Callbacks that receive each field of an alarm read from the storage: timestamps, trigger value
 * and type, ids, state and latch variables, plus BeforeNewAlarm, AfterLastAlarm and Cleanup. The
 * derived interfaces add time offsets and string latch values.
 */
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Service
{
	/// <summary>
	/// Consumer methods called for every alarm read from the database.
	/// </summary>
	internal interface IAlarmStorageServiceClientConsumer
	{
		void TimestampLastRead(long lTimestamp);
		void TimestampActiveRead(long lTimestamp);
		void TimestampInactiveRead(long lTimestamp);
		void TimestampAcknowledgeRead(long lTimestamp);

		void TriggerValueRead(UInt64 ulValue);
		void TriggerTypeRead(byte byType);	

		void AlarmIDRead(UInt32 uiID);
		void AlarmGroupIDRead(UInt32 uiID);
		void StateRead(byte byState);

		/// <summary>
		/// Numeric latch value, given as a UInt64 together with a type byte.
		/// </summary>
		void LatchVarRead(Int32 iWhichLatchVariable, UInt64 ulValue, byte byType);
		void LatchVarCountRead(Int32 iCountLatchVariables);

		void BeforeNewAlarm();
		void AfterLastAlarm();

        void Cleanup();
    }

	internal interface IAlarmStorageServiceClientConsumer2 : IAlarmStorageServiceClientConsumer
	{
		void OffsetLastRead(int iOffset);
		void OffsetActiveRead(int iOffset);
		void OffsetInactiveRead(int iOffset);
		void OffsetAcknowledgeRead(int iOffset);
	}

	internal interface IAlarmStorageServiceClientConsumer3 : IAlarmStorageServiceClientConsumer2, IAlarmStorageServiceClientConsumer
	{
		/// <summary>
		/// Adds a string overload, so Consumer3 implementers provide both the UInt64 and the string
		/// form.
		/// </summary>
		void LatchVarRead(Int32 iWhichLatchVariable, string sValue, byte byType);
	}
}
