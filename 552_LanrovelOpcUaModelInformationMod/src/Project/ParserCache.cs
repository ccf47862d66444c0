/*
 * Detects changes to a node set's namespace URI list and recomputes the 1-based namespace index of
 * its first model, alongside a caller-supplied snapshot of base-model nodes. RefreshState returns
 * false after re-copying changed URIs, and true when they match the cached copy.
 */
using Lanrovel.OpcUaModel.InformationModel.InformationModel;
using OpcInformationModel;
using System.Collections.Generic;

namespace Lanrovel.OpcUaModel.InformationModel.Project
{
	internal class ParserCache
	{
		private readonly UANodeSet _nodeSet;
		private Dictionary<Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId, UaNodeModel> _baseModelNodes;
		private List<string> _namespaceUris;
		private int _mainModelNamespaceIndex;

		public ParserCache(UANodeSet nodeSet)
		{
			_nodeSet = nodeSet;
			// Starting empty makes the first RefreshState stale for any non-empty URI list; with
			// no URIs it returns true and the index stays 0.
			_namespaceUris = new List<string>();
		}

		public Dictionary<Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId, UaNodeModel> CachedBaseModelNodes => _baseModelNodes;
		public int MainModelNamespaceIndex => _mainModelNamespaceIndex;

		public void UpdateCachedNodes(IDictionary<Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId, UaNodeModel> nodes)
		{
			// Copies the entries, so later edits to the caller's dictionary do not reach the
			// cache.
			_baseModelNodes = new Dictionary<Lanrovel.OpcUaModel.InformationModel.InformationModel.NodeId, UaNodeModel>(nodes);
		}

		public bool RefreshState()
		{
			bool refreshed = true;
			if (_nodeSet.NamespaceUris.Length != _namespaceUris.Count)
			{
				refreshed = false;
			}
			else
			{
				for (int i = 0; i < _nodeSet.NamespaceUris.Length; ++i)
				{
					if (string.Compare(_nodeSet.NamespaceUris[i], _namespaceUris[i], System.StringComparison.InvariantCulture) != 0)
					{
						refreshed = false;
						break;
					}
				}
			}

			if (!refreshed)
			{
				_namespaceUris = new List<string>(_nodeSet.NamespaceUris);
				_mainModelNamespaceIndex = -1;
				for (int i = 0; i < _namespaceUris.Count; ++i)
				{
					if (string.Compare(_nodeSet.Models[0].ModelUri, _namespaceUris[i], System.StringComparison.InvariantCulture) == 0)
					{
						// A match at list position 0 yields 1; no match leaves -1.
						_mainModelNamespaceIndex = i + 1;
						break;
					}
				}
			}

			return refreshed;
		}
	}
}
