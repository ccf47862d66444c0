/*
 * Writes alarm records as raw numeric CSV fields (IDs, timestamps, state bytes, and typed values
 * as value/type pairs) without any text lookup or decoding. Each header string produces as many
 * columns as the matching value method, so header and rows line up. The alarm class column holds
 * the class's internal ID, which is remapped through the configuration's mapping for classes
 * without a parent object.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage.Commands
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.Core.Objects;
	using System;
	using System.Collections.Generic;
	using System.Text;

    //-------------------------------------------------------------------------

    internal sealed class CsvRawFileWriter : AbstractCsvFileWriter
    {
        //= constructor ----------------------------------------------------------
        internal CsvRawFileWriter(string stFilePath, string stDelimiter, IMetaObjectStub mosAppl) :
			base(stFilePath, stDelimiter, mosAppl)
		{
        }
        
		#region Properties
        protected override string AlarmHeaderString
        {
            get 
            {
				return "AlarmId";
            }
        }

        protected override string AlarmClassHeaderString
        {
            get 
            {
                return string.Format("ClassId{0}Priority", this._stDelimiter);
            }
        }

        protected override string AlarmGroupHeaderString
        {
            get 
            {
                return "GroupId";
            }
        }

        //= methods --------------------------------------------------------------
        protected override string GetTypedValueHeaderString(int iWhichTypedValue)
        {
            if (0 == iWhichTypedValue)
            {
                return string.Format("TValue{0}TType", this._stDelimiter);
            }
            else
            {
				// Two columns per latch variable, e.g. index 2 with ";" gives "LValue2;LType2".
				return string.Format("LValue{0}{1}LType{0}", iWhichTypedValue, this._stDelimiter);
            }
        }

        protected override string TimestampToString(long lTimestamp)
		{
			return lTimestamp.ToString();
		}

		/// <summary>
		/// Always two fields, with missing parts left empty: value 5 of type 3 gives "5;3", and
		/// null/null gives ";".
		/// </summary>
		protected override string TypedValueToString(ulong? ulValue, byte? byType)
        {
            StringBuilder sbRes = new StringBuilder();

            if (ulValue.HasValue)
            {
                sbRes.Append(ulValue.Value);
            }

            sbRes.Append(this._stDelimiter);

            if (byType.HasValue)
            {
                sbRes.Append(byType.Value);
            }

            return sbRes.ToString();
        }

		protected override string AlarmGroupToString(uint uiAlarmGroupID)
		{
			return uiAlarmGroupID.ToString();
		}

		protected override string AlarmToString(uint? uiAlarmGroupID, uint? uiAlarmID)
		{
			// The group ID is not used; only the alarm ID is written.
			if (uiAlarmID.HasValue)
            {
                return uiAlarmID.Value.ToString();
            }
			else
			{
				return string.Empty;
			}
		}

		protected override string StateToString(byte byState)
		{
			return byState.ToString();
		}

		protected override string AlarmClassToString(IAlarmClassObject alarmClass)
		{
			StringBuilder sbRes = new StringBuilder();

			// A class that is not an IAlarmClassObject2 gives an empty ID field.
			string stInternalId = this.DetermineInternalId(alarmClass as IAlarmClassObject2);
			sbRes.Append(stInternalId);
			
			sbRes.Append(this._stDelimiter);

			sbRes.Append(alarmClass.Priority.ToString());

			return sbRes.ToString();
		}

		/// <summary>
		/// Uses the class's InternalID. When the class has no parent object and a configuration is
		/// present, an entry for its qualified name in AlarmClassIdMapping takes precedence.
		/// </summary>
		private string DetermineInternalId(IAlarmClassObject2 alarmClass)
		{
			if (null == alarmClass)
			{
				return string.Empty;
			}

			uint uiInternalID = alarmClass.InternalID;

			//= support of external alarm configs
			if (Guid.Empty == alarmClass.MetaObject.ParentObjectGuid && null != this.AlarmConfigurationObject)
			{
				Dictionary<string, int> htMap = ((IAlarmConfigurationObject3)this.AlarmConfigurationObject).AlarmInstanceManager.AlarmClassIdMapping;
				if (null != htMap)
				{
					string stQALifl = AlarmConfigurationEditors.Common.Utils.GetQualifiedNameOfObject(alarmClass.MetaObject, this._mosAppl.ProjectHandle, this._mosAppl.ObjectGuid);
					if (htMap.ContainsKey(stQALifl))
					{
						uiInternalID = (uint) htMap[stQALifl];
					}
				}
			}

			return uiInternalID.ToString();
		}
		#endregion
    }
}
