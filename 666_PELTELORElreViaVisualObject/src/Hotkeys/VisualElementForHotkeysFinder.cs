using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
	/// <summary>
	/// The visual object hotkey actions need a visual element instance to work on.
	/// The GUI gets the element instance via the selected visual element within the open visualization editor.
	/// External calls get the element instance via the ele id. This class helps to find the element instance by id.
	/// </summary>
	internal class VisualElementForHotkeysFinder
	{
		IVisualObject _vo;

		/// <summary>
		/// Initialize a helper which contains a cache of visual elements of a visualization.
		/// </summary>
		/// <param name="mo">the visualization</param>
		public VisualElementForHotkeysFinder(IMetaObject mo)
		{
			if (mo == null)
				throw new System.ArgumentNullException("mo"); ;

			// If the object is not an IVisualObject, the finder stays usable but never finds an
			// element.
			_vo = mo.Object as IVisualObject;
		}
		/// <summary>
		/// Retrieve the visual element instance corresponding to the visual element id iElementId.
		/// </summary>
		/// <param name="iElementId">the id of the wanted element.</param>
		/// <returns>the visual element instance</returns>
		public IVisualElem GetOptionalVisualElement(int iElementId)
		{
			if (iElementId < 0)
				return null;
			if (_vo == null)
				return null;
			// The flattened list is rebuilt on every lookup, so repeated calls each walk the whole
			// element tree.
			FlatVisualElementList lstFlatElem = new FlatVisualElementList(_vo.VisualElemList); 
			foreach (IVisualElem elem in lstFlatElem.FlatElements)
			{
				// Only elements implementing IVisualElem6 carry an id; others can never match.
				IVisualElem6 elemWithId = elem as IVisualElem6;
				if (elemWithId != null && elemWithId.Id == iElementId)
				{
					return elemWithId;
				}
			}
			return null;
		}
	}
}
