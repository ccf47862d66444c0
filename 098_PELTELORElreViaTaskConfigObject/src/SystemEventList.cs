/*
 * A typed list of system events on CollectionBase: each member casts to and from ISystemEvent
 * around the untyped List that holds them, and kept events are found by name.
 */
using System.Collections;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
	/// <summary>
	/// The system event table of the old storage format; kept so that older task configurations load.
	/// </summary>
	public class SystemEventList : CollectionBase, ISystemEventList
	{
		public int Add(ISystemEvent sysEvent)
		{
			return List.Add(sysEvent);
		}

		public void AddRange(ISystemEventList list)
		{
			foreach (ISystemEvent sysEvent in list)
				List.Add(sysEvent);
		}

		public void Insert(int nIndex, ISystemEvent sysEvent)
		{
			List.Insert(nIndex, sysEvent);
		}

		public void Remove(ISystemEvent sysEvent)
		{
			List.Remove(sysEvent);
		}

		/// <summary>
		/// Linear search by exact, case-sensitive name; where names repeat the first match wins,
		/// and null comes back where none matches.
		/// </summary>
		public ISystemEvent FindEvent(string stName)
		{
			foreach (ISystemEvent sysEvent in List)
			{
				if (sysEvent.Name == stName)
					return sysEvent;
			}
			return null;
		}

		public ISystemEvent this[int nIndex]
		{
			get { return (ISystemEvent)List[nIndex]; }
			set { List[nIndex] = value; }
		}

		public ISystemEventList ShallowCopy()
		{
			SystemEventList list = new SystemEventList();
			// Copies the references through InnerList, so the new list shares the same event
			// objects rather than clones.
			list.InnerList.AddRange(List);
			return list;
		}
	}
}
