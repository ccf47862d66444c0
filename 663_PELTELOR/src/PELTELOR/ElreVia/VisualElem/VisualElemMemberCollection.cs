/*
 * Keeps IVisualElemMember entries in a CollectionBase list, casting to and from the interface in
 * Add, Insert, Remove and the indexers.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{A4B83BEA-3742-489c-9FE8-D96D68DBA7AB}")]
	[StorageVersion("3.3.0.0")]
	public class VisualElemMemberCollection : CollectionBase, ICloneable
	{
		#region Constructor
		public VisualElemMemberCollection()
		{
		}
		#endregion Constructor

		#region Interface Methodes
		public int Add(IVisualElemMember visualElemMember)
		{
			return(List.Add(visualElemMember));
		}
		public void Insert(int nIndex, IVisualElemMember visualElemMember)
		{
			List.Insert(nIndex, visualElemMember);
		}

		public void Remove(IVisualElemMember visualElemMember)
		{
			List.Remove(visualElemMember);
		}

		public IVisualElemMember GetVisualElemMember(int nIndex)
		{
			return ((IVisualElemMember)List[nIndex]);
		}

		public IVisualElemMember this[int nIndex]
		{
			get { return((IVisualElemMember)List[nIndex]); }
			set { List[nIndex] = value; }
		}
		#endregion Interface Methodes

		#region ICloneable Member
		/// <summary>
		/// The copy is shallow: the new collection holds the same member objects, so a change to a
		/// member shows in both collections.
		/// </summary>
		public object Clone()
		{
			VisualElemMemberCollection newColl = new VisualElemMemberCollection();
			foreach(IVisualElemMember member in List)
				newColl.Add(member);
			return newColl;
		}
		#endregion
	}
}
