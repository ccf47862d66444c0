/*
 * Warns when a rounded rectangle has a configured corner radius and the target offers no
 * configurable round-rect radius. Nodes of one element arrive in turn. The m_StaticType node sets
 * _isRoundRect, and a later m_RadiusSelectedValue node is evaluated only while that flag holds.
 * ResetAfterElement clears the flag so it cannot carry over to the next element. The radius counts
 * as configured when it comes from the sibling m_iRadius or from the active style and differs from
 * -1.
 */
using System;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject
{
	internal class RoundRectRadiusTargetVisuConstraintChecker : VisuClientDependentBaseConstraintChecker,
		IConstraintCheckerResetAfterElement
	{
		/// <summary>
		/// Holds state between the nodes of one element; it is valid only if m_StaticType is
		/// visited before the radius node.
		/// </summary>
		private bool _isRoundRect;

		internal RoundRectRadiusTargetVisuConstraintChecker()
		{
		}

		public void ResetAfterElement()
		{
			_isRoundRect = false;
		}

		protected override bool ConcreteFeatureSupported(IAvailableTargetConstraintsProvider7 provider)
		{
			var providerV10 = provider as IAvailableTargetConstraintsProvider10;
			// A provider that does not implement IAvailableTargetConstraintsProvider10 counts as
			// not supporting a configurable radius.
			return providerV10 != null && providerV10.ConfigurableRoundRectRadius;
		}

		protected override void CheckBecauseNotSupported(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
			if (node.Name == "m_StaticType")
			{
				_isRoundRect = IsBasicTypeNodeValue(node, "VISU_ST_ROUNDRECT");
			}

			// The parent's CheckTVSupport attribute must name ConfigurableRoundRectRadius. The
			// Parent null test here also meets the assertion in FindSiblingNode.
			if (_isRoundRect && node.Parent != null &&
				node.Parent.Attributes.HasAttribute("CheckTVSupport") &&
				node.Parent.Attributes.GetAttributeValue("CheckTVSupport") == "ConfigurableRoundRectRadius" &&
				node.Name == "m_RadiusSelectedValue")
			{
				var radiusConfigured = false;

				// A relative radius never warns, and any selection other than explicit or style
				// leaves radiusConfigured false.
				if (!IsBasicTypeNodeValue(node, "VISU_ST_RELATIVE"))
				{
					if (IsBasicTypeNodeValue(node, "VISU_ST_EXPLICIT"))
					{
						var radius = FindSiblingNode(node, "m_iRadius") as IBasicTypeNode;
						// -1 means no radius is set. For example, m_iRadius 8 warns, -1 does not,
						// and a value that is not a short is ignored.
						if (radius != null && radius.Value is short &&
							(short)radius.Value != -1)
						{
							radiusConfigured = true;
						}
					}
					else if (IsBasicTypeNodeValue(node, "VISU_ST_STYLE"))
					{
						IVisualizationStyleEntry style = null;
						if (_optActiveStyle != null && _optActiveStyle.TryGetEntry("Element-RoundRect-Radius", out style))
						{
							// The style entry must be an integer other than -1; a missing entry or
							// no active style leaves the flag false.
							radiusConfigured = style.Type == VisualizationStyleEntryType.Integer && (int)style.Value != -1;
						}
					}
				}

				if (radiusConfigured)
				{
					_errorHandler.AddError(VisualErrorSeverity.Warning, Strings.Warning_ConstraintChecker_ConfigurableRoundRectRadius,
						GetSourcePosition(iElemIndexOrID, node));
				}
			}
		}

		/// <summary>
		/// Compares ignoring case. A node that is not a basic type node, or a value that is not a
		/// string, is compared as null and yields false.
		/// </summary>
		private bool IsBasicTypeNodeValue(ITypeNode node, string expected)
		{
			var n = node as IBasicTypeNode;
			var val = n?.Value as string;
			return expected.Equals(val, StringComparison.OrdinalIgnoreCase);
		}

		private ITypeNode FindSiblingNode(ITypeNode node, string nodeName)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(nodeName != null, "nodeName != null");
			return FindSiblingNode(
				node,
				n => n.Name.Equals(nodeName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Walks the parent's children in order and returns the first one, other than the node
		/// itself, that satisfies pred; returns null when none does.
		/// </summary>
		private ITypeNode FindSiblingNode(ITypeNode node, Predicate<ITypeNode> pred)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(pred != null, "pred != null");
			Debug.Assert(node.Parent != null, "node.Parent != null");

			foreach (ITypeNode sibling in node.Parent.Cast<ITypeNode>())
			{
				if (!ReferenceEquals(sibling, node) && pred(sibling))
					return sibling;
			}

			return null;
		}

	}
}
