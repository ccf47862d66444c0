using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Keeps pending prepared values per implementation object, keyed by the object Guid.
    /// </summary>
    [Core.Components.ReleasedInterface]
    public interface ICFCPreparedParameterHandler
    {
        /// <summary>
        /// Creates a new Preparedparameter Handler for an boxobject
        /// </summary>
        /// <param name="objectGuid">ObjectGuid of the CFCImplementationobject</param>
        IPendingPreparedParameters GetOrAddParameter(Guid objectGuid);

        /// <summary>
        /// Try to get pengindingpreparedparameter from objectguide
        /// </summary>
        bool TryGetPendingPreparedParameters(Guid objectGuid, out IPendingPreparedParameters preparedParameters);

        /// <summary>
        /// Gets all Guids from objects with pending preparedparameter
        /// </summary>
        IEnumerable<Guid> ObjectsWithPendingPreparedParameters { get; }

        /// <summary>
        /// Removes PendingPreparedParameters from the implementation object
        /// </summary>
        /// <param name="objectGuid">ObjectGuid of the CFCImplementationobject</param>
        void ClearParameters(Guid objectGuid);

        /// <summary>
        /// Saves all pending Preparedparameters to implementation objects
        /// </summary>
        void SavePreparedParameters();
    }
}
