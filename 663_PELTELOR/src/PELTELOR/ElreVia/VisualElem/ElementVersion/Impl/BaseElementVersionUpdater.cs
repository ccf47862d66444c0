using System;

namespace PELTELOR.ElreVia.VisualElem.ElementVersion.Impl
{
    /// <summary>
    /// Class implements common methods from interface IElementVersionUpdater
    /// </summary>
    public abstract class BaseElementVersionUpdater : IElementVersionUpdater
    {
        /// <summary>
        /// Calculates value from version which will be stored.
        /// </summary>
        public byte StorageValue
        {
            get
            {
                // The stored byte is always derived from TargetVersion, so a subclass only has to
                // define the version.
                return ElementVersionUpdaterService.ToValue(TargetVersion);
            }
        }

        /// <summary>
        /// Returns the target version after the element was updated.
        /// </summary>
        public abstract Version TargetVersion
        {
            // Each concrete updater names the single version its PerformUpdate converts to or
            // from.
            get;
        }

        /// <summary>
        /// Defines if this updater is for the element.
        /// </summary>
        /// <param name="visualElem">Reference to the element to check.</param>
        /// <returns>true if the updater is suited for the element.</returns>
        public abstract bool IsElementToUpdate(GenericVisualElem visualElem);

        /// <summary>
        /// Performs the update of the element.
        /// </summary>
        /// <param name="visualElem">Reference to the element to update.</param>
        /// <param name="bIncrVersion">Defines if the update is made to a higher or to a lower version.</param>
        public abstract void PerformUpdate(GenericVisualElem visualElem, bool bIncrVersion);
    }
}
