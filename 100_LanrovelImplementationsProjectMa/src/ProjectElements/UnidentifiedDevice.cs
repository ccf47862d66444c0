/*
 * Node for a device that could not be identified, holding the reason given when it was created.
 */
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.ProjectManager.ProjectElements
{
    internal class UnidentifiedDevice : ProjectElement, IUnidentifiedDevice
    {
        #region Public Constructors

        public UnidentifiedDevice(UnidentificationReason reason)
        {
            Reason = reason;
        }
        #endregion // Public Constructors


        #region IUnidentifiedDevice Membership

        /// <summary>
        /// Get-only, so the reason cannot change after construction.
        /// </summary>
        public UnidentificationReason Reason { get; }

        #endregion // IUnidentifiedDevice Membership
    }
}
