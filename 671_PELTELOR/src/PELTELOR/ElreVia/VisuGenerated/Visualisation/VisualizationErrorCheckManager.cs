using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
    /// <summary>
    /// Manages the cache for checking whether a visualization was already succeessfully checked 
    /// during generating code.
    /// </summary>
    public class VisualizationErrorCheckManager
    {
        //- I N S T A N C E ---------------------------------------

        /// <summary>
        /// Checks whether the specified object was treated earlier.
        /// </summary>
        /// <param name="iProjectHandle">Project</param>
        /// <param name="gdObject">Object</param>
        /// <returns>True, if the object was treated earlier (cached), 
        /// or false if not.</returns>
        public bool WasAlreadyChecked(int iProjectHandle, Guid gdObject)
        {
            // Keys are compared by project handle and object guid together, so the same object in
            // two projects is cached separately.
            return _dictCheckedObjects.ContainsKey(new ObjectEntry(iProjectHandle, gdObject));
        }

        /// <summary>
        /// Adds an object as already treated object to the cache.
        /// </summary>
        /// <param name="iProjectHandle">Projekt</param>
        /// <param name="gdObject">Object</param>
        public void Add(int iProjectHandle, Guid gdObject)
        {
            // Indexer assignment instead of Add, so marking an object twice does not throw; the
            // value is an unused placeholder.
            _dictCheckedObjects[new ObjectEntry(iProjectHandle, gdObject)] = null;    // must replace
        }

        #region Members

        /// <summary>
        /// Holds all except dummy informations about already 
        /// handled objects
        /// </summary>
        private Dictionary<ObjectEntry, object> _dictCheckedObjects = new Dictionary<ObjectEntry, object>();

        #endregion

    }

}
