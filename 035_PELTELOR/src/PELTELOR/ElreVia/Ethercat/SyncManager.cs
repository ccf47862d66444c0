using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// This class is used to read the information about the sync managers of one slave device.
	/// </summary>
	public static class SyncManager
	{
		#region Sync manager attributes and methods

		/// <summary>
		/// Calculate the number of sync manager.
		/// </summary>
		/// <remarks>
		/// This property can be usefull if a coupler has more than two sync manager. If so these additional sync manager
		/// will be stored in the hardware parameter set and the count is to find there.
		/// </remarks>
		public static int GetNumberofSyncManagers(IConnector con)
		{
			if (con == null)
				return 0;

			// The count parameter at the base id is what marks a device as having extra sync
			// managers; without it the device reports none.
			if (con.HostParameterSet.Contains(ETCConstants.ETC_SYNCMANPARAADR) == false)
				return 0;

			string sValue = con.HostParameterSet.GetParameter(ETCConstants.ETC_SYNCMANPARAADR).Value;
			if (sValue.Length == 0)
				return 0;
			int nResult;
			// When the text cannot be parsed, TryParse leaves nResult at 0, so an unreadable count
			// reports no sync managers.
			int.TryParse(sValue, out nResult);
			return nResult;
		}

		internal static ETCStructSyncChannel[] GetSyncManagersFromDevice(IConnector con)
		{
			if (con == null)
				return new ETCStructSyncChannel[0];

			int nCount = GetNumberofSyncManagers(con);
			// With no channels, return an empty array so callers can iterate without a null check.
			if (nCount == 0)
				return new ETCStructSyncChannel[0];

			PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC oConv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			ETCStructSyncChannel[] arSync = new ETCStructSyncChannel[nCount];
			// Channel records follow the count parameter at consecutive ids, base+1 through
			// base+count, so channel i lands in slot i-1.
			for (uint i = 1; i <= nCount; i++)
			{
				IParameter param = con.HostParameterSet.GetParameter((uint)(ETCConstants.ETC_SYNCMANPARAADR + i));
				ETCStructSyncChannel syncCh = new ETCStructSyncChannel();
				if (param != null)
				{
					string sValue = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR].Value;
					ushort usValue;
					// usValue is reused for the length below, so each result is copied into the
					// record before the next conversion.
					ConvertHelper.ConvertToUInt16(oConv, sValue, out usValue);
					syncCh.uiPhysStartAdr = usValue;

					sValue = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_LENGTH].Value;
					ConvertHelper.ConvertToUInt16(oConv, sValue, out usValue);
					syncCh.uiLength = usValue;

					sValue = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE].Value;
					ConvertHelper.ConvertToByte(oConv, sValue, out syncCh.byFlagTypeDir);

					sValue = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT].Value;
					ConvertHelper.ConvertToByte(oConv, sValue, out syncCh.byFlagEvent);

					sValue = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL].Value;
					ConvertHelper.ConvertToByte(oConv, sValue, out syncCh.byFlagCtrl);

					sValue = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_TYPE].Value;
					ConvertHelper.ConvertToByte(oConv, sValue, out syncCh.byType);

					// Virtual and operational-only entries are optional; when absent these fields
					// keep the value set by the constructor.
					if(param.SubElements.Contains(ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL))
					{
					    sValue = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL].Value;
					    ConvertHelper.ConvertToByte(oConv, sValue, out syncCh.byVirtual);
					}

                    if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_SYNC_OPONLY))
                    {
                        sValue = param.SubElements[ETCConstants.ETC_PARAMETER_SYNC_OPONLY].Value;
                        ConvertHelper.ConvertToByte(oConv, sValue, out syncCh.byOpOnly);
                    }

					// The record is stored only when its parameter exists.
					arSync[i -1] = syncCh;
				}
			}
			return arSync;
		}

		#endregion
	}
}
