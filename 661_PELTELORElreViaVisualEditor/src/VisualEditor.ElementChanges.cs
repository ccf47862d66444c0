using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The view's tracking of element changes (in no fragment; written from the fragments' calls): while the object
	/// is open for modification the view listens to every element of its list, nested ones included, so that a
	/// change of an element is painted anew and the element list is shown anew.
	/// </summary>
	public partial class VisualEditor
	{
		/// <summary>
		/// The elements whose changes the view listens to, so that they are left again even when the list changed.
		/// </summary>
		private readonly List<IVisualElem> _elementsTrackedForChanges = new List<IVisualElem>();

		/// <summary>
		/// Listens to the changes of all elements of the current list, nested elements included.
		/// </summary>
		private void AttachToElementChanges()
		{
			DetachFromElementChanges();
			if (CurrentVisualElemList == null)
				return;

			IFlatVisualElementList flatElementList = APEnvironment.CreateFlatVisualElementWrapper();
			flatElementList.Initialize(CurrentVisualElemList);
			foreach (IVisualElem elem in flatElementList)
			{
				AttachToElement(elem);
				_elementsTrackedForChanges.Add(elem);
			}
		}

		/// <summary>
		/// Stops listening to the elements attached by <see cref="AttachToElementChanges"/>.
		/// </summary>
		private void DetachFromElementChanges()
		{
			foreach (IVisualElem elem in _elementsTrackedForChanges)
				DetachFromElement(elem);
			_elementsTrackedForChanges.Clear();
		}

		/// <summary>
		/// An element changed: its painting is taken anew (all paintings when no element is given) and the element
		/// list is shown anew. The callers update the property view and the drawing area themselves.
		/// </summary>
		internal void OnVisualElementChanged(object sender, VisualElementChangedEventArgs e)
		{
			if (_offlineRenderer != null)
			{
				if (sender is IVisualElem elem)
					_offlineRenderer.InvalidatePaintCache(elem);
				else
					_offlineRenderer.InvalidatePaintCacheAndStyles();
			}
			RaiseVisualElemListUpdate();
			Invalidate();
		}
	}
}
