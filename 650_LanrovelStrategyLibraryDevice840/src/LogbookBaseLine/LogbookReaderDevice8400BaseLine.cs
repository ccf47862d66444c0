using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.StrategyLibrary.Device8400.Logbook;
using Lanrovel.StrategyLibrary.Device8400.LogbookBaseLine;

namespace Lanrovel.StrategyLibrary.Device8400.LogbookBaseLine
{
    /// <summary>
    /// Strategy to read the logbook from devices. There must have a catalog-based block for the dependency-injection to work.
    /// </summary>
    [StrategyComponentAttribute]
    public class LogbookReaderDevice8400BaseLine : ILogbookStrategy, IDeviceStrategy
    {
        /// <summary>
        /// Return value to check if the reading was aborted.
        /// </summary>
        private bool abortPending;

        /// <summary>
        /// Current state of the logbook.
        /// </summary>
        private LogbookReaderState currentState;

        /// <summary>
        /// Setting for the logbook.
        /// </summary>
        private LogBookSetting logBookSetting;

        /// <summary>
        /// List that contains the errors.
        /// </summary>
        private LXDErrorList lxdErrorList; 

        /// <summary>
        /// Reader for xml files from the catalog.
        /// </summary>
        private ILxdDescriptionManager lxdDescriptionManager;

        /// <summary>
        /// Parameter manager.
        /// </summary>
        private IParameterManager parameterManager;

        /// <summary>
        /// Gets or sets the parameter communication.
        /// </summary>
        /// <value>Parameter communication</value>
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        /// <summary>
        /// Gets or sets the reader for xml files from the catalog.
        /// </summary>
        /// <value>Catalog Services</value>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {   
                if (lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.lxdDescriptionManager;
            }

            set 
            {
                this.lxdDescriptionManager = value; 
            }
        }

        /// <summary>
        /// Gets or sets The IParameterManager
        /// </summary>
        /// <value>Parameter Manager</value>
        [Dependency]
        public IParameterManager ParameterManager
        {
            get
            {
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }

            set
            {
                this.parameterManager = value;
            }
        }

        /// <summary>
        /// Gets or sets Device
        /// </summary>
        /// <value>
        /// The Device
        /// </value>
        public IDevice Device { get; set; }
       
   
        /// <summary>
        /// Read logbook from device.
        /// </summary>
        /// <param name="subscriber">Subscriber for progress change information.</param>
        /// <returns>Logbook.</returns>
        public ILogbook Read(ILogbookReaderObserver subscriber)
        {
            // Counts ring entries requested so far. Both the limit check and the progress reports
            // use it.
            uint u32Counter = 0;
            bool rewriteCount = false;
            // A new logbook on every call; items from earlier reads are not kept.
            LogbookDevice8400BaseLine wLogbookDevice8400 = new LogbookDevice8400BaseLine();
            this.abortPending = false;

            subscriber.OnStateChanged(LogbookReaderState.Initializing, null, null);
            this.SetState(LogbookReaderState.Reading, subscriber);

            byte[] oldBuffer = null;

            // SetState with a terminal state ends the loop. The explicit breaks leave at once.
            while (this.currentState == LogbookReaderState.Reading)
            {
                if (abortPending)
                {
                    this.SetState(LogbookReaderState.Aborted, subscriber);
                    break;
                }

                if (rewriteCount)
                {
                    rewriteCount = false;
                }

                // read hardware logbook item.
                if (u32Counter >= MaxRingBufferItems)
                {
                    this.SetState(LogbookReaderState.Finished, subscriber);
                    break;
                }

                // The counter is increased before the read, so after reading entry n it reports
                // n+1 as progress.
                LogbookItemDevice8400BaseLine wLogbookItem = this.ReadValue(u32Counter++);
                if (wLogbookItem == null)
                {
                    this.SetState(LogbookReaderState.Error, subscriber);
                    break;
                }

                // check if no entry is in the logbook
                if (wLogbookItem.ErrorId == 0 && wLogbookItem.Time == 0)
                {
                    this.SetState(LogbookReaderState.Finished, subscriber);
                    break;
                }

                // if no new logbook item, then finished.
                if (wLogbookItem.EqualRawData(oldBuffer))
                {
                    this.SetState(LogbookReaderState.Finished, subscriber);
                    break;
                }

                oldBuffer = wLogbookItem.RawData;

                // if already read the item need for time
                if (wLogbookDevice8400.Contains(wLogbookItem))
                {
                    rewriteCount = true;
                }
                else
                {
                    lock (this.logbookLock)
                    {
                        wLogbookDevice8400.AddItem(wLogbookItem);
                    }

                    subscriber.OnItemRead(wLogbookItem);
                    // The total of 400 is a fixed value passed to the observer and is not the ring
                    // limit.
                    subscriber.OnProgressChanged(400, Convert.ToInt32(u32Counter));
                }   
            }

            // Reported as a full progress bar, counting the entry that ended the loop.
            subscriber.OnProgressChanged(Convert.ToInt32(u32Counter), Convert.ToInt32(u32Counter));
            return wLogbookDevice8400;
        }

        /// <summary>
        /// Gets all available LogbookColumns for this logbook reader.
        /// </summary>
        /// <value> ReadOnlyCollection of LogbookColumns. </value>
        [SuppressMessage("Microsoft.Maintainability", 
                         "CA1506:AvoidExcessiveClassCoupling", 
                         Justification = "Design")]
        public ReadOnlyCollection<LogbookColumn> LogbookColumns
        {
            get
            {
                // Columns come from LogbookDevice8400, not from the BaseLine logbook type that
                // Read returns.
                ILogbook logbook = new LogbookDevice8400();
                return logbook.Columns;
            }
        }

        /// <summary>
        /// Safety guard for logger.
        /// </summary>
        private readonly object logbookLock = new object();

        /// <summary>
        /// Abort the reading process of the logbook.
        /// </summary>
        public void Abort()
        {
            // Abort ongoing or start pending communication transaction.
            abortPending = true;
        }

        /// <summary>
        /// Convert an object from parameter manager to an <see cref="ILogbookItem" /> object.
        /// </summary>
        /// <param name="data">Collection of one possible logbook item.</param>
        /// <returns>Converted logbook item.</returns>
        public ILogbookItem ConvertToLogbookItem(object data)
        {
            // Function not used
            return null;
        }

        /// <summary>
        /// Gets a value indicating whether the device has the capability to delete the logbook.
        /// </summary>
        public bool CanDeleteLogbook
        {
            get { return true; }
        }

        /// <summary>
        /// Deletes this Logbook from the Device.
        /// </summary>
        /// <returns>True in case of Success, otherwise False.</returns>
        public IResult<bool> DeleteLogbook()
        {
            IResult<bool> res = new Result<bool>(false);
            // Writing 1 to code 2/21 clears the logbook on the device.
            IResult<ParameterId, bool> writeResult = this.ParameterCommunication.WriteByte(Device, new CodeId(2, 21), 1);

            if (writeResult.HasError == false)
            {
                res = new Result<bool>(true);
            }
            else
            {
                // On failure the write's own result, with its errors, is returned.
                res = writeResult;
            }

            return res;
        }

        /// <summary>
        /// Setting for the logbook.
        /// </summary>
        private Logbook.LogBookSetting LogBookSetting
        {
            get
            {       
                // Built once per reader instance, with the Device set at the time of first use.
                if (this.logBookSetting == null)
                {
                    LXDDevice lxdDevice = this.LxdDescriptionManager.GetLxd(Device);
                    this.logBookSetting = new LogBookSetting(Device, lxdDevice, this.ParameterManager);                    
                }
                return this.logBookSetting;
            }
        }

        /// <summary>
        /// List that contains the errors.
        /// </summary>
        private LXDErrorList LxdErrorList
        {
            get
            {
                if (this.lxdErrorList == null)
                {
                    LXDDevice lxdDevice = this.LxdDescriptionManager.GetLxd(Device);
                    // Throws NullReferenceException if GetLxd returns null. Inside ReadValue this
                    // becomes a null item and the Error state.
                    this.lxdErrorList = lxdDevice.ErrorList;
                }

                return this.lxdErrorList;
            }
        }

        /// <summary>
        /// Sets the state.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="observer">The observer.</param>
        private void SetState(LogbookReaderState value, ILogbookReaderObserver observer)
        {
            // The observer is told only about real state changes, so repeated calls with the same
            // state send nothing.
            if (this.currentState != value)
            {
                this.currentState = value;
                observer.OnStateChanged(this.currentState, null, null);
            }
        }

        /// <summary>
        /// Reads a logbook item from the ring buffer of the device.
        /// </summary>
        /// <param name="line">Entry in the ring buffer.</param>
        /// <returns>
        /// State which has the single item.
        /// </returns>
        private LogbookItemDevice8400BaseLine ReadValue(uint line)
        {
            try
            {
                // set pointer 
                if (!this.ParameterCommunication.WriteByte(Device, new CodeId(171, 0), (byte)line).HasError)
                {
                    IResult<ParameterId, byte[]> result = this.ParameterCommunication.ReadByteArray(Device, new CodeId(167, 0));
                    if (!result.HasError)
                    {
                        byte[] wData = result.ResultObject;
                        LogbookItemDevice8400BaseLine wLogbookItem = new LogbookItemDevice8400BaseLine(line, this.LxdErrorList, wData);

                        return wLogbookItem;
                    }
                }
            }
            catch(NullReferenceException)
            {
               // A NullReferenceException, for example from a missing error list or result object,
               // becomes null, and the read ends in the Error state.
               return null;
            } 
            catch
            {
                throw;
            }

            return null;
        }

        /// <summary>
        /// Maximum number of ring buffer items.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "This is only a getter and no other method can change the value.")]
        private static int MaxRingBufferItems
        {
            // Read uses this fixed limit of 8, not LogBookSetting.MaxRingBufferItems.
            get { return 8; }
        }
    }
}
