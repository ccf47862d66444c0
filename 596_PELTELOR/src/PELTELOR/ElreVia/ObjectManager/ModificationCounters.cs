/*
 * Counts changes per object GUID. Increment starts an unseen GUID at 1 and adds 1 otherwise, and
 * the indexer reports 0 for GUIDs never incremented.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class ModificationCounters
	{
		private readonly Dictionary<Guid, int> _dict = new Dictionary<Guid, int>();

		public void Increment(Guid objectGuid)
		{
			int current;
			_dict[objectGuid] = _dict.TryGetValue(objectGuid, out current) ? current + 1 : 1;
		}

		public int this[Guid objectGuid]
		{
			get
			{
				int current;
				return _dict.TryGetValue(objectGuid, out current) ? current : 0;
			}
		}
	}
}
