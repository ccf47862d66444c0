using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Sink for messages and decisions during import and export. Each message kind has a plain
    /// overload and an overload that ties the message to a project object through project handle
    /// and object guid. Long runs are expected to poll Aborting and stop when it becomes true.
    /// ResolveConflict is asked about an object that already exists in the target, and its answer
    /// decides whether that object is replaced, copied or skipped. ReportAdded, ReportReplaced and
    /// ReportSkipped record the outcome for each object.
    /// </summary>
    [ReleasedInterface]
    public interface IIecXchangeReporter
    {
        /// <summary>
        /// Reports an error
        /// </summary>
        /// <param name="stMessage">the message to report</param>
        void ReportError(string stMessage);
        /// <summary>
        /// Reports an error with an associated VirtualObject (for double click & goto definition)
        /// </summary>
        /// <param name="nProjectHandle">the project handle</param>
        /// <param name="objectGuid">the object guid of the reported object</param>
        /// <param name="stMessage">the message to report</param>
        void ReportError(int nProjectHandle, Guid objectGuid, string stMessage);
        /// <summary>
        /// Reports a warning
        /// </summary>
        /// <param name="stMessage">the message to report</param>
        void ReportWarning(string stMessage);
        /// <summary>
        /// Reports a warning with an associated object
        /// </summary>
        /// <param name="nProjectHandle">the project handle</param>
        /// <param name="objectGuid">the object guid of the reported object</param>
        /// <param name="stMessage">the message to report</param>
        void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage);
        /// <summary>
        /// Reports an information
        /// </summary>
        /// <param name="stMessage">the message to report</param>
        void ReportInformation(string stMessage);
        /// <summary>
        /// Reports a information with an associated object
        /// </summary>
        /// <param name="nProjectHandle">the project handle</param>
        /// <param name="objectGuid">the object guid of the reported object</param>
        /// <param name="stMessage">the message to report</param>
        void ReportInformation(int nProjectHandle, Guid objectGuid, string stMessage);
        /// <summary>
        /// Clears the reports messages
        /// </summary>
        void ClearMessages();
        /// <summary>
        /// Gets if the user wants to abort the actions
        /// </summary>
        bool Aborting { get; }
        /// <summary>
        /// Resolves a conflict
        /// </summary>
        /// <param name="nProjectHandle">the project handle</param>
        /// <param name="objectGuid">the object guid of the conflicting object</param>
        /// <returns>the type of solution to use</returns>
        ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid);
        /// <summary>
        /// Informs the reporter that the object has added to the project
        /// </summary>
        /// <param name="nProjectHandle">the project handle</param>
        /// <param name="objectGuid">the object guid of the object</param>
        void ReportAdded(int nProjectHandle, Guid objectGuid);
        /// <summary>
        /// Informs the reporter that the object has replaced an existing project
        /// </summary>
        /// <param name="nProjectHandle">the project handle</param>
        /// <param name="objectGuid">the object guid of the object</param>
        void ReportReplaced(int nProjectHandle, Guid objectGuid);
        /// <summary>
        /// Informs the reporter that the object cannot be added
        /// </summary>
        /// <param name="stObjectName">the object name of the object</param>
        void ReportSkipped(string stObjectName);
    }
}
