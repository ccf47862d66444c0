// Written from its callers and its implementer (666's VisualElemAdditionalCheck), declared by no part.
namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>A check an element's attribute names by its type guid; its information holds the member paths it checks.</summary>
	public interface IVisualElemAdditionalCheck
	{
		void Initialize(string checkInformation, IVisualElem elem, PELTELOR.ElreVia.VisualObject.IVisualObject visObj);

		/// <summary>The message the check gives, or null.</summary>
		PELTELOR.ElreVia.Core.Messages.IMessage Check();
	}
}
