/*
 * Holds the name of an attached element instance for one member path. Fill reads it from an
 * existing element, and SetVisualElementMembers writes it back when it is non-null.
 */
namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static
{
	sealed class AttachedElementSupportingElementCreator : IAttachedElementSupportingElementCreator, ICreatorFillingFromElement
	{
		string _stAttachedElementInstancePath;
		string _stAttachedElementInstance;

		internal AttachedElementSupportingElementCreator(string stAttachedElementInstancePath)
		{
			_stAttachedElementInstancePath = stAttachedElementInstancePath;
		}

		internal void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if (null != _stAttachedElementInstance)
			{
				AbstractVisualElemCreator.SetVisualElementMember(genericVisualElem, _stAttachedElementInstancePath, _stAttachedElementInstance);
			}
		}

		public void Fill(GenericVisualElem genericVisualElem)
		{
			IVisualElemMember visualElemMember = genericVisualElem.GetVisualElemMember(_stAttachedElementInstancePath, false, null);

			if (null != visualElemMember)
			{
				// A non-string value becomes null through as. A missing member leaves the previous
				// name unchanged.
				_stAttachedElementInstance = visualElemMember.Value as string;
			}
		}

		#region IAttachedElemSupportingElemCreator Members

		public string AttachedElementInstanceName
		{
			get { return _stAttachedElementInstance; }
			set { _stAttachedElementInstance = value; }
		}

		#endregion
	}

}
