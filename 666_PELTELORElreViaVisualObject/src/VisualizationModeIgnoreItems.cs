using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	#region VisualizationModeIgnoreItems
    /// <summary>
    /// Describes the object to ignore for visualization of visualizations.
    /// </summary>
    class VisualizationModeIgnoreItems
    {
        /// <summary>Creates empty wrapper.</summary>
        private VisualizationModeIgnoreItems()
        {
        }

        /// <summary>Creates a wrapper.</summary>
        /// <param name="mosToIgnore">the object stub of the object to ignore</param>
        public VisualizationModeIgnoreItems(IMetaObjectStub mosToIgnore)
        {
            // A null stub is rejected; the Nothing instance is the only way to get an instance
            // without a stub.
            if (mosToIgnore == null)
                throw new ArgumentNullException("mosToIgnore");
            _mosToIgnore = mosToIgnore;
        }

        /// <summary>
        /// The to ignore object stub.
        /// </summary>
        public IMetaObjectStub MetaObjectStubToIgnore
        {
            get { return _mosToIgnore; }
        }

        /// <summary>Creates an instance that ignores nothing.</summary>
        public static VisualizationModeIgnoreItems Nothing
        {
            // Each call creates a new instance whose MetaObjectStubToIgnore is null, so callers
            // must handle null there and cannot compare these instances by reference.
            get { return new VisualizationModeIgnoreItems(); }
        }

        private IMetaObjectStub _mosToIgnore;
    }

	#endregion

}
