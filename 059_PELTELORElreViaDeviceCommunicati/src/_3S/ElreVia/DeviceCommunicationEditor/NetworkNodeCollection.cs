namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	using System;
	using System.Collections;
	using PELTELOR.ElreVia.Core;

	/// <summary>
	/// NetworkNodeCollection is a collection used to store network nodes.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{CBD48939-77B2-46de-95E8-F025DA94A420}")]
	[StorageVersion("3.3.0.0")]
	public class NetworkNodeCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Indexer to access nodes through their indices.
		/// </summary>
		/// <param name="nIndex">The index of a node.</param>
		public NetworkNode this[int nIndex]
		{
			get
			{
				return (NetworkNode)List[nIndex];
			}
			// Assigning through the indexer, like Insert, bypasses the name ordering that Add
			// keeps.
			set
			{
				List[nIndex] = value;
			}
		}

		/// <summary>
		/// Add a node.
		/// </summary>
		/// <param name="value">The node to add.</param>
		/// <returns>Node index.</returns>
		public int Add(NetworkNode value)
		{
			for (int i = 0; i < List.Count; i++)
			{
				// CompareTo is culture-sensitive, and a null Name on the new node throws when the
				// list is not empty.
				if (value.Name.CompareTo(this[i].Name) < 0)
				{
					List.Insert (i, value);
					return i;
				}
			}
			
			// Reached when the list is empty or no existing name is greater, so the node is
			// appended at the end.
			return List.Add(value);
		}

		/// <summary>
		/// Determine whether a specific node is in the node collection.
		/// </summary>
		/// <param name="value">Node to locate..</param>
		/// <returns>True if the node is found in the collection, otherwise false.</returns>
		public bool Contains(NetworkNode value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Returns the index of a node in the network node collection.
		/// </summary>
		/// <param name="value">Node to locate.</param>
		/// <returns>The collection index of the NetworkNode. If the node is not in the collection, -1 is returned</returns>
		public int IndexOf(NetworkNode value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts a network node into the network node collection.
		/// </summary>
		/// <param name="nIndex">The index of the node.</param>
		/// <param name="value">NetworkNode to insert in the collection.</param>
		public void Insert(int nIndex, NetworkNode value)
		{
			// The given index is used as is, so the caller must preserve name order if later Add
			// calls are to stay sorted.
			List.Insert(nIndex, value);
		}

		/// <summary>
		/// Remove a node.
		/// </summary>
		/// <param name="value">The node to remove.</param>
		public void Remove(NetworkNode value)
		{
			List.Remove(value);
		}
	}
}
