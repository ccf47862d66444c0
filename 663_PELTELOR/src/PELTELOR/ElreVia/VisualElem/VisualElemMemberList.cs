/*
 * Holds a visual element's members in a serialized VisualElemMemberCollection and keeps an
 * unserialized Hashtable that maps each member Id to its member for quick lookup. Add and Insert
 * record the Id, give the member this list's owner and then invalidate the owner's description
 * tree. Removals drop the Id and invalidate in the same way. Until SetOwner attaches a
 * GenericVisualElem, new members get a null owner and invalidation does nothing.
 */
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.Controls;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{17E26CD1-BB9B-47fe-A3D5-18FCD63B9C96}")]
	[StorageVersion("3.3.0.0")]
	public class VisualElemMemberList : GenericObject2, IVisualElemMemberList
	{
		#region Member
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("VisualElemMemberList")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
		private VisualElemMemberCollection	_vecElemMemberList;

		private GenericVisualElem	_owner;
        private System.Collections.Hashtable m_htIdToElementMember = new System.Collections.Hashtable();
		#endregion

		#region Constructor
		public VisualElemMemberList()
		{
			_vecElemMemberList = new VisualElemMemberCollection();			
		}
		#endregion Constructor
				
		#region IVisualElemMemberList Member
		public int Count 
		{ 
			get { return _vecElemMemberList.Count; } 
		}

		public int Add(IVisualElemMember visualElemMember)
		{
            // Hashtable.Add throws on an Id that is already present before the list is changed, so
            // duplicate Ids are rejected. The cast below also requires the concrete
            // VisualElemMember type.
            m_htIdToElementMember.Add(visualElemMember.Id, visualElemMember);
			((VisualElemMember)visualElemMember).SetOwner(_owner);
			int nResult = _vecElemMemberList.Add(visualElemMember);
            InvalidateOwner();
			return nResult;
		}
		public void Insert(int nIndex, IVisualElemMember visualElemMember)
		{
            m_htIdToElementMember.Add(visualElemMember.Id, visualElemMember);
			((VisualElemMember)visualElemMember).SetOwner(_owner);
			_vecElemMemberList.Insert(nIndex, visualElemMember);
            InvalidateOwner();
		}

		public void Remove(IVisualElemMember visualElemMember)
		{
            Remove(visualElemMember, true);
		}
        /// <summary>
        /// Passing false removes the member without invalidating the owner's description tree.
        /// </summary>
        public void Remove(IVisualElemMember visualElemMember, bool bInvalidateOwner)
        {
            m_htIdToElementMember.Remove(visualElemMember.Id);
            _vecElemMemberList.Remove(visualElemMember);
            if (bInvalidateOwner == true)
                InvalidateOwner();
        }

		public void RemoveByTypeNodeId(long id)
		{
			// The loop walks backwards so that a removal does not shift entries not yet visited.
			// Every member with the Id is removed, and the owner is invalidated once, even when
			// nothing matched.
			for (int i = _vecElemMemberList.Count - 1; i >= 0; --i)
			{
				IVisualElemMember member = _vecElemMemberList[i];
				if (member.Id == id)
				{
					m_htIdToElementMember.Remove(member.Id);
					_vecElemMemberList.Remove(member);
				}
			}
            InvalidateOwner();
		}

		public IVisualElemMember GetVisualElemMember(int nIndex)
		{
			return (_vecElemMemberList[nIndex]);
		}
		/// <summary>
		/// The table is checked first. The linear scan covers members that are in the list but not
		/// in the table, for example after the serialized list is loaded without the table, or
		/// after the indexer setter replaces an entry.
		/// </summary>
		public IVisualElemMember GetVisualElemMemberByTypeNodeId(long id)
		{
            if (m_htIdToElementMember.ContainsKey(id))
            {
                return (IVisualElemMember)m_htIdToElementMember[id];
            }
			foreach (IVisualElemMember member in _vecElemMemberList)
			{
				if (member.Id == id)
                    return member;
			}
            return null;
		}

		public IVisualElemMember this[int nIndex]
		{
			get { return (_vecElemMemberList[nIndex]); }
			// Replaces the list entry and drops the old member's Id from the table, without adding
			// the new member to the table or setting the new member's owner.
			set
			{
				m_htIdToElementMember.Remove(_vecElemMemberList[nIndex].Id);
				_vecElemMemberList[nIndex] = value;
			}
		}

		/// <summary>
		/// Matching is by reference, so -1 is returned for an equal but different object.
		/// </summary>
		private int IndexOf(object visualElemMember)
		{
			for (int i=0; i<_vecElemMemberList.Count; ++i)
			{
				if (visualElemMember == _vecElemMemberList[i])
					return i;
			}
			return -1;
		}
		#endregion IVisualElemMemberList Member

		#region IEnumerable
		/// <summary>
		/// This enumerates the underlying collection directly.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return (_vecElemMemberList.GetEnumerator());
		}
		#endregion IEnumerable

		#region Internal Methodes
		//wird von GenericVisualElem wegen ContainingElement gesetzt
		internal void SetOwner(GenericVisualElem genericVisualElem)
		{
			Debug.Assert(genericVisualElem != null, "genericVisualElem != null");
			// The owner is stored for later Add and Insert calls and is also passed to every
			// member already in the list.
			_owner = genericVisualElem;
			for (int i=0;i<_vecElemMemberList.Count;++i)
			{
				((VisualElemMember)_vecElemMemberList[i]).SetOwner(genericVisualElem);
			}
		}

		private void InvalidateOwner()
		{
			if (_owner != null)
				_owner.InvalidateDescriptionTree();
		}
		#endregion
	}
}
