using System;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	/// <summary>
	/// Is used to access a <see cref="T:PELTELOR.ElreVia.VisualObject.IVisualObject"/> in the visualization controller.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.TypeGuid("{67EAB42D-DE50-4124-9CAC-CDF1E1765924}")]
	public sealed class VisualObjectWrapper : PELTELOR.ElreVia.VisualObject.IVisualObjectWrapper2, PELTELOR.ElreVia.VisualObject.IVisualObjectWrapper
	{
		/// <summary>
		/// Initialises the object with the specified parameters.
		/// </summary>
		/// <param name="iVisuContainingProjectHandle">The project handle of the project, which contains the visualisation.</param>
		/// <param name="gdVisualObject">The id of the visualisation.</param>
		/// <param name="gdVisuSearchApplication">The id of the application, which contains the visualisation.</param>
		/// <exception cref="System.Exception">Thrown, if the passed data can not be used.</exception>
		public void Initialize(int iVisuContainingProjectHandle, Guid gdVisualObject, Guid gdVisuSearchApplication)
		{
			// Handle and application are stored before the object lookup, so they stay set even if
			// the lookup throws below.
			this._iVisuContainingProjectHandle = iVisuContainingProjectHandle;
			this._gdVisuSearchApplication = gdVisuSearchApplication;
			// The object is only read, not opened for change; the wrapper keeps the IVisualObject
			// it holds for its whole life.
			PELTELOR.ElreVia.Core.Objects.IMetaObject objToGetVisu = ObjectManagerAccess.GetObjectToRead(iVisuContainingProjectHandle, gdVisualObject);
			// Any object that is not a visualization is rejected right away, so _visualObject is
			// never null after a successful Initialize.
			if(objToGetVisu.Object is PELTELOR.ElreVia.VisualObject.IVisualObject)
				this._visualObject = (PELTELOR.ElreVia.VisualObject.IVisualObject) objToGetVisu.Object;
			else
				throw new System.Exception(string.Format(StringsVisuGenerated.NoIVisualObjectGuid_Error, gdVisualObject));
		}
		
		/// <summary>
		/// Returns the element count.
		/// </summary>
		/// <param name="visualObjectSearchAlgorithms2">The <see cref="T:PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2"/> object.</param>
		/// <returns>The element count as integer.</returns>
		public int GetElementCount (PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2)
		{
			// Runs without a cache, so the count is worked out from scratch on every call.
			return GetElementCount(visualObjectSearchAlgorithms2, null);
		}

		/// <summary>
		/// Returns the element count.
		/// </summary>
		/// <param name="visualObjectSearchAlgorithms2">The <see cref="T:PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2"/> object.</param>
		/// <param name="elementCountCache">Provides access to an <see cref="T:PELTELOR.ElreVia.VisualObject.IElementCountCache"/> object.</param>
		/// <returns>The maximal number of elements, which can show the visualization as integer.</returns>
		public int GetElementCount(PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, PELTELOR.ElreVia.VisualObject.IElementCountCache elementCountCache)
		{
			// A new helper per call, holding the search algorithms and the same cache, which it
			// may use for nested elements.
			VisualObject.ElementCountUtilities elementCountUtilities = new global::PELTELOR.ElreVia.VisuGenerated.Visualisation.VisualObject.ElementCountUtilities();
			elementCountUtilities.Initialize(visualObjectSearchAlgorithms2, elementCountCache);
			// Starts at zero so that an empty element list gives a count of 0.
			int elementCount = 0;
			
			// A cache hit returns at once, keyed by the project handle and GUID of this
			// visualization, so nothing below runs and the cache is not written again.
			if (elementCountCache != null && elementCountCache.TryGetElementCount(this._visualObject.MetaObject.ProjectHandle, this._visualObject.MetaObject.ObjectGuid, out elementCount))
				return elementCount;

			PELTELOR.ElreVia.VisualElem.IVisualElemList visuElemList = this._visualObject.VisualElemList;
			int count = visuElemList.Count;
			// The count is the sum over the top-level elements of each one's maximum; for example
			// two elements of 1 and 5 give 6.
			for(int i = 0; i<count; i++)
			{
				PELTELOR.ElreVia.VisualElem.IVisualElem visualElemElement = visuElemList.GetVisualElem(i);
				// Nested visualizations are resolved in the project and application given to
				// Initialize, not in the project of the visualization's own meta object.
				elementCount += elementCountUtilities.CalculateMaximalElementCountInElement(visualElemElement, this._iVisuContainingProjectHandle,	this._gdVisuSearchApplication);
			}

			// Only a freshly computed count is stored, so the value is worked out once for each
			// visualization while the cache lives.
			if (elementCountCache != null)
				elementCountCache.StoreElementCount(this._visualObject.MetaObject.ProjectHandle, this._visualObject.MetaObject.ObjectGuid, elementCount);
			
			return elementCount;
		}

		#region Properties
		/// <summary>
		/// Returns the <see cref="T:PELTELOR.ElreVia.VisualObject.IVisualObject"/>, which is wrapped by the <see cref="T:PELTELOR.ElreVia.VisualObject.IVisualObjectWrapper2"/>.
		/// </summary>
		public PELTELOR.ElreVia.VisualObject.IVisualObject VisualObject
		{
			get
			{
				return this._visualObject;
			}
		}
		#endregion

		#region Fields
		private int _iVisuContainingProjectHandle;
		private Guid _gdVisuSearchApplication;
		private PELTELOR.ElreVia.VisualObject.IVisualObject _visualObject;
		#endregion
	}
}
