/*
 * Stores explicit per-group grant and deny masks for one symbol set in two maps keyed by group
 * name, and SetPermissions writes both maps for the same key together. The rights grid reads these
 * masks through GetPermissions and changes them through SetPermissions. Groups reports the groups
 * whose granted mask is exactly View.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class SymbolDeviceRightsObject : IDeviceRightsObject3
	{
		/// <summary>
		/// Granted masks by group name, paired key for key with the denied map below whenever
		/// SetPermissions does the writing.
		/// </summary>
		public LDictionary<string, DevicePermissions> _explicitelyAllowedPermissions = new LDictionary<string, DevicePermissions>();
		public LDictionary<string, DevicePermissions> _explicitelyDeniedPermissions = new LDictionary<string, DevicePermissions>();

		public SymbolDeviceRightsObject(string name)
		{
			Name = name;
		}
		public DevicePermissions AvailablePermissions { get; set; } = DevicePermissions.View;

		public String Name { get; }

		public IDeviceRightsObject ParentObject { get; }

		public IDeviceRightsObject[] ChildObjects { get; }

		public bool GetPermissions(String stGroup, out DevicePermissions explicitelyGrantedPermissions, out DevicePermissions explicitelyDeniedPermissions)
		{
			if (stGroup == null)
				throw new ArgumentNullException("stGroup");

			// Values are returned only when both maps hold the group; otherwise both masks read as
			// 0. The result is false when the group has no explicit entry.
			if ((_explicitelyAllowedPermissions.ContainsKey(stGroup)) && (_explicitelyDeniedPermissions.ContainsKey(stGroup)))
			{
				explicitelyGrantedPermissions = _explicitelyAllowedPermissions[stGroup];
				explicitelyDeniedPermissions = _explicitelyDeniedPermissions[stGroup];
				return true;
			}
			explicitelyGrantedPermissions = 0;
			explicitelyDeniedPermissions = 0;
			return false;
		}

		public void SetPermissions(String stGroup, DevicePermissions explicitelyGrantedPermissions, DevicePermissions explicitelyDeniedPermissions)
		{
			if (stGroup == null)
				throw new ArgumentNullException("stGroup");
			// Indexer assignment adds or overwrites, so calling again for the same group replaces
			// both masks instead of merging bits into them.
			_explicitelyAllowedPermissions[stGroup] = explicitelyGrantedPermissions;
			_explicitelyDeniedPermissions[stGroup] = explicitelyDeniedPermissions;
		}

		public string[] Groups
		{
			get
			{
				List<string> list = new List<string>();

				foreach (KeyValuePair<string, DevicePermissions> entry in _explicitelyAllowedPermissions)
				{
					// Exact equality, not a flag test: a group granted View plus any other bit is
					// left out, and the denied map is not consulted.
					if (entry.Value == DevicePermissions.View)
					{
						list.Add(entry.Key);
					}
				}

				return list.ToArray();
			}
		}

		public uint ID { get; set; }

		public string ApplicationName { get; set; }
	}
}
