using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface IPendingPreparedParameters
    {
        /// <summary>
        /// Adds new PendingPreparedParameterValues
        /// </summary>
        /// <param name="nParameterId">ParameterId of the new prepared value</param>
        /// <param name="value">Value of the new prepared value</param>
        /// <param name="nBoxId">BoxId of the new prepared value</param>
        void AddValue(long nParameterId, object value, long nBoxId);

        /// <summary>
        /// Clears PendingPreparedParameter of a given id
        /// </summary>
        /// <param name="nParameterId">ParameterId of the PendingPreparedParameter to be cleared</param>
        void ClearParameter(long nParameterId);

        /// <summary>
        /// Gets a List of PendingPreparedParameters from a given BoxId
        /// </summary>
        /// <param name="nBoxId">BoxId of the PendingPreparedParameter for which you search</param>
        IEnumerable<long> GetParameters(long nBoxId);

        /// <summary>
        /// Contains a dictionary of parameterids and corresponding prepared pending value
        /// </summary>
        Dictionary<long, object> ParameterIdToValue { get; }

        /// <summary>
        /// Contains a dictionary of parameterids and boxids from where pending prepared parameters can be filled in
        /// </summary>
        Dictionary<long, long> IdToBoxId { get; }

        /// <summary>
        /// Returns true if there is still any pending prepared box left
        /// </summary>
        bool PreparedValuesPending { get; }
    }
}
