using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.VisualElem.ElementVersion.Impl
{
    /// <summary>
    /// Class implements IElementVersionUpdater interface for VisuFbElemMeter since version 3.5.15.0
    /// </summary>
    [TypeGuid("{E1CF5470-B7D2-4665-9C65-697F77378E46}")]
    public class VisuFbElemMeterUpdater : BaseElementVersionUpdater
    {
        /// <summary>
        /// Return the target version to which the element will be updated
        /// </summary>
        public override Version TargetVersion
        {
            // A new Version is built on every read, so compare it by value, not by reference.
            get
            {
                return new Version("3.5.15.0");
            }
        }

        /// <summary>
        /// Checks whether it is a VisuFbElemMeter element or not
        /// </summary>
        /// <param name="visualElem">A GenericVisualElem element</param>
        /// <returns>Return true when check was successful, else false</returns>
        public override bool IsElementToUpdate(GenericVisualElem visualElem)
        {
            // This is a prefix match, so every type name starting with "VisuFbElemMeter" is
            // updated, including derived variants. A null TypeName throws here.
            return visualElem.TypeName.StartsWith("VisuFbElemMeter");
        }

        /// <summary>
        /// Performs an additional update for the element
        /// </summary>
        /// <param name="visualElem">A GenericVisualElem element</param>
        /// <param name="bIncrVersion">Defines if the update is made to a higher or to a lower version.</param>
        public override void PerformUpdate(GenericVisualElem visualElem, bool bIncrVersion)
        {
            // Increment/decrement of values does not work directly with the property.
            // Currently only the element itself can be updated by using "MoveElementPositionBy".
            int iFactor = (bIncrVersion) ? + 1 : - 1;
            // The last two offsets are -1 when raising the version and +1 when lowering it, so a
            // downgrade exactly reverses an upgrade.
            visualElem.MoveElementPositionBy(0, 0, iFactor * (- 1), iFactor * (- 1));
        }
    }
}
