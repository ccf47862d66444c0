/*
 * Holds one FDT service request and the helper used to retry it. FdtService carries the module,
 * reference GUID, service type and the writer, reader and end callbacks fixed at construction.
 * ServiceResult is written later, as replies are evaluated. ResentTimerState ties a service to the
 * one-shot timer that resends it.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace TCISupport.FDT
{
    public class FdtService : IFdtService
    {
        public FdtService(uint uiModuleID, uint uiModuleInstance, Guid guidReferenceNumber, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, AsyncCallback ServiceEndCallback)
        {
            ModuleID = uiModuleID;
            ModuleInstance = uiModuleInstance;
            ReferenceNumber = guidReferenceNumber;
            this.ServiceType = ServiceType;
            this.WriterCallback = WriterCallback;
            this.ReaderCallback = ReaderCallback;
            this.ServiceEndCallback = ServiceEndCallback;
        }

        #region IFdtService implementation

        public uint ModuleID
        {get;}

        public uint ModuleInstance
        {get;}

        public Guid ReferenceNumber
        {get;}

        public FdtServiceTypes ServiceType
        {get;}

        public AsyncCallback ServiceEndCallback
        {get;}

        public FdtWriterCallback WriterCallback
        {get;}

        public object FieldbusService
        {get;set;}

        #endregion

        #region IFdtService Implementation
        public FdtReaderCallback ReaderCallback
        {get;}

        public FdtServiceResults ServiceResult
        {get;set;}
        #endregion
    }

    #region ResentTimerState
    internal class ResentTimerState
    {
        internal ResentTimerState(IFdtService fdtService)
        {
            ExecutingFdtService = fdtService;
        }

        /// <summary>
        /// Arms a single shot 5 ms from now, and a period of -1 disables repeating. The timer is
        /// stored before it is armed so the callback can always dispose it.
        /// </summary>
        internal void SetAndStartTimer(System.Threading.Timer timer)
        {
            Timer = timer;

            if (Timer != null)
            {
                Timer.Change(5, -1);
            }
        }
        
        internal IFdtService ExecutingFdtService
        {get;}

        internal System.Threading.Timer Timer
        {get;private set;}

        /// <summary>
        /// Disposes the timer; the timer callback calls this before resending.
        /// </summary>
        internal void CleanUp()
        {
            if (Timer != null)
            {
                Timer.Dispose();
            }
        }
    }

    #endregion
}
