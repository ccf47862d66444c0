/*
 * Pairs an object Guid with an adapter in a holder whose values are set only in the constructor.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	internal class GuidList
	{
		private Guid _objectGuid;
		private readonly IAdapter _adapter;

		public GuidList(Guid objectGuid, IAdapter adapter)
		{
			_objectGuid = objectGuid;
			_adapter = adapter;
		}

		/// <summary>Implementation Guid</summary>
		public Guid ObjectGuid { get { return _objectGuid; } }

		/// <summary>Adapter</summary>
		public IAdapter Adapter { get { return _adapter; } }
	}
}
