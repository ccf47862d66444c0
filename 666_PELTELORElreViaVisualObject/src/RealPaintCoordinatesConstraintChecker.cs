/*
 * Warns when a node marked CheckSupportRealPaintCommands is switched on and the target does not
 * support real paint commands. ConcreteFeatureSupported reads SupportRealPaintCommands from the
 * provider, and CheckBecauseNotSupported adds the warning for such a node.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;


namespace PELTELOR.ElreVia.VisualObject
{
	internal class RealPaintCoordinatesConstraintChecker : VisuClientDependentBaseConstraintChecker
	{
		public RealPaintCoordinatesConstraintChecker()
		{
		}
		protected override bool ConcreteFeatureSupported(IAvailableTargetConstraintsProvider7 provider)
		{
			// A provider that does not implement IAvailableTargetConstraintsProvider8 counts as
			// not supporting the feature.
			IAvailableTargetConstraintsProvider8 provider8 = provider as IAvailableTargetConstraintsProvider8;
			if (null != provider8)
				return provider8.SupportRealPaintCommands;
			return false;

		}

		protected override void CheckBecauseNotSupported(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
			bool bDoError = false;
			if (node.Attributes.HasAttribute("CheckSupportRealPaintCommands"))
			{
				if (node is IBasicTypeNode && ((IBasicTypeNode)node).Value != null)
				{
					// The value is unboxed as bool, so the attribute is expected only on boolean
					// nodes; a null value produces no warning.
					if ((bool)((IBasicTypeNode)node).Value)
					{
						bDoError = true;
					}
				}
			}

			//doError
			if (bDoError)
			{
				this._errorHandler.AddError(VisualErrorSeverity.Warning, Strings.Warning_ConstraintChecker_RealPaintCommands, GetSourcePosition(iElemIndexOrID, node));
			}
		}
	}
}
