/*
 * Provides the base for diff nodes that carry one comparable value plus a delegate that writes the
 * value back into a chart packet. Each constructor stores at most one delegate, together with the
 * indexes that delegate needs. AssignValue finds the packet for the object being changed. It then
 * resolves the target the stored delegate expects: the packet, a curve, an axis, a level line on
 * an axis, a gradient view, or the packet with the left/right node pair. The delegate is called
 * only when that target exists.
 */
using System;

using PELTELOR.ElreVia.Command;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Compare.Nodes
{
	internal abstract class AbstractDiffGenericNodeWithSimpleValue : AbstractDiffGenericNode, IDiffGenericNodeWithSimpleValue
	{
		/// <summary>
		/// These fields are private and each constructor sets at most one of them, so AssignValue
		/// runs at most one delegate, and a node built with the two-argument constructor writes
		/// nothing.
		/// </summary>
		private AssignBGDelegate _assignBGDelegate;
		private AssignCVDelegate _assignCVDelegate;
		private AssignAXDelegate _assignAXDelegate;
		private AssignGDDelegate _assignGDDelegate;
		private AssignLLDelegate _assignLLDelegate;
		private AssignLRNodesDelegate _assignLRNodesDelegate;

		/// <summary>
		/// The value compared by EqualsFlat and passed on unchanged to the delegate. Subclasses
		/// cast it to their own type for display.
		/// </summary>
		protected object _value;
		
		/// <summary>
		/// Defaults of -1 mean "not set". With -1, curve and axis lookups return null, and the
		/// gradient branch selects the packet's own gradient.
		/// </summary>
		protected int _index = -1;
		protected int _indexLvLn = -1;
		protected int _context = -1;
		
		internal AbstractDiffGenericNodeWithSimpleValue(IDiffGenericContentProviderBase provider, object value) : base(provider)
		{
			_value = value;
		}

		internal AbstractDiffGenericNodeWithSimpleValue(IDiffGenericContentProviderBase provider, object value, AssignBGDelegate assignmentDelegate) : this(provider, value)
		{
			_assignBGDelegate = assignmentDelegate;
		}

		internal AbstractDiffGenericNodeWithSimpleValue(IDiffGenericContentProviderBase provider, object value, int index, AssignCVDelegate assignmentDelegate) : this(provider, value)
		{
			_assignCVDelegate = assignmentDelegate;
			_index = index;
		}

		internal AbstractDiffGenericNodeWithSimpleValue(IDiffGenericContentProviderBase provider, object value, int index, AssignLRNodesDelegate assignmentDelegate) : this(provider, value)
		{
			_assignLRNodesDelegate = assignmentDelegate;
			_index = index;
		}

		internal AbstractDiffGenericNodeWithSimpleValue(IDiffGenericContentProviderBase provider, object value, int index, AssignAXDelegate assignmentDelegate) : this(provider, value)
		{
			_assignAXDelegate = assignmentDelegate;
			_index = index;
		}

		internal AbstractDiffGenericNodeWithSimpleValue(IDiffGenericContentProviderBase provider, object value, int index, int context, AssignGDDelegate assignmentDelegate) : this(provider, value)
		{
			_assignGDDelegate = assignmentDelegate;
			_index = index;
			_context = context;
		}

		internal AbstractDiffGenericNodeWithSimpleValue(IDiffGenericContentProviderBase provider, object value, int index, int indexLvLn, AssignLLDelegate assignmentDelegate) : this(provider, value)
		{
			_assignLLDelegate = assignmentDelegate;
			_index = index;
			_indexLvLn = indexLvLn;
		}

		/// <summary>
		/// Any two nodes derived from this class are compared through their values with Equals. Two
		/// null values count as equal, and a null value against a non-null one does not.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			bool bRet = false;
			AbstractDiffGenericNodeWithSimpleValue diffNode = other as AbstractDiffGenericNodeWithSimpleValue;
			if (diffNode != null)
			{
				if (_value == null)
					bRet = ( diffNode._value == null);
				else
					bRet = _value.Equals(diffNode._value);
			}
			return bRet;
		}

		/// <summary>
		/// Does nothing when no packet can be found for the object. The value written is the
		/// argument, not this node's stored value.
		/// </summary>
		public virtual void AssignValue(IObject modifiableObject, object value)
		{
			IXYChartPropertiesPacket packet = GetPacketToModify(modifiableObject);
			IDiffGenericNodePair pair = null;
			IXYChartPacketDiffContentProvider provider = _provider as IXYChartPacketDiffContentProvider;
			if (provider != null)
				pair = provider.LeftRightNodes;
			if (packet != null)
			{
				if (_assignBGDelegate != null)
					_assignBGDelegate(packet, value);

				// With a non-negative index, context 1 selects the axis gradient and context 2
				// selects the curve's fill gradient, the latter only for IXYChartPropertiesCurve2
				// curves. Any other context leaves gradientView null, so nothing is written. A
				// negative index uses the packet-level BackgroundGradient.
				if (_assignGDDelegate != null)
				{
					IXYGradientViewEx gradientView = null;
					if (_index >= 0)
					{
						if (_context == 1)	// CONTEXT_AXIS
						{
							IXYChartPropertiesAxis axisProps = GetAxisProperties(packet, _index);
							if (axisProps != null)
								gradientView = axisProps.BackgroundGradient;
						}
						if (_context == 2)	// CONTEXT_CURVE
						{
							IXYChartPropertiesCurve curveProps = GetCurveProperties(packet, _index);
							if (curveProps != null && curveProps is IXYChartPropertiesCurve2)
								gradientView = ((IXYChartPropertiesCurve2)curveProps).ChartAreaFillGradient;
						}
					}
					else
						gradientView = packet.BackgroundGradient;
					if (gradientView != null)
						_assignGDDelegate(gradientView, value);					
				}
				
				// A missing curve at _index, for example index 5 with 3 curves, makes this a
				// silent no-op.
				if (_assignCVDelegate != null)
				{
					IXYChartPropertiesCurve curveProps = GetCurveProperties(packet, _index);
					if (curveProps != null)
						_assignCVDelegate(curveProps, value);
				}

				if (_assignAXDelegate != null)
				{
					IXYChartPropertiesAxis axisProps = GetAxisProperties(packet, _index); 
					if (axisProps != null)
						_assignAXDelegate(axisProps, value);
				}

				// Both indexes must resolve: first the axis at _index, then level line _indexLvLn
				// on that axis.
				if (_assignLLDelegate != null)
				{
					IXYChartPropertiesLevelLine lvlLnProps = GetLevelLineProperties(packet, _index, _indexLvLn); 
					if (lvlLnProps != null)
						_assignLLDelegate(lvlLnProps, value);
				}

				// The pair comes from the provider's LeftRightNodes. If it is null, this delegate
				// is skipped even though the packet exists.
				if (_assignLRNodesDelegate != null && pair != null)
					_assignLRNodesDelegate(packet, value, _index, pair);

			}
		}

		public virtual object Value
		{
			get
			{
				return _value;
			}
		}

		/// <summary>
		/// Returns null when the axis index is out of range. Otherwise the axis decides how
		/// indexLvLn is resolved.
		/// </summary>
		public static IXYChartPropertiesLevelLine GetLevelLineProperties(IXYChartPropertiesPacket packet, int index, int indexLvLn)
		{
			IXYChartPropertiesLevelLine lvlLnProps = null;
			IXYChartPropertiesAxis axisProps = GetAxisProperties(packet, index);
			if (axisProps != null)
				lvlLnProps = axisProps.GetLevelLineProperties(indexLvLn);
			return lvlLnProps;
		}
	}
}
