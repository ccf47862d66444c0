using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	///     Knoten für das Netzwerk.
	/// </summary>
	public abstract class NetworkNode : ITreeTableNode
	{
		#region Implementation of ITreeTableNode

		/// <summary>
		///     Ändert oder gibt den Namen des Knotens.
		/// </summary>
		public abstract string Name { get; set; }

		/// <summary>
		///     Ändert oder gibt den Namen des Knotens, den der Benutzer eingegeben hat.
		/// </summary>
		public abstract string NewName { get; set; }

		/// <summary>
		///     Liefert einen String, der diesen Knoten eindeutig identifiziert.
		/// </summary>
		public abstract string GetNodeAddress();

		/// <summary>
		///     Einzeilige kurze Beschreibung des Knotens.
		/// </summary>
		public abstract string TreeString { get; }

		#endregion

		#region Public methods

		/// <summary>
		///     This method check if the node can be the parent node of the node given in the arguments
		/// </summary>
		public abstract bool CanAddChildNode(NetworkNode node);

		public abstract void FillPropertyTable(IDictionary dictionary);

		/// <summary>
		/// Implementations may return null when no update is started; callers must then skip
		/// EndUpdateOnlineState.
		/// </summary>
		public abstract IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state);
		public abstract OnlineState EndUpdateOnlineState(IAsyncResult asyncResult);

		public abstract NetworkNodeData GetNodeData();

		#endregion

		public virtual NodeResolverInfo ResolverInfo
		{
			get { return _nodeResolverInfo; }
			set { _nodeResolverInfo = value; }
		}

		public string GetBlockDriverAddress()
		{
			// Throws NullReferenceException if ResolverInfo was set to null; the default instance
			// is created with the node.
			if (_nodeResolverInfo.BlockDriver == BlockDriverType.TCP)
				return _nodeResolverInfo.IP.ToString() + ":" + Convert.ToString(_nodeResolverInfo.Port);
			else
				return GetNodeAddress();
		}

		#region ODC handling

		/// <summary>
		///     Fügt einen Knoten <paramref name="node" /> hinzu.
		/// </summary>
		/// <returns>
		///     Die Position von <paramref name="node" /> in der Ergebnisliste.
		/// </returns>
		/// <exception cref="ArgumentException">
		///     Fehler beim hinzufügen
		///     wenn <paramref name="node" /> nicht hinzugefügt werden darf
		/// </exception>
		public int AddChild(NetworkNode node)
		{
			// The subclass decides which child types are accepted, so this check is the only guard
			// on the tree's shape.
			if (CanAddChildNode(node) == false)
				throw new ArgumentException("Cannot add this node");
			// Parent is set before adding; the collection's Add return value is passed on as the
			// new index.
			node.Parent = this;
			return _children.Add(node);
		}

		/// <summary>
		///     Entferne einen Knoten.
		/// </summary>
		public virtual void RemoveChild(NetworkNode node)
		{
			_children.Remove(node);
			// Parent is cleared even when the node was not a child, so calling this with a foreign
			// node detaches it from its real parent.
			node.Parent = null;
		}

		/// <summary>
		///     Alle Knoten entfernen.
		/// </summary>
		public virtual void ClearChildren()
		{
			foreach (NetworkNode subNode in _children)
			{
				subNode.Parent = null;
			}
			_children.Clear();
		}

		/// <summary>
		///     Die Unterknoten als Array.
		/// </summary>
		public NetworkNode[] Children
		{
			// A fresh array on every read; changing it does not change the children.
			get
			{
				var arChildren = new NetworkNode[_children.Count];

				int i = 0;
				foreach (NetworkNode node in _children)
				{
					arChildren[i] = node;
					i++;
				}
				return arChildren;
			}
		}

		/// <summary>
		///     Prüfen, ob <paramref name="node" /> ein Unterknoten dieses Knotens ist.
		/// </summary>
		public bool HasChildNode(NetworkNode node)
		{
			return _children.Contains(node);
		}

		/// <summary>
		///     Status abfragen oder setzen.
		/// </summary>
		public OnlineState OnlineState
		{
			get { return _onlineState; }
			set { _onlineState = value; }
		}

		/// <summary>
		///     Abfragen, ob der Knoten Unterknoten hat. Siehe auch <see cref="ChildCount">ChildCount</see>.
		/// </summary>
		public bool HasChildren
		{
			get { return _children.Count > 0; }
		}

		/// <summary>
		///     Anzahl der Unterknoten.
		/// </summary>
		public int ChildCount
		{
			get { return _children.Count; }
		}

		#endregion

		#region ITreeTableNode Members

		/// <summary>
		///     Holt den Wert einer Spalte.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			// Only column 0 carries data, matching the renderer, which reads NetworkNodeData from
			// the cell.
			return (nColumnIndex == 0) ? GetNodeData() : null;
		}

		/// <summary>
		///     Setzt den Wert einer Spalte.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			// Nodes are read-only in the table, consistent with IsEditable always returning false.
			throw new InvalidOperationException("Cannot set the value of any column");
		}

		/// <summary>
		///     Sucht den Index eines Knoten.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			// Reference comparison; returns -1 if the node is not a direct child.
			for (int i = 0; i < ChildCount; i++)
			{
				if (node == GetChild(i))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		///     Wechselt die Position zweier Kind-Knoten.
		/// </summary>
		/// <param name="nIndex1">Der erste Index</param>
		/// <param name="nIndex2">Der zweite Index</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// Out-of-range indices throw from the collection indexer; equal indices leave the
			// order unchanged.
			NetworkNode nTmpSwap = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = nTmpSwap;
		}

		/// <summary>
		///     Holt einen Kind-Knoten.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		/// <summary>
		///     Entscheidet, ob für einen Knoten editiert werden darf.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		///     Elternknoten holen oder ändern.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		#endregion

		#region Member variables

		protected ITreeTableNode _parent;

		/// <summary>
		///     Status des Knotens.
		/// </summary>
		protected OnlineState _onlineState;

		/// <summary>
		///     List of child nodes.
		/// </summary>
		protected NetworkNodeCollection _children = new NetworkNodeCollection();

		/// <summary>
		///     Additional information to resolve address.
		/// </summary>
		protected NodeResolverInfo _nodeResolverInfo = new NodeResolverInfo();

		#endregion
	}

	/// <summary>
	///     Eigene Implementation von IAsyncResult für den Fall nachträglich zu erkennen,
	///     dass die Antwort für den Verbindungsaufbau fehlschlägt.
	/// </summary>
	class ConnectFailedAsyncRes : IAsyncResult
	{
		private readonly object _state;

		/// <summary>
		/// Returned when starting the connect threw, so EndUpdateOnlineState can report Offline
		/// without calling the gateway.
		/// </summary>
		internal ConnectFailedAsyncRes(Object state)
		{
			_state = state;
		}

		#region IAsyncResult Members

		public object AsyncState
		{
			get { return _state; }
		}

		/// <summary>
		/// Always complete and synchronous; a caller waiting on the handle returns at once.
		/// </summary>
		public bool CompletedSynchronously
		{
			get { return true; }
		}

		public System.Threading.WaitHandle AsyncWaitHandle
		{
			// Each read creates a new signalled event that is never disposed by this class.
			get { return new System.Threading.ManualResetEvent(true); }
		}

		public bool IsCompleted
		{
			get { return true; }
		}

		#endregion
	}
}
