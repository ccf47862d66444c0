/*
 * Event argument types and one exception for the FDT integration. FdtEventArgs names an object by
 * project handle and GUID and is read-only once constructed. FdtResultEventArgs adds a success
 * flag on top of that. FdtFoundDtmArgs has settable properties, so a handler can change IgnoreDtm,
 * DtmProgID and OverrideDisplayLabel on the instance it receives.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.FdtIntegration
{
    [ReleasedClass]
    public class FdtFoundDtmArgs : EventArgs
    {
        #region members ------------------------------------------------------------

        /// <summary>
        /// Defaults to false. The two strings start as empty rather than null, so they read as ""
        /// unless a handler assigns them, and a handler may still set them to null.
        /// </summary>
        private bool _bIgnoreDtm = false;
        private string _stDtmProgID = string.Empty;
        private string _stOverrideDisplayLabel = string.Empty;

        #endregion

        #region properties ------------------------------------------------------------

        public bool IgnoreDtm
        {
            get { return _bIgnoreDtm; }
            set { _bIgnoreDtm = value; }
        }

        public string DtmProgID
        {
            get { return _stDtmProgID; }
            set { _stDtmProgID = value; }
        }

        public string OverrideDisplayLabel
        {
            get { return _stOverrideDisplayLabel; }
            set { _stOverrideDisplayLabel = value; }
        }
        #endregion
    }

    [ReleasedClass]
    public class FdtEventArgs : EventArgs
    {
        #region VARIABLES
        int _nProjectHandle = 0;
        Guid _objectGuid = Guid.Empty;
        #endregion

        #region CONSTRUCTOR

        public FdtEventArgs(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        #endregion

		#region PROPERTIES      
		public int ProjectHandle 
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			 get { return _objectGuid; }
		}

		#endregion
    }

    [ReleasedClass]
    public class FdtResultEventArgs : FdtEventArgs
    {
        #region VARIABLES
        /// <summary>
        /// The initial true is always overwritten, because the only declared constructor assigns
        /// bSuccess.
        /// </summary>
        bool _bSuccess = true;

        #endregion


        #region CONSTRUCTOR

        public FdtResultEventArgs(int nProjectHandle, Guid objectGuid, bool bSuccess) : base(nProjectHandle, objectGuid)
        {
            _bSuccess = bSuccess;
        }

        #endregion

        #region PROPERTIES
        public bool Success
        {
            get { return _bSuccess; }
        }

        #endregion
    }


    [ReleasedClass]
    public class FdtException : Exception
    {
        public FdtException(String message)
            :base(message)
        {

        }
    }
}
