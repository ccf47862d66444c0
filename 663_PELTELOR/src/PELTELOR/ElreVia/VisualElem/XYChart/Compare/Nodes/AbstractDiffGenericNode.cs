/*
 * Provides the tree nodes behind an XY chart diff view, built on a base class that holds a content
 * provider, a title, an icon and a child list. The base class finds the packet to modify for a
 * given object through the provider chain. It also looks up curves and axes by index, with bounds
 * checks. Subclasses add an index through VirtualIndex. AxesRootNode applies lists of inserted and
 * deleted axis nodes to the target packet by copying or removing axes at each node's index.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections;
using PELTELOR.ElreVia.VisualElem.CommonObjects;


namespace PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes
{
	/// <summary>
	/// Base node. By default it has no value, never compares equal and has no list index, so only
	/// subclasses that override EqualsFlat, VirtualIndex or InsertAndDeleteFromList take part in
	/// matching or list edits.
	/// </summary>
	internal abstract class AbstractDiffGenericNode : IDiffGenericListNode
	{
		/// <summary>
		/// The provider a node was built from. Subclasses cast it to
		/// IXYChartPacketDiffContentProvider to reach the chart packet, and nodes that fail the
		/// cast do nothing when asked to modify.
		/// </summary>
		protected IDiffGenericContentProviderBase _provider;
		private LList<IDiffGenericNode> _children;
		protected string _stTitle;
		protected System.Drawing.Icon _icon;


		/// <summary>
		/// The child list is created here, and the titled constructor chains to this one, so
		/// ChildNodes and AddChild never see a null list.
		/// </summary>
		internal AbstractDiffGenericNode(IDiffGenericContentProviderBase provider)
		{
			_provider = provider;
			_children = new LList<IDiffGenericNode>();
		}

		internal AbstractDiffGenericNode(IDiffGenericContentProviderBase provider, string stTitle, System.Drawing.Icon icon) : this(provider)
		{
			_stTitle = stTitle;
			_icon = icon;
		}

		public string Title
		{
			get
			{
				return _stTitle;
			}
			set
			{
				_stTitle = value;
			}
		}

		/// <summary>
		/// Returns null unless three things hold: the object is non-null, the provider is an
		/// IXYChartPacketDiffContentProvider, and its DiffGenericContentProvider is set. Only then
		/// is that inner provider asked for the packet belonging to the object being changed. Every
		/// caller treats null as "nothing to modify".
		/// </summary>
		protected IXYChartPropertiesPacket GetPacketToModify(IObject modifiableObject)
		{
			IXYChartPropertiesPacket packet = null;
			if (modifiableObject != null)
			{
				IXYChartPacketDiffContentProvider xyProvider = _provider as IXYChartPacketDiffContentProvider;
				if (xyProvider != null)
				{
					IXYChartPacketDiffGenericContentProvider xyGenProvider = xyProvider.DiffGenericContentProvider;
					if (xyGenProvider != null)
						packet = xyGenProvider.GetXYCharPacket(modifiableObject);
				}
			}
			return packet;
		}

		/// <summary>
		/// The packet itself must be non-null, because Curves is read before any check. A null
		/// array or an out-of-range index gives null instead of an exception: with 3 curves,
		/// indexes 0 to 2 return a curve, while 3 or -1 return null.
		/// </summary>
		public static IXYChartPropertiesCurve GetCurveProperties(IXYChartPropertiesPacket packet, int index)
		{
			IXYChartPropertiesCurve curveProps = null;
			IXYChartPropertiesCurve[] curveAr = packet.Curves;
			if (curveAr != null && index >= 0 && index < curveAr.Length)
				curveProps = curveAr[index];
			return curveProps;
		}

		/// <summary>
		/// Same bounds rule as GetCurveProperties, applied to packet.Axes. Axis insert/delete and
		/// the axis and level-line lookups in value nodes rely on the null result for bad indexes.
		/// </summary>
		public static IXYChartPropertiesAxis GetAxisProperties(IXYChartPropertiesPacket packet, int index)
		{
			IXYChartPropertiesAxis axisProps = null;
			IXYChartPropertiesAxis[] axesAr = packet.Axes;
			if (axesAr != null && index >= 0 && index < axesAr.Length)
				axisProps = axesAr[index];
			return axisProps;
		}

		#region IDiffGenericNode Members

		public IDiffGenericContentProviderBase Provider
		{
			get { return _provider; }
		}

		public virtual IList<IDiffGenericNode> ChildNodes
		{
			get { return _children; }
		}

		/// <summary>
		/// Plain nodes are never treated as equal to anything, including another node with the same
		/// title.
		/// </summary>
		public virtual bool EqualsFlat(IDiffGenericNode other)
		{
			return false;
		}

		public virtual System.Drawing.Icon Icon
		{
			get { return _icon; }
		}

		public virtual string GetString()
		{
			return _stTitle;
		}

		#endregion

		#region IDiffGenericListNode Members

		/// <summary>
		/// Base nodes ignore list edits, and only AxesRootNode here overrides this.
		/// </summary>
		public virtual void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
		{
		}

		/// <summary>
		/// The setter discards the value and the getter always returns 0, so only subclasses that
		/// store the index can be positioned.
		/// </summary>
		public virtual int VirtualIndex
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		#endregion

		internal void AddChild(IDiffGenericNode node)
		{
			_children.Add(node);
		}

	}

	internal class AxisSingleNode : TitledDiffNode
	{
		protected int _index;
		internal AxisSingleNode(IDiffGenericContentProviderBase provider, string stTitle, System.Drawing.Icon icon, int index)
			: base(provider, stTitle, icon)
		{
			_index = index;
		}
		/// <summary>
		/// AxesRootNode uses this index twice: to read the axis from this node's own provider
		/// packet, and as the insert or remove position in the target packet.
		/// </summary>
		public override int VirtualIndex
		{
			get { return _index; }
			set { _index = value; }
		}
	}

	internal class CurveSingleNode : TitledDiffNode
	{
		protected int _index;
		internal CurveSingleNode(IDiffGenericContentProviderBase provider, string stTitle, System.Drawing.Icon icon, int index)
			: base(provider, stTitle, icon)
		{
			_index = index;
		}
		/// <summary>
		/// Stored like the axis index. AxesRootNode skips curve nodes, so no list edit here uses
		/// it.
		/// </summary>
		public override int VirtualIndex
		{
			get { return _index; }
			set { _index = value; }
		}
	}

	internal class AxesRootNode : TitledDiffNode
	{
		internal AxesRootNode(IDiffGenericContentProviderBase provider, string stTitle, System.Drawing.Icon icon = null) : base(provider, stTitle, icon)
		{}

		/// <summary>
		/// Works only when the target packet implements IXYChartPropertiesPacket2. All insertions
		/// are applied before any deletion, and both sequences must be non-null because
		/// GetEnumerator is called on them directly.
		/// </summary>
		public override void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
		{
			IXYChartPropertiesPacket2 packet2 = GetPacketToModify(obj) as IXYChartPropertiesPacket2;
			if (packet2 != null)
			{
				IEnumerator it = insertions.GetEnumerator();
				while (it.MoveNext())
					InsertDelete(packet2, it, true);

				it = deletions.GetEnumerator();
				while (it.MoveNext())
					InsertDelete(packet2, it, false);
			}
		}
		/// <summary>
		/// Entries that are not AxisSingleNode, or whose provider is not an
		/// IXYChartPacketDiffContentProvider, are skipped silently.
		/// </summary>
		private void InsertDelete(IXYChartPropertiesPacket2 packetToModify, IEnumerator enumerator, bool insert)
		{
			AxisSingleNode        axisNode = enumerator.Current as AxisSingleNode;
			if (axisNode != null)
			{
				IXYChartPacketDiffContentProvider xyProvider = axisNode.Provider as IXYChartPacketDiffContentProvider;
				if (xyProvider != null)
				{
					// The axis is read from the packet of the side the node came from, not from
					// the target. A removal is therefore skipped when that source packet has no
					// axis at the index.
					IXYChartPropertiesAxis axisProps = GetAxisProperties(xyProvider.Packet, axisNode.VirtualIndex);
					if(axisProps != null)
					{
						if (insert)
							packetToModify.InsertAxis(axisNode.VirtualIndex, axisProps);
						else
							packetToModify.RemoveAxis(axisNode.VirtualIndex);
					}
				}
			}
		}
	}
}
