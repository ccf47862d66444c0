using System;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Helper class to ease the testing for supported target visualization features.
	/// </summary>
	/// <note>DO NOT distinct between configured and effective - this is responsibility for codegeneration!</note>
	/// <note>Testing for configured features is about determining changable attributes in the Editor!</note>
	internal class TargetvisuSupportChecker
	{
		private readonly System.Collections.Generic.IEnumerable<IVisualElemTargetConstraint> _targetConstraints;
		private readonly int _projectHandle;
		private readonly Guid _appGuidIf;
		private readonly IVisualizationStyle _optStyle;

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="context"></param>
		internal TargetvisuSupportChecker(IVisualElemEditiorContext context)
			: this(context.TargetConstraints, context.ProjectHandle, context.ObjectGuid, context.CurrentlyActiveStyle)
		{
		}

		/// <summary>
		/// Constructs a new instance
		/// </summary>
		/// <param name="optConstraints">(option) current constraints that should be considered, may be null</param>
		/// <param name="projectHandle"></param>
		/// <param name="objectGuid">context</param>
		/// <param name="optActiveStyle">(optional) current active style that should be considered, may be null</param>
		internal TargetvisuSupportChecker(System.Collections.Generic.IEnumerable<IVisualElemTargetConstraint> optConstraints, int projectHandle, Guid objectGuid, IVisualizationStyle optActiveStyle)
		{
			// Null constraints become an empty array, so the support check can always enumerate
			// _targetConstraints without a null test.
			_targetConstraints = optConstraints;
			if (_targetConstraints == null)
			{
				_targetConstraints = new IVisualElemTargetConstraint[0];
			}
			_projectHandle = projectHandle;
			// Resolved once at construction; Guid.Empty here means no application was found, and
			// the display-variant query is then skipped for the whole lifetime of this instance.
			_appGuidIf = TryDetectAppGuid(projectHandle, objectGuid);
			_optStyle = optActiveStyle;
		}

		/// <summary>
		/// Checks Support in AnyX (in general (e.g. current active style), also configured target debugger profile).
		/// </summary>
		/// <param name="node">TypeNode</param>
		/// <param name="attributeName">attribute name (e.g. "de.elrevia.visuproperties.visu_tv_XXX" or "VisuProperties.visu_tv_XXX"</param>
		/// <returns>result</returns>
		/// <note>invokes AnyX API</note>
		/// <note>tests configuration, but also (more) dynamically, e.g. also depending on the targetsetting profile in context!</note>
		internal bool CheckTargetvisuSupportByAttribute(ITypeNode node, string attributeName)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(attributeName != null, "attributeName != null");
			Debug.Assert(node.Attributes.HasAttribute(attributeName), "node.Attributes.HasAttribute(attributeName)");

			// in contraints - IVisualElemTargetConstraint
			String constraintName = node.Attributes.GetAttributeValue(attributeName);
			// The attribute value names the constraint to look for; an empty or null value skips
			// the constraint pass and goes straight to the display-variant check.
			if (!String.IsNullOrEmpty(constraintName))
			{
				foreach (IVisualElemTargetConstraint constraint in _targetConstraints)
				{
					if (constraint.Active && constraintName.Equals(constraint.Name))
					{
						// Only an active constraint whose Tag is a boxed true grants support; a
						// false, null or non-bool Tag falls through to the display-variant check.
						if (constraint.Tag is bool && (bool)constraint.Tag)
						{
							return true;
						}
					}
				}
			}

			// anyX
			IVisualInformationService2 anyXvis = APEnvironment.CreateVisualInformationService() as IVisualInformationService2;
			// Without a resolved application there are no display variants to ask for, so the
			// method answers false unless a constraint already matched.
			if (_appGuidIf != Guid.Empty)
			{
				EDisplayVariant currentDisplayVariants = anyXvis.GetCurrentDisplayVariants(_projectHandle, _appGuidIf);
				// Any GPU variant bit in the mask is enough for support, whatever other bits are
				// set.
				if ((EDisplayVariant.CDV_ANYX32GPU & currentDisplayVariants) != 0)
				{
					return true;
				}
				// The plain variant counts only when the text variant is not fully contained in
				// the mask; the equality test requires every bit of CDV_ANYXTEXT, so a partial
				// overlap still passes.
				if ((EDisplayVariant.CDV_ANYX & currentDisplayVariants) != 0 && EDisplayVariant.CDV_ANYXTEXT != (EDisplayVariant.CDV_ANYXTEXT & currentDisplayVariants))
				{
					// there is an anyx target configured, but currently not activated in profile debugging; TV support level is MAX
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks if there is something relevant configured (that deviates from the defaults), e.g. special settings
		/// </summary>
		/// <param name="node">TypeNode</param>
		/// <param name="attributeName">attribute name (e.g. "de.elrevia.visuproperties.visu_tv_XXX" or "VisuProperties.visu_tv_XXX"</param>
		/// <returns>result</returns>
		/// <note>static anlysis of type node, no API invokation</note>
		/// <note>tests configuration, also dynamically.</note>
		internal bool IsSomethingRelevantConfigured(ITypeNode node, String attributeName)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(attributeName != null, "attributeName != null");
			Debug.Assert(node.Attributes.HasAttribute(attributeName), "node.Attributes.HasAttribute(attributeName)");

			// only implemented for visu_tv_ConfigurableRoundRectRadius yet; could be generalized
			return "ConfigurableRoundRectRadius".Equals(node.Attributes.GetAttributeValue(attributeName)) && IsRoundRectRadiusSomethingRelevantConfigured(node);
		}


		/// <summary>
		/// Relative mode is never relevant; explicit mode is relevant unless the radius is -1;
		/// style mode is relevant only if the active style holds an int radius other than -1. A
		/// missing selector node or an unknown mode counts as relevant.
		/// </summary>
		private bool IsRoundRectRadiusSomethingRelevantConfigured(ITypeNode node)
		{
			ITypeNode radiusSelectedValueNode = FindChildNode(node, "m_RadiusSelectedValue"); // should not matter if localized
			if (IsBasicTypeNodeValue(radiusSelectedValueNode, "VISU_ST_RELATIVE"))
			{
				return false;
			}
			if (IsBasicTypeNodeValue(radiusSelectedValueNode, "VISU_ST_EXPLICIT"))
			{
				// check if explicitly set to -1
				IBasicTypeNode explicitRadiusNode = FindChildNode(node, "m_iRadius") as IBasicTypeNode; // should not matter if localized
				// The value must be boxed as short; an int or any other type counts as not
				// configured, as does a missing radius node.
				return explicitRadiusNode != null && explicitRadiusNode.Value is short && -1 != (short)explicitRadiusNode.Value;
			}
			if (IsBasicTypeNodeValue(radiusSelectedValueNode, "VISU_ST_STYLE"))
			{
				// check if set to -1
				IVisualizationStyleEntry entry;
				// Without an active style, or with a missing or non-int entry, style mode is
				// treated as default.
				if (_optStyle != null && _optStyle.TryGetEntry("Element-RoundRect-Radius", out entry) && VisualizationStyleEntryType.Int == entry.Type && -1 != (int)entry.Value)
				{
					return true;
				}
				return false;
			}

			return true;
		}

		private bool IsBasicTypeNodeValue(ITypeNode node, string expected)
		{
			// A node that is null, not a basic node or holds a non-string value yields null, which
			// never equals the expected text.
			string actual = (node as IBasicTypeNode)?.Value as string;
			// Case is ignored, so "visu_st_explicit" matches as well as "VISU_ST_EXPLICIT".
			return expected.Equals(actual, StringComparison.OrdinalIgnoreCase);
		}

		private ITypeNode FindSiblingNode(ITypeNode node, string nodeName)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(nodeName != null, "nodeName != null");
			return FindSiblingNode(node, n => n.Name.Equals(nodeName, StringComparison.OrdinalIgnoreCase));
		}

		private ITypeNode FindChildNode(ITypeNode node, string nodeName)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(nodeName != null, "nodeName != null");
			return FindChildNode(node, n => n.Name.Equals(nodeName, StringComparison.OrdinalIgnoreCase));
		}

		private ITypeNode FindSiblingNode(ITypeNode node, Predicate<ITypeNode> pred)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(pred != null, "pred != null");
			Debug.Assert(node.Parent != null, "node.Parent != null");
			// Requires a parent; the node itself is skipped, so only true siblings can match, and
			// the first match in parent order wins.
			foreach(ITypeNode child in node.Parent.Cast<ITypeNode>())
			{
				if(child != node && pred(child))
				{
					return child;
				}
			}
			return null;
		}

		private ITypeNode FindChildNode(ITypeNode node, Predicate<ITypeNode> pred)
		{
			Debug.Assert(node != null, "node != null");
			Debug.Assert(pred != null, "pred != null");
			// Only direct children are searched, not deeper descendants; the first match in child
			// order wins.
			foreach (ITypeNode child in node.Cast<ITypeNode>())
			{
				if (child != node && pred(child))
				{
					return child;
				}
			}
			return null;
		}

		private static Guid TryDetectAppGuid(int projectHandle, Guid objectGuid)
		{
			Guid muaGuid = objectGuid;
			// An empty or unknown object guid yields Guid.Empty, which disables the
			// display-variant check later.
			if (!Guid.Empty.Equals(muaGuid) && APEnvironment.ObjectMgr.ExistsObject(projectHandle, muaGuid))
			{
				Guid pouGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, muaGuid).ParentObjectGuid;
				// An object with no parent falls back to the project's single application.
				if (Guid.Empty.Equals(pouGuid))
				{
					return Utilities.GetSingleApplicationGuid(projectHandle);
				}
				return Utilities.GetApplicationGuid(projectHandle, muaGuid);
			}
			return Guid.Empty;
		}
	}
}
