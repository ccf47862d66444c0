using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	// Container of IHierarchicalPropertiesNodeBase's for the copy/paste mechanism.
	[TypeGuid("{D531C141-2ADC-4AB2-8611-C99E245E1D76}")]
	[StorageVersion("4.2.0.0")]
	public class HierarchicalClipboardData : GenericObject2
	{
		#region construction
		/// <summary>
		/// Parameterless constructor leaves _nodes null until storage assigns _dataToStore, so
		/// Nodes and the _dataToStore getter must not be used before that.
		/// </summary>
		public HierarchicalClipboardData()
			: base()
		{
		}

		public HierarchicalClipboardData(IHierarchicalPropertiesNodeBase[] nodes)
		{
			// Rejects a null array; individual null entries are not checked.
			nodes.NotNull("nodes");
			_nodes = nodes;
		}

		#endregion construction
		#region public properties

		/// <summary>
		/// Returns the internal array itself, so callers can change its elements.
		/// </summary>
		public IHierarchicalPropertiesNodeBase[] Nodes
		{
			get { return _nodes; }
		}
		#endregion public properties
		#region private fields

		// _dataToStore supports storage/OEM protection. The getter and setter have to be
		// in sync with _nodes; members of _nodes may not be set or removed. This ensures
		// that the _dataToStore array contains the same objects as the _nodes array.
		[DefaultSerialization(HierarchicalClipboardData.Keyword)]
		[StorageVersion("4.2.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private object[] _dataToStore
		{
			// Returns a fresh object[] copy so storage never holds the live _nodes array.
			get
			{
				object[] nodes = new object[_nodes.Length];
				Array.Copy(_nodes, nodes, _nodes.Length);
				return nodes;
			}
			set
			{
				// Rebuilds _nodes from stored data; Array.Copy throws if an element does not
				// implement IHierarchicalPropertiesNodeBase.
				_nodes = new IHierarchicalPropertiesNodeBase[value.Length];
				Array.Copy(value, _nodes, value.Length);
			}
		}
		#endregion private fields
		#region private & internal

		internal const string Keyword = "HierarchicalClipboardData";

		private IHierarchicalPropertiesNodeBase[] _nodes;

		#endregion private & internal
	}
}
