namespace _3S.ElreVia.Safety.NetVar
{
	using System;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core.Objects;
	using _3S.ElreVia.SafetyEditor;
	using PELTELOR.ElreVia.DeviceObject;

	public class ModuleIdManager
	{
		ICollection<UInt32> _liIdentifications = null;

		public ModuleIdManager(IMetaObject meta)
		{
			_liIdentifications = APEnvironment.DeviceManager.GetLogicalIdentifications(meta.ProjectHandle,
				 meta.ObjectGuid);
		}

		/// <summary>
		/// Returns the smallest id from 1 upward that is not already in use, or 0 if none is free.
		/// The search is linear and calls Contains for each candidate.
		/// </summary>
		public static uint GetUniqueIdentification(ICollection<uint> liIdentifications)
		{
			uint uiFoundIdentification = 0;
			//start at 1, because 0 stands for 'communication to device not present' == 'No module ID'
			for (uint uiIdentIndex = 1; uiIdentIndex < UInt32.MaxValue; uiIdentIndex++)
			{
				if (!liIdentifications.Contains(uiIdentIndex))
				{
					uiFoundIdentification = uiIdentIndex;
					break;
				}
			}
			return uiFoundIdentification;
		}

		public uint GetUniqueIdentification()
		{
			return GetUniqueIdentification(_liIdentifications);
		}

		public static uint GetNewModuleIdRange(IMetaObject meta)
		{
			ICollection<uint> allIDs = APEnvironment.DeviceManager.GetLogicalIdentifications(meta.ProjectHandle,
				meta.ObjectGuid);
			return GetNextModuleId(allIDs);
		}

		/// <summary>
		/// Unlike GetUniqueIdentification, this does not fill gaps; it returns the highest id plus
		/// one. An empty collection gives 1.
		/// </summary>
		public static uint GetNextModuleId(ICollection<uint> liIdentifications)
		{
			if (liIdentifications.Count == 0)
			{
				return 1;
			}
			else
			{
				List<uint> liNewIdentification = new List<uint>(liIdentifications); //do not change the list for show slot 'communication to device not present' inside of configuration dialog
				liNewIdentification.Sort();
				uint uiMaxID = liNewIdentification[liNewIdentification.Count - 1];
				// If the highest id is within 21 of UInt32.MaxValue, it returns 0 so the addition
				// cannot overflow.
				if (uiMaxID > (0xFFffFFff - 21))
				{
					return 0;//communication to device not present
				}
				else
				{
					return liNewIdentification[liNewIdentification.Count - 1] + 1;
				}
			}
		}
	}
}
