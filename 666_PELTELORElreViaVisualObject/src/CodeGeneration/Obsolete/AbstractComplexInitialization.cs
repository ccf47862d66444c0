/*
 * Base for complex element initializers that records a source position for a subclass whose
 * TypeGuid matches a unique provider tag in the element's description tree.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	#region class AbstractComplexInitialization //---------------------------------

	public abstract class AbstractComplexInitialization
	{
		#region abstract methods 

		protected abstract string TypeGuid {get;}

		#endregion abstract methods 

		#region public methods

		/// <summary>
		/// Sets _position only when exactly one type node carries the ComplexElementInitProvider
		/// attribute and its value equals TypeGuid. With zero or several such nodes, or a different
		/// value, _position keeps its previous value. _visuElem must already be set, because its
		/// DescriptionTree is read unconditionally.
		/// </summary>
		public virtual void SetSourcePosition(long lPosition)
		{
			VisualElem.ITypeNode[] foundTypeNodeElements = Utilities.FindTypeNodesByAttribute(_visuElem.DescriptionTree, "ComplexElementInitProvider");
			if (foundTypeNodeElements != null && foundTypeNodeElements.Length == 1 &&
				TypeGuid.Equals(foundTypeNodeElements[0].Attributes.GetAttributeValue("ComplexElementInitProvider")))
			{
				_position = new VisualSourcePosition(lPosition);
				_position.SetTypeNodeId(foundTypeNodeElements[0].IdNumber);
			}
		}

		#endregion

		#region members

		protected VisualSourcePosition _position;
		protected VisualElem.IVisualElem _visuElem;

		#endregion
	}

	#endregion class AbstractComplexInitialization //----------------------------
}
