/*
 * Polls the online state of gateway nodes without blocking. The list keeps one GatewayUpdateItem
 * per node in a Hashtable keyed by that node, and each UpdateOnlineState call advances that item
 * by one step. An item either starts an asynchronous query, at most once per second after the last
 * result, or writes a completed query's result to the node. Callers must keep calling to collect
 * results.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class GatewayUpdateItem
	{
		public GatewayUpdateItem(GatewayNetworkNode gatewayNode)
		{
			if (gatewayNode == null)
			{
				throw new ArgumentNullException("gatewayNode");
			}

			_gatewayNode = gatewayNode;
		}

		/// <summary>
		/// _nTimestamp starts at 0, so the first call queries at once. After a result at tick T,
		/// calls before T plus one second do nothing, and a null from BeginUpdateOnlineState marks
		/// the node Offline and restarts that wait.
		/// </summary>
		public void UpdateOnlineState()
		{
            Debug.Assert(_gatewayNode != null);

			if (_asyncResult == null)
			{
				// start an asynchronous request
				if (DateTime.Now.Ticks - _nTimestamp > TimeSpan.TicksPerSecond)
				{
					_asyncResult = _gatewayNode.BeginUpdateOnlineState(null, null);
					if (_asyncResult == null)
					{
						// no async operation was started, so it is offline.
						_nTimestamp = DateTime.Now.Ticks;
						_gatewayNode.OnlineState = OnlineState.Offline;
					}
				}
			}
			else
			{
				if (_asyncResult.IsCompleted)
				{
					// update the state
					_gatewayNode.OnlineState = _gatewayNode.EndUpdateOnlineState(_asyncResult);

					// reset async result
					_asyncResult = null;
					_nTimestamp = DateTime.Now.Ticks;
				}
			}
		}

		#region private

		private GatewayNetworkNode	_gatewayNode;
		private long				_nTimestamp;
		private IAsyncResult		_asyncResult;

		#endregion
	}

	class GatewayUpdateItemList
	{
		public void UpdateOnlineState(GatewayNetworkNode gatewayNode)
		{
			if (gatewayNode == null)
			{
				throw new ArgumentNullException("gatewayNode");
			}

			GatewayUpdateItem item;

			if (!_table.ContainsKey(gatewayNode))
			{
				item = new GatewayUpdateItem(gatewayNode);
				_table[gatewayNode] = item;
			}
			else
			{
				item = (GatewayUpdateItem)(_table[gatewayNode]);
			}

            Debug.Assert(item != null);
			item.UpdateOnlineState();
		}

		public void Remove(GatewayNetworkNode gatewayNode)
		{
			if (gatewayNode == null)
			{
				throw new ArgumentNullException("gatewayNode");
			}

			// Only tracked nodes are reset to DontKnow; untracked nodes are left unchanged.
			if (_table.ContainsKey(gatewayNode))
			{
				// reset state to dont know
				gatewayNode.OnlineState = OnlineState.DontKnow;

				// remove from list
				_table.Remove(gatewayNode);
			}
		}

		#region private

		private Hashtable	_table = new Hashtable();

		#endregion
	}

}
