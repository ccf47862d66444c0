using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ELREVIA.LadderEditor.Indication
{
    /// <summary>
    /// This class contains static methods and properties for convenster work with LadderMessageStorage category 
    /// and indication mapping functions.
    /// </summary>
    public static class AnalysisIndicationHelper
    {
        /// <summary>
        /// Ladder inspection category ID
        /// </summary>
        public static readonly Guid LADDER_INSPECTION_CATEGORY = new Guid("{16E9E881-E9A7-477B-A0FB-3624819005DA}");

        /// <summary>
        /// Determines whether LadderMessageStorage possesses analysis objections for the object with defined constraints.
        /// </summary>
        /// <param name="nProjectHandle">The project handle the object belongs to.</param>
        /// <param name="guidObject">The object identifier.</param>
        /// <param name="position">Position.</param>
        /// <returns>True if LadderMessageStorage possesses analysis objections for the object with defined constraints, otherwise False.</returns>
        public static bool HasAnalysisObjection(int nProjectHandle, Guid guidObject, long position)
        {
            // Without the inspection category nothing can match, so the method returns false
            // instead of querying messages. A match needs the project handle, object and position
            // to agree.
            return GetLadderInspectionCategory != null
                && Array.Exists(APEnvironment.MessageStorage.GetMessages(GetLadderInspectionCategory),
                                m => m.ProjectHandle == nProjectHandle && m.ObjectGuid == guidObject && m.Position == position);
        }

        /// <summary>
        /// Retrieves Ladder inspection message category from the global message storage. Null if 
        /// Ladder inspection category equal <see cref="Guid.Empty"/> or dont exist in message storage.
        /// </summary>
        public static IMessageCategory GetLadderInspectionCategory
        {
            // This searches the storage's categories on every access, without caching. A null
            // category list is treated as empty, so the result is null when nothing matches.
            get
            {
                return Array.Find(APEnvironment.MessageStorage.Categories ?? Array.Empty<IMessageCategory>(),
                                    cat => TypeGuidAttribute.FromObject(cat).Guid == LADDER_INSPECTION_CATEGORY);
            }
        }
    }
}
