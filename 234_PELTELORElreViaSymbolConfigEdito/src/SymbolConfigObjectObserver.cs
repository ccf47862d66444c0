/*
 * Watches the object manager for symbol configuration objects being added or removed, and tells
 * registered consumers the new count of such objects under the affected PLC device. Additions
 * notify at once. Removals take two steps: the removing event records the object's device while
 * the object still exists, and the removed event then uses that record to notify. Nothing is
 * observed until OnAllSystemInstancesAvailable attaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	[TypeGuid("{bbbbbbbb-99ee-45fa-8e0b-add1fd592866}")]
	[SystemInterface("PELTELOR.ElreVia.SymbolConfigEditor.SymbolConfigObjectObserver")]
	public class SymbolConfigObjectObserver : ISystemInstanceRequiresInitialization
	{
		#region ISystemInstanceRequiresInitialization Members
		public void OnAllSystemInstancesAvailable()
		{
			// Until these handlers are attached, no object events reach the observer, so consumers
			// receive no notifications.
			APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoving += OnObjectRemoving;
			APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
		}
		#endregion

		internal void RegisterConsumer(ISymbolConfigObjectObserverConsumer listener)
		{
			_consumers.Add(listener);
		}

		internal void UnregisterConsumer(ISymbolConfigObjectObserverConsumer listener)
		{
			_consumers.Remove(listener);
		}

		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			var mo = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			if (!typeof(ISymbolConfigObject).IsAssignableFrom(mo.ObjectType))
				return;

			// Objects that do not resolve to a PLC device are ignored, since there is no device
			// whose count could change.
			var device = APEnvironment.DeviceMgr.GetPlcDevice(e.ProjectHandle, mo.ObjectGuid);

			if (device == null)
				return;

			NotifyRegisteredConsumers(e.ProjectHandle, device.ObjectGuid);
		}

		private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			var mo = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			if (mo == null)
				return;

			if (!typeof(ISymbolConfigObject).IsAssignableFrom(mo.ObjectType))
				return;

			var device = APEnvironment.DeviceMgr.GetPlcDevice(e.ProjectHandle, mo.ObjectGuid);

			if (device == null)
				return;

			// The device is captured now, while the object still exists, so the removed event can
			// still name it. A repeated removing event for the same object overwrites the earlier
			// entry.
			_htObjectsToRemove[mo.ObjectGuid] = new ObjectToRemove(e.ProjectHandle, mo.ObjectGuid, device.ObjectGuid);
		}

		private class ObjectToRemove 
		{ 
			internal ObjectToRemove(int iProjectHandle, Guid objectGuid, Guid deviceGuid)
			{
				ProjectHandle = iProjectHandle;
				ObjectGuid = objectGuid;
				DeviceGuid = deviceGuid;
			}
			
			internal Guid ObjectGuid { get; private set; }
			internal Guid DeviceGuid { get; private set; }	
			internal int ProjectHandle { get; private set; }
		}

		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			Guid gdObject = e.MetaObject.ObjectGuid;
			ObjectToRemove objToRemove;

			// Only removals recorded by OnObjectRemoving notify. The entry is dropped after
			// notifying, so a later event for the same guid does not reuse it.
			if (_htObjectsToRemove.TryGetValue(e.MetaObject.ObjectGuid, out objToRemove))
			{
				NotifyRegisteredConsumers(e.MetaObject.ProjectHandle, objToRemove.DeviceGuid);
				_htObjectsToRemove.Remove(gdObject);
			}
		}

		private void NotifyRegisteredConsumers(int iProjectHandle, Guid gdDevice)
		{
			// With no consumers, the count query is skipped entirely.
			if (!_consumers.Any()) return;
			
			// The count is computed once and the same value is passed to every consumer.
			ushort usCount = GetCountNumberOfSymbolConfigObjectsOfDevice(iProjectHandle, gdDevice);

			foreach (var c in _consumers)
			{
				c.NumberOfSymbolConfigObjectsChanged(gdDevice, usCount);
			}
		}

		/// <summary>
		/// Returns 0 if the device no longer exists. Otherwise it counts the project's symbol
		/// configuration stubs for which HasParent reports the device. The ushort cast wraps large
		/// counts: 65536 becomes 0.
		/// </summary>
		internal ushort GetCountNumberOfSymbolConfigObjectsOfDevice(int iProjectHandle, Guid gdDevice)
		{
			if (!APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdDevice))
				return 0;

			var mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdDevice);
			return (ushort)APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(iProjectHandle, typeof(ISymbolConfigObject)).Count(
				sco => APEnvironment.ObjectMgrUtilities.HasParent(sco, mosDevice));
		}

		private readonly List<ISymbolConfigObjectObserverConsumer> _consumers = new List<ISymbolConfigObjectObserverConsumer>();
		/// <summary>
		/// Holds pending removals keyed by object guid, from the removing event until the matching
		/// removed event.
		/// </summary>
		private readonly Dictionary<Guid, ObjectToRemove> _htObjectsToRemove = new Dictionary<Guid, ObjectToRemove>();
	}
}
