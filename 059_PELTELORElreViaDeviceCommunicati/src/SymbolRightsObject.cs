/*
 * Plain data holder that pairs a symbol set and an application name with a list of permission
 * strings.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class SymbolRightsObject
	{
		public string SymbolSetName { get; set; }

		public string ApplicationName { get; set; }

		public List<string> DevicePermissionses { get; set; }
	}
}
