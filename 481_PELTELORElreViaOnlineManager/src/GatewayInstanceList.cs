using System;
using System.Collections.Generic;
using System.Collections;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Dictionary of Gateway objects
	/// </summary>
	[ TypeGuid("{61C43022-6463-41be-B9E0-7EF0D6EA1721}")]
	[StorageVersion("3.3.0.0")]
	class GatewayInstanceList : GenericObject2, IEnumerable
	{
		/// <summary>
		/// Gets/sets a gateway instance by its Guid.
		/// </summary>
		/// <remarks>
		/// If a gateway is set with a guid == Guid.Empty it is inserted in the Dictionary.
		/// </remarks>
		public GatewayInstance this[Guid guid]
		{
			get
			{
				GatewayInstance gd;
				_ldictGatewaysByGuid.TryGetValue(guid, out gd);
				return gd;
			}
			set
			{
				// The existing entry is removed first because Add throws on a duplicate key; the
				// net effect is replace-or-insert.
				GatewayInstance gdOld;
				if(_ldictGatewaysByGuid.TryGetValue(guid, out gdOld))
				{
					GatewayInstance gdNamed;
					if(gdOld != null && _ldictGateways.TryGetValue(gdOld.Name, out gdNamed) && gdNamed == gdOld)
						_ldictGateways.Remove(gdOld.Name);
					_ldictGatewaysByGuid.Remove(guid);
				}
				_ldictGatewaysByGuid.Add(guid, value);
				GatewayInstance gd = value;
				if(gd != null)
				{
					// The name index is kept in step with the guid index; a null value is stored
					// under the guid only.
					if(_ldictGateways.ContainsKey(gd.Name))
						_ldictGateways.Remove(gd.Name);
					_ldictGateways.Add(gd.Name, gd);
				}
				RaiseGatewaysChanged();
				// Subscribing on every set means a gateway assigned twice gets its handler
				// attached twice and raises the change event twice.
				if(value != null)
					value.GatewayChanged += OnGatewayChanged;
			}
		}

		/// <summary>
		/// Gets/sets a gateway instance by its name.
		/// </summary>
		public GatewayInstance this[string stName]
		{
			get
			{
				GatewayInstance gd;
				_ldictGateways.TryGetValue(stName, out gd);
				return gd;
			}
			set
			{
				if(_ldictGateways.ContainsKey(stName))
					_ldictGateways.Remove(stName);
				_ldictGateways.Add(stName, value);
				GatewayInstance gd = value;
				if(gd != null)
				{
					// The gateway's own guid is used here, so the stored key can differ from the
					// name given if the two disagree.
					if(_ldictGatewaysByGuid.ContainsKey(gd.GatewayGuid))
						_ldictGatewaysByGuid.Remove(gd.GatewayGuid);
					_ldictGatewaysByGuid.Add(gd.GatewayGuid, value);
				}
				RaiseGatewaysChanged();
				if(value != null)
					value.GatewayChanged += OnGatewayChanged;
			}
		}

		/// <summary>
		/// Removes a Gateway from the List. 
		/// </summary>
		/// <remarks>
		/// The list has to contain a Gateway with the given name.
		/// </remarks>
		public void Remove(string stName)
		{
			GatewayInstance gd;
			if(_ldictGateways.TryGetValue(stName, out gd))
			{
				_ldictGateways.Remove(stName);
				// The other index may lack the entry, so it is checked before removal; an unknown
				// name changes nothing and raises no event.
				if(gd != null && _ldictGatewaysByGuid.ContainsKey(gd.GatewayGuid))
					_ldictGatewaysByGuid.Remove(gd.GatewayGuid);
				// Unsubscribing stops a removed gateway from still raising this list's change
				// event.
				if(gd != null)
					gd.GatewayChanged -= OnGatewayChanged;
				RaiseGatewaysChanged();
			}
		}

		/// <summary>
		/// Removes a Gateway from the List. 
		/// </summary>
		/// <remarks>
		/// The list has to contain a Gateway with the given guid.
		/// </remarks>
		public void Remove(Guid guid)
		{
			GatewayInstance gd;
			if(_ldictGatewaysByGuid.TryGetValue(guid, out gd))
			{
				_ldictGatewaysByGuid.Remove(guid);
				if(gd != null && _ldictGateways.ContainsKey(gd.Name))
					_ldictGateways.Remove(gd.Name);
				if(gd != null)
					gd.GatewayChanged -= OnGatewayChanged;
				RaiseGatewaysChanged();
			}
		}

		/// <summary>
		/// Counts by guid after the compatibility check, so entries with a null value stored under
		/// a name only are not counted.
		/// </summary>
		public int Count
		{
			get
			{
				CompatibilityCheck();
				return _ldictGatewaysByGuid.Count;
			}
		}

		public IEnumerator GetEnumerator()
		{
			CompatibilityCheck();
			return _ldictGatewaysByGuid.Values.GetEnumerator();
		}

		/// <summary>
		/// Gets raised whenever a gateway was added or removed.
		/// </summary>
		public event EventHandler GatewaysChanged;
		private void RaiseGatewaysChanged()
		{
			if(GatewaysChanged != null)
				GatewaysChanged(this, new EventArgs());
		}

		private void OnGatewayChanged(object sender, EventArgs e)
		{
			RaiseGatewaysChanged();
		}

		[DefaultSerialization("List")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageIgnorable]
		private LDictionary<string, GatewayInstance> _ldictGateways = new LDictionary<string, GatewayInstance>();
		[DefaultSerialization("ListByGuid")]
		[StorageVersion("3.3.0.10")]
		[StorageSaveAsNonGenericCollection("3.3.0.10-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageIgnorable]
		private LDictionary<Guid, GatewayInstance> _ldictGatewaysByGuid = new LDictionary<Guid,GatewayInstance>();


		/// <summary>
		/// Compatibility check:
		/// fills an empty dictionary from the other one, if that one holds entries.
		/// </summary>
		private void CompatibilityCheck()
		{
			// Only one dictionary may hold entries after loading stored data, so the empty one is
			// rebuilt from the other before it is counted or enumerated.
			if(_ldictGatewaysByGuid.Count == 0 && _ldictGateways.Count > 0)
			{
				foreach(GatewayInstance gwInst in _ldictGateways.Values)
					if(gwInst != null)
						_ldictGatewaysByGuid.Add(gwInst.GatewayGuid, gwInst);
			}
			else if(_ldictGateways.Count == 0 && _ldictGatewaysByGuid.Count > 0)
				foreach(GatewayInstance gwInst in _ldictGatewaysByGuid.Values)
				{
					if(gwInst == null)
						continue;
					// Two gateways sharing a name leave only the last one under that name.
					if(_ldictGateways.ContainsKey(gwInst.Name))
						_ldictGateways.Remove(gwInst.Name);
					_ldictGateways.Add(gwInst.Name, gwInst);
				}
		}
	}
}
