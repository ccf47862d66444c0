using System;

using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The base of the constraint checkers: the check of one element (or one of its type nodes) against the target, the
	/// target's constraint provider found among the providers, an error's source position. Written from the checkers.
	/// </summary>
	internal abstract class BaseConstraintChecker : IVisualConstraintChecker
	{
		public virtual void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
		{
		}

		public abstract bool CheckOnlyElement();

		public abstract void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID);

		/// <summary>The first of the providers that gives the target's constraints; null when none does.</summary>
		public static IAvailableTargetConstraintsProvider7 FindTargetConstraintProvider(IAvailableTargetProvider[] targetProviders)
		{
			if (targetProviders == null)
				return null;
			foreach (IAvailableTargetProvider provider in targetProviders)
			{
				IAvailableTargetConstraintsProvider7 constraintsProvider = provider as IAvailableTargetConstraintsProvider7;
				if (constraintsProvider != null)
					return constraintsProvider;
			}
			return null;
		}

		/// <summary>The compile position of the element, with the type node's id when a node is given.</summary>
		protected static long GetSourcePosition(int iElemIndexOrID, ITypeNode node)
		{
			VisualSourcePosition position = VisualSourcePosition.GetCompilePositionForElement(
				new VisualElemIndexOrID { _iElemIndex = iElemIndexOrID, _iElemIndexOrID = iElemIndexOrID });
			if (node != null)
				position.TypeNodeId = node.IdNumber;
			return position.Position;
		}
	}
}
