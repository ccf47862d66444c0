/*
 * Holds Connection elements. CreateChild builds an LXDConnection for each "Connection" tag during
 * reading. SortConnections reorders the child list in place, and Connections returns them as a new
 * list in whatever order the children currently have, so it reflects any earlier sort.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	/// <summary>
	/// This class lists Connections.
	/// </summary>
	public class LXDConnectionList : LXDElement
	{
		public const string LXD_CONNECTIONLIST			= "ConnectionList";

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDConnection))
			{
				return true;
			}
			return false;
		}

		public LXDConnectionList(LXDElement parentLXDElement) : base (parentLXDElement)
  		{
			_elementName = LXD_CONNECTIONLIST;  // tag name is "ConnectionList"
		}

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement child;
			if(childElementName == LXDConnection.LXD_CONNECTION)
			{
				child = new LXDConnection(this);
			}
			else
			{
				child = base.CreateChild(childElementName);
			}
			return child;
		}
		/// <summary>
		/// Sorts _childList in place with List.Sort, which is not stable. Connections with equal
		/// Source and Destination may therefore swap places.
		/// </summary>
		public void SortConnections()
		{
			LXDConnectionComparer comparer = new LXDConnectionComparer();
			_childList.Sort(comparer);
		}
		internal class LXDConnectionComparer :IComparer<LXDElement>
		{
			/// <summary>
			/// Orders by Source using string.CompareTo, which is culture-sensitive, and falls back
			/// to Destination only on a tie. For example, A→X sorts before B→A because Source
			/// decides first. Any pair in which either element is not an LXDConnection compares as
			/// equal.
			/// </summary>
			public int Compare(LXDElement x, LXDElement y)
			{
				LXDConnection connection1 = x as LXDConnection;
				LXDConnection connection2 = y as LXDConnection;
				if(connection1 != null && connection2 != null)
				{
					int comparessionresult = connection1.Source.CompareTo(connection2.Source);
					if(comparessionresult != 0)
					{
						return comparessionresult;
					}
					return connection1.Destination.CompareTo(connection2.Destination);
				}
				return 0;
			}
		}
		public ICollection<LXDConnection> Connections
		{
			get
			{
				// Capacity is reserved for all children, since normally every child is a
				// connection.
				List<LXDConnection> connections = new List<LXDConnection>(_childList.Count);
				foreach(LXDElement child in _childList)
				{
					LXDConnection connection = child as LXDConnection;
					if(connection != null)
					{
						connections.Add(connection);
					}
				}
				return connections;
			}
		}
	}
}
