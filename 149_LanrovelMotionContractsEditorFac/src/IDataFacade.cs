/*
 * Splits writing into two calls. ValidatePlcData takes the storage handlers along with every range
 * and limit parameter and returns an IValidationHandle carrying a bool ValidationResult.
 * SavePlcData takes that handle back together with a track type and handlers, so a handle must be
 * obtained before saving.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IDataFacade {
        /// <summary>
        /// The parameters largely mirror ICamEditorFacade.CamEditorSetMeasureSystemParameters, plus
        /// permission, track type, handlers and isSegmentBased.
        /// </summary>
        IValidationHandle ValidatePlcData(
            bool hasUserPermissionToModify,
            TrackType trackType,
            IDataStorageHandler[] dataStorageHandler,
            bool isSegmentBased,
            double referenceVelocity,
            double xMinRange,
            double xMaxRange,
            string xUnit,
            double yMinRange,
            double yMaxRange,
            string yUnit,
            DataModel dataModel,
            PointDistribution pointDistribution,
            int amountOfPoints,
            int maxSegments,
            int maxAllowedTracks,
            List<string> trackNames,
            List<int> maxTappets
        );

        void SavePlcData(IValidationHandle handle, TrackType trackType, IDataStorageHandler[] dataStorageHandler);
    }
}
