/*
 * Reads and writes IO-Link device parameters through an IO-Link master by tunnelling request
 * frames through one "SMI access" index parameter of the master. Each single access builds a
 * request frame, writes it into that parameter, then polls the same parameter until a matching
 * response frame arrives or five seconds pass. Read and Write map one IoLinkParameter onto an
 * index and sub index, and fall back to whole-index access with a bit merge when the device lacks
 * direct sub index access. ReadBlock and WriteBlock loop over many indices with cancellation and
 * progress reporting. They can bracket the loop with system command writes, and WriteBlock may
 * pre-read indices that are only partly overwritten. StartUp should run before use so that tracing
 * is set, though every trace call tolerates a null tracer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using IComponent = Lanrovel.Engineering.IComponent;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Engineering.Implementations.IoLink
{
    /// <summary>
    /// Registered as a component; the two managers arrive by dependency injection, either in
    /// StartUp or lazily from the property getters below.
    /// </summary>
    [ComponentAttribute]
    internal class IoLinkParameterCommunication2 : IIoLinkParameterCommunication2, IComponent
    {
        /// <summary>
        /// Upper limit, in milliseconds, for the polling loops in SmiAccessRead and SmiAccessWrite;
        /// with the minimum responseWaitTime of 10 this allows roughly 500 polls before a timeout
        /// result.
        /// </summary>
        private const int Timeout = 5000; // msec

        /// <summary>
        /// Messages wrapped in an ApplicationException when a frame or SMI value is built without
        /// throwing but reports itself invalid, so that both failure forms produce the same error
        /// kind.
        /// </summary>
        private const string CreatedReadRequestFrameIsInvalid = "Created read request frame is invalid";
        private const string CreatedReadRequestSmiAccessParameterValueIsInvalid = "Created read request SMI access parameter value is invalid";
        private const string CreatedWriteRequestFrameIsInvalid = "Created write request frame is invalid";
        private const string CreatedWriteRequestSmiAccessParameterValueIsInvalid = "Created write request SMI access parameter value is invalid";

        /// <summary>
        /// Command bytes passed to WriteBlockCommand, which parses them into the command parameter
        /// and writes them. The read block pairs ReadCommandParameterRecordDataReadStart with
        /// ReadCommandNormalOperation, and the write block pairs WriteCommandDataWriteStart with
        /// WriteCommandDataWriteEnd. BreakCommand is sent on cancellation, and the backup command
        /// follows a successful write end.
        /// </summary>
        private const byte ReadCommandParameterRecordDataReadStart = 0x01;
        private const byte ReadCommandNormalOperation = 0x02;
        private const byte WriteCommandDataWriteStart = 0x03;
        private const byte WriteCommandDataWriteEnd = 0x04;
        private const byte WriteCommandDataBackupToNonVolatileMemory = 0x05;
        private const byte BreakCommand = 0x06;

        /// <summary>
        /// Set only in StartUp; may remain null, which is why every use goes through the
        /// null-conditional operator or an explicit null check.
        /// </summary>
        private ITracing tracing;
        private IIndexParameterManager indexParameterManager;
        private IoLinkParameterManager ioLinkParameterManager;

        /// <summary>
        /// Getter injects services on first access if the field is still null, so a caller that
        /// skipped StartUp still gets a manager when SystemManager can supply one; otherwise null
        /// is returned.
        /// </summary>
        [Dependency]
        public IIndexParameterManager IndexParameterManager
        {
            get
            {
                if (this.indexParameterManager is null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.indexParameterManager;
            }
            set
            {
                this.indexParameterManager = value;
            }
        }

        /// <summary>
        /// Same lazy-injection pattern as IndexParameterManager; WriteBlockCommand, the block input
        /// constructors and the access lock query all depend on this manager.
        /// </summary>
        [Dependency]
        public IoLinkParameterManager IoLinkParameterManager
        {
            get
            {
                if (this.ioLinkParameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.ioLinkParameterManager;
            }
            set
            {
                this.ioLinkParameterManager = value;
            }
        }

        /// <summary>
        /// Injection is attempted only once SystemManager is initialized; tracing is fetched
        /// regardless, so later trace calls may find it null or set.
        /// </summary>
        public void StartUp()
        {
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Returns the master's parameter that carries the SMI request and response frames, or null
        /// when the device has no IO-Link function strategy, is not a master, or does not report a
        /// communication parameter address. The result is the smiAccessParameter argument expected
        /// by every other public method.
        /// </summary>
        public IIndexParameter GetSmiAccessParameter(IDevice device)
        {
            this.tracing?.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            // A device without a registered IO-Link strategy is treated like a non-master and
            // yields null rather than an exception.
            var functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (functionStrategy == null || !functionStrategy.IsIoLinkMaster(device))
            {
                this.tracing?.LeaveService(null);
                return null;
            }
            var capabilities = functionStrategy.GetDeviceCapabilities(device);
            if (capabilities == null || capabilities.CommunicationParameterAddress == null)
            {
                this.tracing?.LeaveService(null);
                return null;
            }
            // Index and sub index come from the master's capabilities; a null
            // IndexParameterManager also ends in a null result.
            IIndexParameter smiAccessParameter = this.IndexParameterManager?.GetIndexParameter(device, capabilities.CommunicationParameterAddress.Index, capabilities.CommunicationParameterAddress.SubIndex);
            this.tracing?.LeaveService(smiAccessParameter);
            return smiAccessParameter;

        }

        /// <summary>
        /// Reads one IO-Link parameter through the SMI parameter. Argument errors throw, while all
        /// communication and decoding failures are returned inside the ParameterReadResult with the
        /// SMI result attached. Valid ranges: terminal 1 to 255, response wait 10 to 10000 ms.
        /// </summary>
        public ParameterReadResult Read(IoLinkParameter ioLinkParameter, IIndexParameter smiAccessParameter, int terminalNumber, int responseWaitTime = 10)
        {
            this.tracing?.EnterService(ioLinkParameter, smiAccessParameter, terminalNumber, responseWaitTime);
            if ((ioLinkParameter == null) || (ioLinkParameter.Address == null))
            {
                throw new ArgumentNullException("ioLinkParameter");
            }
            if (smiAccessParameter == null)
            {
                throw new ArgumentNullException("smiAccessParameter");
            }
            // The terminal number is later converted with Convert.ToByte into the frame's port
            // field, so this check keeps it within a byte; 0 is rejected as well.
            if ((1 > terminalNumber) || (255 < terminalNumber))
            {
                throw new ArgumentOutOfRangeException("terminalNumber");
            }
            // Sleep interval between response polls; it does not change the overall 5 second
            // Timeout.
            if ((10 > responseWaitTime) || (10000 < responseWaitTime))
            {
                throw new ArgumentOutOfRangeException("responseWaitTime");
            }

            // Example: address 0x0040:3 without direct sub index support is read as 0x0040:0, and
            // the wanted bits are later cut out of the whole index with Extract; with support it
            // is read as 0x0040:3 and decoded with Read.
            byte subIndexToReadWith = ioLinkParameter.Address.SubIndex;
            if (ioLinkParameter.Address.SubIndex != 0 && !ioLinkParameter.DirectAccessToSubIndexSupported)
            {
                // no direct sub index access, read with sub index 0 to get complete index
                subIndexToReadWith = 0;
            }

            // A negative response also comes back with Error set, so the first branch below covers
            // timeouts, transport failures and device refusals alike.
            SmiAccessResult smiAccessResult = this.SmiAccessRead(ioLinkParameter.Address.Index, subIndexToReadWith, smiAccessParameter, terminalNumber, responseWaitTime);

            ParameterReadResult parameterReadResult;
            if ((smiAccessResult == null) || (smiAccessResult.Error != null))
            {
                parameterReadResult = new ParameterReadResult(smiAccessResult, ioLinkParameter, ParameterReadError.GetInstance_SmiAccessFailed(smiAccessResult?.Error));
            }
            else if (ioLinkParameter.Address.SubIndex == 0 || ioLinkParameter.DirectAccessToSubIndexSupported)
            {
                // read directly
                try
                {
                    // The response data covers exactly the addressed variable here, so Read
                    // interprets the whole bit array as this parameter's value.
                    IoLinkParameterValue ioLinkParameterValue = ioLinkParameter.Read(new BitArray(smiAccessResult.ResultFrame.Data));
                    parameterReadResult = ioLinkParameterValue.IsValid ?
                        new ParameterReadResult(smiAccessResult, ioLinkParameterValue, null) :
                        new ParameterReadResult(smiAccessResult, ioLinkParameterValue, ParameterReadError.GetInstance_ReadResultIsInvalid(ioLinkParameterValue));
                }
                catch (Exception exception)
                {
                    parameterReadResult = new ParameterReadResult(smiAccessResult, ioLinkParameter, ParameterReadError.GetInstance_ReadingValueFromSmiResultFailed(exception));
                }
            }
            else
            {
                // sub index access not supported, read with sub index 0
                try
                {
                    // The response holds the complete index, so Extract picks this parameter's
                    // bits out of it using the parameter's own sub index position.
                    IoLinkParameterValue ioLinkParameterValue = ioLinkParameter.Extract(new BitArray(smiAccessResult.ResultFrame.Data));
                    parameterReadResult = ioLinkParameterValue.IsValid ?
                        new ParameterReadResult(smiAccessResult, ioLinkParameterValue, null) :
                        new ParameterReadResult(smiAccessResult, ioLinkParameterValue, ParameterReadError.GetInstance_ReadResultIsInvalid(ioLinkParameterValue));
                }
                catch (Exception exception)
                {
                    parameterReadResult = new ParameterReadResult(smiAccessResult, ioLinkParameter, ParameterReadError.GetInstance_ExtractingReadValueFailed(exception));
                }
            }

            this.tracing?.LeaveService(parameterReadResult);
            return parameterReadResult;
        }

        /// <summary>
        /// Writes one parameter value. Without direct sub index access, a sub index other than 0 is
        /// written by a read-modify-write of the whole index at sub index 0, so that neighbouring
        /// sub indices keep their device values. Argument checks and ranges match Read.
        /// </summary>
        public ParameterWriteResult Write(IoLinkParameterValue ioLinkParameterValue, IIndexParameter smiAccessParameter, int terminalNumber, int responseWaitTime = 10)
        {
            this.tracing?.EnterService(ioLinkParameterValue, smiAccessParameter, terminalNumber, responseWaitTime);
            if ((ioLinkParameterValue == null) || (ioLinkParameterValue.Parameter == null) || (ioLinkParameterValue.Parameter.Address == null))
            {
                throw new ArgumentNullException("ioLinkParameterValue");
            }
            if (smiAccessParameter == null)
            {
                throw new ArgumentNullException("smiAccessParameter");
            }
            if ((1 > terminalNumber) || (255 < terminalNumber))
            {
                throw new ArgumentOutOfRangeException("terminalNumber");
            }
            if ((10 > responseWaitTime) || (10000 < responseWaitTime))
            {
                throw new ArgumentOutOfRangeException("responseWaitTime");
            }

            // Create byte array out of values of parameter value
            BitArray bitArrayToWrite;
            // Encoding happens before any device access, so a value that cannot be converted fails
            // without touching the device; in the compound path this array is replaced below.
            try
            {
                bitArrayToWrite = new BitArray(ioLinkParameterValue.GetByteArray(false));
            }
            catch (Exception exception)
            {
                ParameterWriteResult noAccessParameterWriteResult = new ParameterWriteResult(null, ioLinkParameterValue, ParameterWriteError.GetInstance_GetBitArrayToWriteFailed(exception));
                this.tracing?.LeaveService(noAccessParameterWriteResult);
                return noAccessParameterWriteResult;
            }

            // Compound case: the whole index is read first at sub index 0, then this value's bits
            // are overlaid with WriteToBitArray, and the merged index is written back. A failing
            // pre-read stops the write so the device is never sent a partial index.
            if (ioLinkParameterValue.Parameter.Address.SubIndex != 0 && !ioLinkParameterValue.Parameter.DirectAccessToSubIndexSupported)
            {
                // compound parameter, read index before with SubIndex 0 to be able to write an array (finally the overall bit lengths of all indexed parameters), 
                // take over the read bytes array into the corresponding array range and write this to the device again afterwards.
                SmiAccessResult precedingSmiAccessReadResult = this.SmiAccessRead(ioLinkParameterValue.Parameter.Address.Index, 0, smiAccessParameter, terminalNumber, responseWaitTime);


                if (precedingSmiAccessReadResult == null || precedingSmiAccessReadResult.Error != null)
                {
                    ParameterWriteResult noAccessParameterWriteResult = new ParameterWriteResult(null, ioLinkParameterValue, ParameterWriteError.GetInstance_PrecedingReadSmiAccessFailed(precedingSmiAccessReadResult?.Error));
                    this.tracing?.LeaveService(noAccessParameterWriteResult);
                    return noAccessParameterWriteResult;
                }
                else
                {
                    try
                    {
                        // The bit array takes the size of the read index data; WriteToBitArray is
                        // expected to place the value at the parameter's bit position within it.
                        bitArrayToWrite = new BitArray(precedingSmiAccessReadResult.ResultFrame.Data);
                        ioLinkParameterValue.WriteToBitArray(bitArrayToWrite);
                    }
                    catch (Exception exception)
                    {
                        ParameterWriteResult noAccessParameterWriteResult = new ParameterWriteResult(null, ioLinkParameterValue, ParameterWriteError.GetInstance_BuildBitArrayToWriteFailed(exception));
                        this.tracing?.LeaveService(noAccessParameterWriteResult);
                        return noAccessParameterWriteResult;
                    }
                }
            }

            // Get byte array out of bits
            byte[] byteArrayToWrite;
            try
            {
                // Integer division by 8 gives whole bytes only, for example 16 bits give 2 bytes.
                // A bit length that is not a multiple of 8 leaves CopyTo with too short an array,
                // which throws and ends in the catch below.
                byteArrayToWrite = new byte[bitArrayToWrite.Length / 8];
                bitArrayToWrite.CopyTo(byteArrayToWrite, 0);
            }
            catch (Exception exception)
            {
                ParameterWriteResult noAccessParameterWriteResult = new ParameterWriteResult(null, ioLinkParameterValue, ParameterWriteError.GetInstance_FillByteArrayToWriteFailed(exception));
                this.tracing?.LeaveService(noAccessParameterWriteResult);
                return noAccessParameterWriteResult;
            }

            // access is with SubIndex 0, unless the device supports direct sub index access
            byte subIndexToWriteWith = ioLinkParameterValue.Parameter.DirectAccessToSubIndexSupported ? ioLinkParameterValue.Parameter.Address.SubIndex : (byte)0;
            // Without direct support the sub index is forced to 0, matching the merged whole-index
            // data built above; with support the value's own sub index and its standalone bytes
            // are used.
            SmiAccessResult smiAccessResult = this.SmiAccessWrite(ioLinkParameterValue.Parameter.Address.Index, subIndexToWriteWith, byteArrayToWrite, smiAccessParameter, terminalNumber, responseWaitTime);

            ParameterWriteResult parameterWriteResult;
            // A negative response or timeout is reported as a write failure; both success branches
            // below return a result with no error.
            if (smiAccessResult == null || smiAccessResult.Error != null)
            {
                parameterWriteResult = new ParameterWriteResult(smiAccessResult, ioLinkParameterValue, ParameterWriteError.GetInstance_SmiAccessWriteFailed(smiAccessResult?.Error));
            }
            else if (ioLinkParameterValue.Parameter.Address.SubIndex == 0 || ioLinkParameterValue.Parameter.DirectAccessToSubIndexSupported)
            {
                // write directly
                parameterWriteResult = new ParameterWriteResult(smiAccessResult, ioLinkParameterValue, null);
            }
            else
            {
                // sub index access not supported, write complete index with sub index 0
                // the bit array has been modified before, so only a simple write follows
                parameterWriteResult = new ParameterWriteResult(smiAccessResult, ioLinkParameterValue, null);
            }

            this.tracing?.LeaveService(parameterWriteResult);
            return parameterWriteResult;
        }

        /// <summary>
        /// Reads a list of parameters grouped by index, one SMI read per index. Argument errors
        /// throw. A failure to build the grouped input is recorded in the result and returned, and
        /// all per-parameter outcomes are collected in the returned ReadBlockResult.
        /// </summary>
        public ReadBlockResult ReadBlock(IList<IoLinkParameter> ioLinkParameterList, IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, BackgroundWorker backgroundWorker, IProgress<Percentage> progress, int responseWaitTime = 10)
        {
            this.tracing?.EnterService(ioLinkParameterList, smiAccessParameter, terminalNumber, ioLinkDeviceDescription, backgroundWorker, progress, responseWaitTime);
            if (ioLinkParameterList == null)
            {
                throw new ArgumentNullException("ioLinkParameterList");
            }
            if (smiAccessParameter == null)
            {
                throw new ArgumentNullException("smiAccessParameter");
            }
            if ((1 > terminalNumber) || (255 < terminalNumber))
            {
                throw new ArgumentOutOfRangeException("terminalNumber");
            }
            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException("ioLinkDeviceDescription");
            }
            if ((10 > responseWaitTime) || (10000 < responseWaitTime))
            {
                throw new ArgumentOutOfRangeException("responseWaitTime");
            }

            // Created before the input so that an input construction failure can still be reported
            // through it.
            ReadBlockResult readBlockResult = new ReadBlockResult();

            ReadBlockInput readBlockInput;
            // Any exception from grouping the parameters, for example from the parameter manager,
            // is swallowed here and turned into a stored error without detail.
            try
            {
                readBlockInput = new ReadBlockInput(this.IoLinkParameterManager, ioLinkDeviceDescription, ioLinkParameterList);
            }
            catch
            {
                readBlockResult.SaveCreatingReadBlockInputError();
                this.tracing?.LeaveService(readBlockResult);
                return readBlockResult;
            }

            this.TraceDebug(Locator: "ReadBlock", string.Format("{0} parameters to read in {1} indices", readBlockInput.OverallCount, readBlockInput.IndicesToAccess.Count));
            // The private overload performs the device work and fills readBlockResult in place.
            this.ReadBlock(readBlockResult, readBlockInput, smiAccessParameter, terminalNumber, ioLinkDeviceDescription, backgroundWorker, progress, responseWaitTime);

            this.tracing?.LeaveService(readBlockResult);
            return readBlockResult;
        }

        /// <summary>
        /// Writes a list of parameter values. The sequence is an optional pre-read of partly
        /// written indices, then an optional start command, then one access per index, then the end
        /// command and the data storage backup. Each step can stop the sequence, and the partly
        /// filled WriteBlockResult is always returned rather than thrown.
        /// </summary>
        public WriteBlockResult WriteBlock(IList<IoLinkParameterValue> ioLinkParameterValueList, IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, BackgroundWorker backgroundWorker, IProgress<Percentage> progress, int responseWaitTime = 10)
        {
            this.tracing?.EnterService(ioLinkParameterValueList, smiAccessParameter, terminalNumber, ioLinkDeviceDescription, backgroundWorker, progress, responseWaitTime);
            if (ioLinkParameterValueList == null)
            {
                throw new ArgumentNullException("ioLinkParameterValueList");
            }
            if (smiAccessParameter == null)
            {
                throw new ArgumentNullException("smiAccessParameter");
            }
            if ((1 > terminalNumber) || (255 < terminalNumber))
            {
                throw new ArgumentOutOfRangeException("terminalNumber");
            }
            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException("ioLinkDeviceDescription");
            }
            if ((10 > responseWaitTime) || (10000 < responseWaitTime))
            {
                throw new ArgumentOutOfRangeException("responseWaitTime");
            }

            WriteBlockResult writeBlockResult = new WriteBlockResult();

            WriteBlockInput writeBlockInput;
            try
            {
                writeBlockInput = new WriteBlockInput(this.IoLinkParameterManager, ioLinkDeviceDescription, ioLinkParameterValueList);
            }
            catch
            {
                writeBlockResult.SaveCreatingWriteBlockInputError();
                this.tracing?.LeaveService(writeBlockResult);
                return writeBlockResult;
            }

            this.TraceDebug(Locator: "WriteBlock", string.Format("{0} parameter values to write in {1} indices", writeBlockInput.OverallCount, writeBlockInput.IndicesToAccess.Count));
            // Indices where only some sub indices change need their current device content, so
            // these are read up front; an empty pre-read input skips this step.
            if (writeBlockInput.PrecedingReadBlockInput != null && 0 < writeBlockInput.PrecedingReadBlockInput.OverallCount)
            {
                writeBlockResult.PrecedingReadBlockResult = new PreReadBlockResult();
                this.PreReadBlock(writeBlockResult.PrecedingReadBlockResult, writeBlockInput.PrecedingReadBlockInput, smiAccessParameter, terminalNumber, ioLinkDeviceDescription, backgroundWorker, responseWaitTime);

                // If the pre-read outcome is unacceptable, the block ends before any command or
                // write reaches the device.
                if (!writeBlockResult.EvaluatePrecedingReadBlock())
                {
                    this.tracing?.LeaveService(writeBlockResult);
                    return writeBlockResult;
                }
            }

            // Block command usage depends on the device description and the number of values; when
            // false, no start, end or break commands are sent.
            writeBlockResult.DetermineBlockCommandUsage(ioLinkDeviceDescription, writeBlockInput.OverallCount);
            this.TraceDebug(Locator: "WriteBlock", string.Format("{0}={1}", nameof(writeBlockResult.BlockCommandUsage), writeBlockResult.BlockCommandUsage));
            // Backup to non-volatile memory is requested at the end only when this is set and the
            // end command, if any, succeeded.
            writeBlockResult.DetermineDataStorageSupported(ioLinkDeviceDescription);
            this.TraceDebug(Locator: "WriteBlock", string.Format("{0}={1}", nameof(writeBlockResult.DataStorageSupported), writeBlockResult.DataStorageSupported));

            // A failed start command ends the block before any parameter is written.
            if (writeBlockResult.BlockCommandUsage)
            {
                WriteCommandResult writeCommandResult = this.WriteBlockCommand(WriteCommandDataWriteStart, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                if (!writeBlockResult.SaveStartCommandResult(writeCommandResult))
                {
                    this.tracing?.LeaveService(writeBlockResult);
                    return writeBlockResult;
                }
            }

            // Indices are processed in the order given by the input, one SMI write per index.
            foreach (ushort index in writeBlockInput.IndicesToAccess)
            {
                // Cancellation is checked once per index, so an index already started finishes
                // first. With block commands a break command is sent before the abort is recorded.
                if (backgroundWorker != null && backgroundWorker.WorkerSupportsCancellation && backgroundWorker.CancellationPending)
                {
                    if (writeBlockResult.BlockCommandUsage)
                    {
                        WriteCommandResult writeCommandResult = this.WriteBlockCommand(BreakCommand, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                        if (!writeBlockResult.SaveBreakCommandResult(writeCommandResult))
                        {
                            this.tracing?.LeaveService(writeCommandResult);
                            return writeBlockResult;
                        }
                    }
                    writeBlockResult.SaveAbortByUserInformation();
                    this.tracing?.LeaveService(writeBlockResult);
                    return writeBlockResult;
                }

                // A null classification skips the index without writing or reporting anything.
                BlockAccessData.IndexAccessClassification? indexAccessClassification = writeBlockInput.GetIndexAccessClassification(index);

                if (indexAccessClassification != null)
                {
                    // Values are keyed by sub index in ascending order; an index with no values is
                    // skipped.
                    SortedDictionary<byte, IoLinkParameterValue> parameterValuesToWriteForGivenIndex = writeBlockInput.GetParameterValuesToWrite(index);
                    if (parameterValuesToWriteForGivenIndex != null && 0 < parameterValuesToWriteForGivenIndex.Values?.Count)
                    {
                        bool? doesContinue;


                        // Case 1 writes a single whole-index value, case 2 builds the whole index
                        // from values covering all sub indices, and case 3 merges some sub index
                        // values into the pre-read index content.
                        switch (indexAccessClassification)
                        {
                            // Case 1
                            case BlockAccessData.IndexAccessClassification.AccessToOverallIndexViaSubIndexZero:
                                // a[0xjj || 0] Read => One parameter, sub index value 0
                                this.TraceDebug(Locator: "Write block [1|no sub index access]", $"0x{index:X4}:0x00");
                                // If the classification says whole-index access but no value sits
                                // at sub index 0, the block stops with an internal error instead
                                // of writing something else.
                                if (parameterValuesToWriteForGivenIndex.TryGetValue(0, out IoLinkParameterValue subIndexZeroParameterValue))
                                {
                                    doesContinue = this.WriteBlock_Case1(subIndexZeroParameterValue, writeBlockResult, writeBlockInput, smiAccessParameter, terminalNumber, backgroundWorker, progress, responseWaitTime);
                                }
                                else
                                {
                                    // The internal error goes both to the background worker, as
                                    // percentage -1, and into the result.
                                    InternalError internalError = new InternalError(index, Resources.InternalErrorMissingParameterValueToWriteWithSubIndex0, true);
                                    ReportProgress(backgroundWorker, internalError);
                                    writeBlockResult.SaveInternalErrorInformation(internalError);
                                    doesContinue = false;
                                }
                                break;
                            // Case 2
                            case BlockAccessData.IndexAccessClassification.AccessToAllSubIndices:
                                // a[0xjj || 0] Done => One parameter per sub index
                                this.TraceDebug(Locator: "Write block [2|all sub indices at once]", $"0x{index:X4}:0x00");
                                // Any return value other than true stops the whole block; the end
                                // and backup commands are then not sent.
                                doesContinue = this.WriteBlock_Case2(index, parameterValuesToWriteForGivenIndex, writeBlockResult, writeBlockInput, smiAccessParameter, terminalNumber, backgroundWorker, progress, responseWaitTime);
                                break;
                            // Case 3
                            default:
                                this.TraceDebugWriteCase3(Locator: "Write block list [3|not all sub indices affected]", index, parameterValuesToWriteForGivenIndex);
                                // Relies on PreReadBlock having stored the read result for this
                                // index earlier in this method.
                                doesContinue = this.WriteBlock_Case3(index, parameterValuesToWriteForGivenIndex, writeBlockResult, writeBlockInput, smiAccessParameter, terminalNumber, backgroundWorker, progress, responseWaitTime);
                                break;
                        }

                        // doesContinue is a nullable bool, so only an explicit true lets the loop
                        // go on.
                        if (doesContinue != true)
                        {
                            this.tracing?.LeaveMethod(writeBlockResult);
                            return writeBlockResult;
                        }
                    }
                }
            }

            // Stays true when no block commands are used, so the backup step depends only on
            // DataStorageSupported in that case.
            bool endSuccess = true;
            if (writeBlockResult.BlockCommandUsage)
            {
                WriteCommandResult writeCommandResult = this.WriteBlockCommand(WriteCommandDataWriteEnd, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                endSuccess = writeBlockResult.SaveEndCommandResult(writeCommandResult);
            }

            // The backup outcome is stored but does not change control flow; the result is
            // returned in either case.
            if (writeBlockResult.DataStorageSupported && endSuccess)
            {
                WriteCommandResult writeCommandResult = this.WriteBlockCommand(WriteCommandDataBackupToNonVolatileMemory, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                writeBlockResult.SaveDownloadStoreCommandResult(writeCommandResult);
            }

            this.tracing?.LeaveMethod(writeBlockResult);
            return writeBlockResult;
        }

        /// <summary>
        /// Returns false when the device description does not declare the access lock parameter or
        /// the manager cannot derive it. Returns null when reading it fails or the value does not
        /// convert to bool, and otherwise the converted value. ReadBlock uses this to decide on
        /// block commands.
        /// </summary>
        public bool? GetParameterWriteAccessLockStatus(IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, int responseWaitTime = 10)
        {
            this.tracing?.EnterService(smiAccessParameter, terminalNumber, ioLinkDeviceDescription, responseWaitTime);
            if (smiAccessParameter == null)
            {
                throw new ArgumentNullException("smiAccessParameter");
            }
            if (ioLinkDeviceDescription == null)
            {
                throw new ArgumentNullException("ioLinkDeviceDescription");
            }

            // Features or SupportedAccessLocksParameter being null counts as unsupported.
            var accessLockParameterIsSupported = ioLinkDeviceDescription.Features?.SupportedAccessLocksParameter != null && ioLinkDeviceDescription.Features.SupportedAccessLocksParameter == true;

            if (accessLockParameterIsSupported == false)
            {
                this.tracing?.LeaveService(false);
                return false;
            }

            // The access lock is taken from the device description's variable collection at index
            // 0x000C, sub index 1.
            IoLinkParameter accessLockParameter = this.IoLinkParameterManager?.GetParameterDerivedFromVariableCollection(ioLinkDeviceDescription, new IoLinkParameterAddress(0x000c, 1));
            if (accessLockParameter == null)
            {
                this.tracing?.LeaveService(false);
                return false;
            }

            // The read uses a fixed response wait of 10 ms instead of the caller's
            // responseWaitTime. terminalNumber is not checked here, so an out-of-range value makes
            // Read throw.
            ParameterReadResult parameterReadResult = this.Read(accessLockParameter, smiAccessParameter, terminalNumber, 10);

            // Any failed read, including a negative device response, yields null (unknown) rather
            // than false.
            if (parameterReadResult.ParameterValue == null || parameterReadResult.ParameterReadError != null)
            {
                this.tracing?.LeaveService();
                return null;
            }

            bool? accessLockStatus = null;
            try
            {
                // Convert.ToBoolean treats non-zero numbers as true and zero as false and accepts
                // "True" or "False" strings; other types throw, which leaves the status null.
                accessLockStatus = Convert.ToBoolean(parameterReadResult.ParameterValue.GetValue());
            }
            catch
            { }

            this.tracing?.LeaveService(accessLockStatus);
            return accessLockStatus;
        }

        /// <summary>
        /// Performs one read request through the SMI parameter. It builds a read request frame,
        /// writes its bytes as the SMI parameter value, then polls the SMI parameter until a
        /// positive read response or a negative response appears. Every failure returns an
        /// SmiAccessResult with an error instead of throwing; only a positive response returns with
        /// no error.
        /// </summary>
        private SmiAccessResult SmiAccessRead(ushort index, byte subIndex, IParameter smiAccessParameter, int terminalNumber, int responseWaitTime = 10)
        {
            IoLinkParameterCommunicationFrame requestFrame;
            try
            {
                // A read request carries no payload, hence the null data; Convert.ToByte relies on
                // callers having limited terminalNumber to 1..255.
                requestFrame = new IoLinkParameterCommunicationFrame(IoLinkParameterCommunicationFrame.RequestResponse.ReadRequest, Convert.ToByte(terminalNumber), index, subIndex, null);
                if (requestFrame.Valid == false)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_CreatingRequestFrameFailed(new ApplicationException(CreatedReadRequestFrameIsInvalid)));
                }
            }
            catch (Exception exception)
            {
                return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_CreatingRequestFrameFailed(exception));
            }
            this.TraceDebug("SmiAccessRead", requestFrame);

            IParameterValue requestSmiAccessValue;
            try
            {
                // The request frame is serialized with GetAllBytes and wrapped as a value of the
                // SMI parameter so that the index parameter manager can send it.
                requestSmiAccessValue = this.IndexParameterManager.CreateParameterValue(smiAccessParameter, null, requestFrame.GetAllBytes());
                if (requestSmiAccessValue.IsValid == false)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_CreatingRequestSmiAccessValueFailed(new ApplicationException(CreatedReadRequestSmiAccessParameterValueIsInvalid)));
                }
            }
            catch (Exception exception)
            {
                return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_CreatingRequestSmiAccessValueFailed(exception));
            }
            try
            {
                // Writing the request is what triggers the master to perform the device access;
                // the response is fetched afterwards by reading the same parameter.
                IParameterResult parameterResult = this.IndexParameterManager.Write(requestSmiAccessValue);
                if (parameterResult.HasError || parameterResult.Error != null)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_WritingRequestSmiAccessValueFailed(parameterResult.Error));
                }
            }
            catch (Exception exception)
            {
                return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_WritingRequestSmiAccessValueFailed(exception));
            }

            IoLinkParameterCommunicationFrame responseFrame = null;
            // The deadline is fixed once, so the total wait is about 5 seconds regardless of
            // responseWaitTime; the last poll may start just before the deadline and finish after
            // it.
            DateTime limit = DateTime.Now + TimeSpan.FromMilliseconds(Timeout);
            while (responseFrame == null && DateTime.Now < limit)
            {
                // Sleeping first gives the master time to process the request before the first
                // read.
                System.Threading.Thread.Sleep(responseWaitTime);
                IParameterResult parameterResult = this.IndexParameterManager.Read(smiAccessParameter);
                // A failing read of the SMI parameter aborts at once instead of retrying until the
                // timeout.
                if (parameterResult == null || parameterResult.ParameterValue?.DeviceValue == null || parameterResult.HasError)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_ReadingResponseSmiAccessValueFailed(parameterResult?.Error));
                }
                byte[] responseData = parameterResult.ParameterValue.DeviceValue as byte[];
                if (responseData == null)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_ReadingResponseSmiAccessValueFailed(parameterResult?.Error));
                }
                // Invalid frames and valid frames of other types, such as a still-pending earlier
                // content, are ignored and polling continues.
                var receivedFrame = new IoLinkParameterCommunicationFrame(responseData);
                if (receivedFrame.Valid)
                {
                    if (receivedFrame.ReqRes == IoLinkParameterCommunicationFrame.RequestResponse.PositiveReadResponse || receivedFrame.ReqRes == IoLinkParameterCommunicationFrame.RequestResponse.NegativeResponse)
                    {
                        // Trim is applied before the frame is kept, so the returned ResultFrame is
                        // the trimmed one whose Data callers turn into bit arrays.
                        receivedFrame.Trim();
                        responseFrame = receivedFrame;
                    }
                }
            }
            // Null here means the deadline passed without an accepted frame.
            if (responseFrame == null)
            {
                return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_TimeoutWhileWaitingForValidResponse());
            }

            this.TraceDebug("SmiAccessRead", responseFrame);

            // A negative response is returned with its frame and the decoded error, so callers can
            // see both the device's answer and the failure.
            if (responseFrame.ReqRes == IoLinkParameterCommunicationFrame.RequestResponse.NegativeResponse)
            {
                return new SmiAccessResult(index, subIndex, responseFrame, SmiAccessError.GetInstance_NegativeResponseFrameReceived(responseFrame.GetError()));
            }

            return new SmiAccessResult(index, subIndex, responseFrame, null);
        }

        /// <summary>
        /// Same request and poll sequence as SmiAccessRead, but the request frame carries
        /// dataToWrite and the accepted replies are a positive write response or a negative
        /// response.
        /// </summary>
        private SmiAccessResult SmiAccessWrite(ushort index, byte subIndex, byte[] dataToWrite, IParameter smiAccessParameter, int terminalNumber, int responseWaitTime = 10)
        {
            IoLinkParameterCommunicationFrame requestFrame;
            try
            {
                // dataToWrite goes into the frame as given; validity of the combined frame is
                // checked immediately below.
                requestFrame = new IoLinkParameterCommunicationFrame(IoLinkParameterCommunicationFrame.RequestResponse.WriteRequest, Convert.ToByte(terminalNumber), index, subIndex, dataToWrite);
                if (requestFrame.Valid == false)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_CreatingRequestFrameFailed(new ApplicationException(CreatedWriteRequestFrameIsInvalid)));
                }
            }
            catch (Exception exception)
            {
                return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_CreatingRequestFrameFailed(exception));
            }
            this.TraceDebug(nameof(this.SmiAccessWrite), requestFrame);

            IParameterValue requestSmiAccessValue;
            try
            {
                requestSmiAccessValue = this.IndexParameterManager.CreateParameterValue(smiAccessParameter, null, requestFrame.GetAllBytes());
                if (requestSmiAccessValue.IsValid == false)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_CreatingRequestSmiAccessValueFailed(new ApplicationException(CreatedWriteRequestSmiAccessParameterValueIsInvalid)));
                }
            }
            catch (Exception exception)
            {
                return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_CreatingRequestSmiAccessValueFailed(exception));
            }
            try
            {
                IParameterResult parameterResult = this.IndexParameterManager.Write(requestSmiAccessValue);
                if (parameterResult.HasError || parameterResult.Error != null)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_WritingRequestSmiAccessValueFailed(parameterResult.Error));
                }
            }
            catch (Exception exception)
            {
                return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_WritingRequestSmiAccessValueFailed(exception));
            }

            IoLinkParameterCommunicationFrame responseFrame = null;
            DateTime limit = DateTime.Now + TimeSpan.FromMilliseconds(Timeout);
            while (responseFrame == null && DateTime.Now < limit)
            {
                System.Threading.Thread.Sleep(responseWaitTime);
                IParameterResult parameterResult;
                parameterResult = this.IndexParameterManager.Read(smiAccessParameter);
                if (parameterResult == null || parameterResult.ParameterValue?.DeviceValue == null || parameterResult.HasError)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_ReadingResponseSmiAccessValueFailed(parameterResult?.Error));
                }
                byte[] responseData = parameterResult.ParameterValue.DeviceValue as byte[];
                if (responseData == null)
                {
                    return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_ReadingResponseSmiAccessValueFailed(parameterResult?.Error));
                }
                var receivedFrame = new IoLinkParameterCommunicationFrame(responseData);
                if (receivedFrame.Valid)
                {
                    // A positive read response is not accepted here, so a stale read reply in the
                    // SMI parameter keeps the loop polling.
                    if (receivedFrame.ReqRes == IoLinkParameterCommunicationFrame.RequestResponse.PositiveWriteResponse || receivedFrame.ReqRes == IoLinkParameterCommunicationFrame.RequestResponse.NegativeResponse)
                    {
                        receivedFrame.Trim();
                        responseFrame = receivedFrame;
                    }
                }
            }
            if (responseFrame == null)
            {
                return new SmiAccessResult(index, subIndex, null, SmiAccessError.GetInstance_TimeoutWhileWaitingForValidResponse());
            }

            this.TraceDebug(nameof(this.Write), responseFrame);
            if (responseFrame.ReqRes == IoLinkParameterCommunicationFrame.RequestResponse.NegativeResponse)
            {
                return new SmiAccessResult(index, subIndex, responseFrame, SmiAccessError.GetInstance_NegativeResponseFrameReceived(responseFrame.GetError()));
            }

            return new SmiAccessResult(index, subIndex, responseFrame, null);
        }

        /// <summary>
        /// Sends one system command byte to the device by writing the command parameter derived
        /// from the device description at index 0x0002, sub index 0. The actual transfer goes
        /// through the public Write, so sub index handling and error mapping are the same as for
        /// any parameter.
        /// </summary>
        private WriteCommandResult WriteBlockCommand(byte commandValue, IoLinkDeviceDescription ioLinkDeviceDescription, IIndexParameter smiAccessParameter, int terminalNumber, int responseWaitTime = 10)
        {
            // Internal => Find corresponding parameter
            IoLinkParameter commandParameter;
            try
            {
                // Both an exception and a null result from the manager lead to the same "parameter
                // not found" error.
                commandParameter = this.IoLinkParameterManager.GetParameterDerivedFromVariableCollection(ioLinkDeviceDescription, new IoLinkParameterAddress(0x0002, 0));
            }
            catch
            {
                return new WriteCommandResult(null, WriteCommandError.GetInstance_SystemCommandParameterNotFound());
            }
            if (commandParameter == null)
            {
                return new WriteCommandResult(null, WriteCommandError.GetInstance_SystemCommandParameterNotFound());
            }

            // Internal => Create parameter value
            IoLinkParameterValue commandParameterValue;
            try
            {
                // The byte is passed as two upper-case hex digits, for example
                // WriteCommandDataWriteEnd 0x04 becomes "04", and Parse turns it into the
                // parameter's value.
                commandParameterValue = commandParameter.Parse(commandValue.ToString("X2"));
            }
            catch
            {
                return new WriteCommandResult(null, WriteCommandError.GetInstance_SystemCommandValueCreationFailed());
            }
            if (commandParameterValue == null)
            {
                return new WriteCommandResult(null, WriteCommandError.GetInstance_SystemCommandValueCreationFailed());
            }

            // Write parameter value
            ParameterWriteResult writeResult = this.Write(commandParameterValue, smiAccessParameter, terminalNumber, responseWaitTime);

            // Evaluate write result
            if (writeResult.ParameterWriteError != null)
            {
                return new WriteCommandResult(writeResult, WriteCommandError.GetInstance_ParameterWriteErrorOccured(writeResult.ParameterWriteError));
            }

            return new WriteCommandResult(writeResult, null);
        }

        /// <summary>
        /// Does the device work for the public ReadBlock. Each index is read once at sub index 0
        /// and its parameters are decoded from that single response, optionally inside a read start
        /// and normal operation command pair. Results are stored in readBlockResult as they are
        /// produced, and a false return from any Save method stops the whole block.
        /// </summary>
        private void ReadBlock(ReadBlockResult readBlockResult, ReadBlockInput readBlockInput, IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, BackgroundWorker backgroundWorker, IProgress<Percentage> progress, int responseWaitTime = 10)
        {
            // The access lock status, which may be null for unknown, feeds into the block command
            // decision together with the device description and the parameter count.
            bool? parameterWriteAccessLockStatus = this.GetParameterWriteAccessLockStatus(smiAccessParameter, terminalNumber, ioLinkDeviceDescription, responseWaitTime);
            readBlockResult.DetermineBlockCommandUsage(parameterWriteAccessLockStatus, ioLinkDeviceDescription, readBlockInput.OverallCount);
            this.TraceDebug(Locator: "ReadBlock", string.Format("{0}={1}", nameof(readBlockResult.BlockCommandUsage), readBlockResult.BlockCommandUsage));

            if (readBlockResult.BlockCommandUsage)
            {
                WriteCommandResult writeCommandResult = this.WriteBlockCommand(ReadCommandParameterRecordDataReadStart, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                if (!readBlockResult.SaveStartCommandResult(writeCommandResult))
                {
                    return;
                }
            }

            // Cancellation is checked before each index, so the index in progress always
            // completes.
            foreach (ushort index in readBlockInput.IndicesToAccess)
            {
                if (backgroundWorker != null && backgroundWorker.WorkerSupportsCancellation && backgroundWorker.CancellationPending)
                {
                    if (readBlockResult.BlockCommandUsage)
                    {
                        WriteCommandResult writeCommandResult = this.WriteBlockCommand(BreakCommand, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                        if (!readBlockResult.SaveBreakCommandResult(writeCommandResult))
                        {
                            return;
                        }
                    }
                    readBlockResult.SaveAbortByUserInformation();
                    return;
                }

                SortedDictionary<byte, IoLinkParameter> parametersToReadForGivenIndex = readBlockInput.GetParametersToRead(index);
                if (parametersToReadForGivenIndex != null && 0 < parametersToReadForGivenIndex.Values?.Count)
                {
                    // Every index is read whole at sub index 0, regardless of direct sub index
                    // support, because several parameters of one index may be wanted.
                    SmiAccessResult smiAccessResult = this.SmiAccessRead(index, 0, smiAccessParameter, terminalNumber, responseWaitTime);

                    // On failure every parameter of the index gets its own failed result, so
                    // progress and counts stay per parameter; the block then continues with the
                    // next index.
                    if (smiAccessResult == null || smiAccessResult.Error != null)
                    {
                        foreach (IoLinkParameter ioLinkParameter in parametersToReadForGivenIndex.Values)
                        {
                            ParameterReadResult noAccessParameterReadResult = new ParameterReadResult(smiAccessResult, ioLinkParameter, ParameterReadError.GetInstance_SmiAccessFailed(smiAccessResult?.Error));
                            ReportProgress(backgroundWorker, progress, readBlockResult, readBlockInput, noAccessParameterReadResult);
                            if (!readBlockResult.SaveParameterReadResult(noAccessParameterReadResult))
                            {
                                return;
                            }
                        }
                        continue;
                    }
                    else if (1 == parametersToReadForGivenIndex.Count && parametersToReadForGivenIndex.TryGetValue(0, out IoLinkParameter ioLinkParameter))
                    {
                        ParameterReadResult parameterReadResult;
                        // read directly
                        try
                        {
                            // Single-parameter case at sub index 0: the response is the
                            // parameter's complete value, so Read is used instead of Extract.
                            IoLinkParameterValue ioLinkParameterValue = ioLinkParameter.Read(new BitArray(smiAccessResult.ResultFrame.Data));
                            parameterReadResult = ioLinkParameterValue.IsValid ?
                                new ParameterReadResult(smiAccessResult, ioLinkParameterValue, null) :
                                new ParameterReadResult(smiAccessResult, ioLinkParameterValue, ParameterReadError.GetInstance_ReadResultIsInvalid(ioLinkParameterValue));
                        }
                        catch (Exception exception)
                        {
                            parameterReadResult = new ParameterReadResult(smiAccessResult, ioLinkParameter, ParameterReadError.GetInstance_ReadingValueFromSmiResultFailed(exception));
                        }
                        ReportProgress(backgroundWorker, progress, readBlockResult, readBlockInput, parameterReadResult);
                        if (!readBlockResult.SaveParameterReadResult(parameterReadResult))
                        {
                            return;
                        }
                        continue;
                    }
                    else
                    {
                        // Keys are iterated in ascending sub index order, and each parameter's
                        // bits are extracted from the same response data.
                        foreach (byte subIndex in parametersToReadForGivenIndex.Keys)
                        {
                            // extracting each IO-Link parameter
                            ParameterReadResult parameterReadResult;
                            ioLinkParameter = parametersToReadForGivenIndex[subIndex];
                            try
                            {
                                IoLinkParameterValue ioLinkParameterValue = ioLinkParameter.Extract(new BitArray(smiAccessResult.ResultFrame.Data));

                                parameterReadResult = ioLinkParameterValue.IsValid ?
                                    new ParameterReadResult(smiAccessResult, ioLinkParameterValue, null) :
                                    new ParameterReadResult(smiAccessResult, ioLinkParameterValue, ParameterReadError.GetInstance_ReadResultIsInvalid(ioLinkParameterValue));
                            }
                            catch (Exception exception)
                            {
                                parameterReadResult = new ParameterReadResult(smiAccessResult, ioLinkParameter, ParameterReadError.GetInstance_ExtractingReadValueFailed(exception));
                            }
                            ReportProgress(backgroundWorker, progress, readBlockResult, readBlockInput, parameterReadResult);
                            if (!readBlockResult.SaveParameterReadResult(parameterReadResult))
                            {
                                return;
                            }
                        }
                    }
                }
            }

            // The normal operation command is sent only when the loop ran to the end; the early
            // returns above skip it.
            if (readBlockResult.BlockCommandUsage)
            {
                WriteCommandResult writeCommandResult = this.WriteBlockCommand(ReadCommandNormalOperation, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                readBlockResult.SaveEndCommandResult(writeCommandResult);
            }
        }

        /// <summary>
        /// Reads whole indices at sub index 0 for WriteBlock, optionally inside the read start and
        /// normal operation commands. It stores the raw SMI results by index for WriteBlock_Case3
        /// to merge into. No progress is reported here.
        /// </summary>
        private void PreReadBlock(PreReadBlockResult preReadBlockResult, PreReadBlockInput preReadBlockInput, IIndexParameter smiAccessParameter, int terminalNumber, IoLinkDeviceDescription ioLinkDeviceDescription, BackgroundWorker backgroundWorker, int responseWaitTime = 10)
        {
            preReadBlockResult.DetermineBlockCommandUsage(ioLinkDeviceDescription, preReadBlockInput.OverallCount);
            this.TraceDebug(Locator: "PreReadBlock", string.Format("{0}={1}", nameof(preReadBlockResult.BlockCommandUsage), preReadBlockResult.BlockCommandUsage));

            if (preReadBlockResult.BlockCommandUsage)
            {
                WriteCommandResult writeCommandResult = this.WriteBlockCommand(ReadCommandParameterRecordDataReadStart, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                if (!preReadBlockResult.SaveStartCommandResult(writeCommandResult))
                {
                    return;
                }
            }

            foreach (ushort index in preReadBlockInput.IndicesToAccess)
            {
                if (backgroundWorker != null && backgroundWorker.WorkerSupportsCancellation && backgroundWorker.CancellationPending)
                {
                    if (preReadBlockResult.BlockCommandUsage)
                    {
                        WriteCommandResult writeCommandResult = this.WriteBlockCommand(BreakCommand, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                        if (!preReadBlockResult.SaveBreakCommandResult(writeCommandResult))
                        {
                            return;
                        }
                    }
                    preReadBlockResult.SaveAbortByUserInformation();
                    return;
                }

                SmiAccessResult smiAccessResult = this.SmiAccessRead(index, 0, smiAccessParameter, terminalNumber, responseWaitTime);
                // A false return from saving stops the pre-read, and the normal operation command
                // is then not sent.
                if (!preReadBlockResult.SaveSmiAccessReadResult(smiAccessResult))
                {
                    return;
                }
            }

            if (preReadBlockResult.BlockCommandUsage)
            {
                WriteCommandResult writeCommandResult = this.WriteBlockCommand(ReadCommandNormalOperation, ioLinkDeviceDescription, smiAccessParameter, terminalNumber, responseWaitTime);
                preReadBlockResult.SaveEndCommandResult(writeCommandResult);
            }
        }

        /// <summary>
        /// Case 1 writes the single sub index 0 value through the public Write, reports progress
        /// and lets the result object decide whether the block continues.
        /// </summary>
        private bool WriteBlock_Case1(IoLinkParameterValue subIndexZeroParameterValue, WriteBlockResult writeBlockResult, WriteBlockInput writeBlockInput, IIndexParameter smiAccessParameter, int terminalNumber, BackgroundWorker backgroundWorker, IProgress<Percentage> progress, int responseWaitTime = 10)
        {
            ParameterWriteResult writeResult = this.Write(subIndexZeroParameterValue, smiAccessParameter, terminalNumber, responseWaitTime);
            ReportProgress(backgroundWorker, progress, writeBlockResult, writeBlockInput, writeResult);
            return writeBlockResult.SaveParameterWriteResult(writeResult);
        }

        /// <summary>
        /// Case 2: all sub indices of the index are written, so the whole index is assembled from
        /// the given values alone without a pre-read, and sent in one SMI write at sub index 0.
        /// Each value then gets a result sharing that one SMI outcome.
        /// </summary>
        private bool WriteBlock_Case2(ushort index, SortedDictionary<byte, IoLinkParameterValue> parameterValuesToWriteForGivenIndex, WriteBlockResult writeBlockResult, WriteBlockInput writeBlockInput, IIndexParameter smiAccessParameter, int terminalNumber, BackgroundWorker backgroundWorker, IProgress<Percentage> progress, int responseWaitTime = 10)
        {
            // additional byte array creation process is necessary to check if an error occurred before access was started
            byte[] dataToWrite;
            try
            {
                // Building the data before the SMI write means an encoding problem stops the block
                // with nothing sent for this index.
                dataToWrite = GetDataToWriteForCase2(parameterValuesToWriteForGivenIndex);
            }
            catch (Exception exception)
            {
                // try to find first corresponding value to report
                bool providingSingleValueReportIsPossible = true;
                // When a first value exists it receives the failure as a per-value result; the
                // InternalError flag then records that such a report was already made.
                if (parameterValuesToWriteForGivenIndex != null && 0 < parameterValuesToWriteForGivenIndex.Count)
                {
                    KeyValuePair<byte, IoLinkParameterValue> firstKeyValuePair = parameterValuesToWriteForGivenIndex.First();
                    if (firstKeyValuePair.Value != null)
                    {
                        ParameterWriteResult noAccessParameterWriteResult = new ParameterWriteResult(null, firstKeyValuePair.Value, ParameterWriteError.GetInstance_GetBitArrayToWriteFailed(exception));
                        ReportProgress(backgroundWorker, progress, writeBlockResult, writeBlockInput, noAccessParameterWriteResult);
                        _ = writeBlockResult.SaveParameterWriteResult(noAccessParameterWriteResult);
                        providingSingleValueReportIsPossible = false;
                    }
                }

                InternalError error = new InternalError(index, Resources.InternalErrorWhileCalculatingByteArrayToWriteForCompleteIndexAccess, providingSingleValueReportIsPossible);
                ReportProgress(backgroundWorker, error);
                writeBlockResult.SaveInternalErrorInformation(error);
                return false;
            }

            // One device access covers every value of the index, so one failure marks all of them
            // as failed.
            SmiAccessResult smiAccessResult = this.SmiAccessWrite(index, 0, dataToWrite, smiAccessParameter, terminalNumber, responseWaitTime);

            foreach (IoLinkParameterValue parameterValueToWrite in parameterValuesToWriteForGivenIndex.Values)
            {
                ParameterWriteResult parameterWriteResult;
                if (smiAccessResult == null || smiAccessResult.Error != null)
                {
                    parameterWriteResult = new ParameterWriteResult(smiAccessResult, parameterValueToWrite, ParameterWriteError.GetInstance_SmiAccessWriteFailed(smiAccessResult?.Error));
                }
                else
                {
                    parameterWriteResult = new ParameterWriteResult(smiAccessResult, parameterValueToWrite, null);
                }

                ReportProgress(backgroundWorker, progress, writeBlockResult, writeBlockInput, parameterWriteResult);
                if (!writeBlockResult.SaveParameterWriteResult(parameterWriteResult))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Case 3: only some sub indices change, so the values are overlaid onto the index content
        /// read earlier by PreReadBlock and written back whole at sub index 0. Without usable
        /// pre-read data, nothing is written and the block stops.
        /// </summary>
        private bool WriteBlock_Case3(ushort index, SortedDictionary<byte, IoLinkParameterValue> parameterValuesToWriteForGivenIndex, WriteBlockResult writeBlockResult, WriteBlockInput writeBlockInput, IIndexParameter smiAccessParameter, int terminalNumber, BackgroundWorker backgroundWorker, IProgress<Percentage> progress, int responseWaitTime = 10)
        {
            // PrecedingReadBlockResult is set in WriteBlock only when the pre-read input has
            // entries, and this case depends on that having happened.
            SmiAccessResult precedingSmiAccessReadResult = writeBlockResult.PrecedingReadBlockResult.GetSmiAccessReadResult(index);

            // Missing data and an error both count as a failed pre-read.
            if (precedingSmiAccessReadResult?.ResultFrame?.Data == null || precedingSmiAccessReadResult.Error != null)
            {
                foreach (IoLinkParameterValue parameterValueToWrite in parameterValuesToWriteForGivenIndex.Values)
                {
                    ParameterWriteResult parameterWriteResult = new ParameterWriteResult(null, parameterValueToWrite, ParameterWriteError.GetInstance_PrecedingReadSmiAccessFailed(precedingSmiAccessReadResult?.Error));
                    ReportProgress(backgroundWorker, progress, writeBlockResult, writeBlockInput, parameterWriteResult);
                    _ = writeBlockResult.SaveParameterWriteResult(parameterWriteResult);
                    // The break ends the loop after the first value in sub index order, so only
                    // that value gets a failure result before the method returns false.
                    break;
                }
                return false;
            }

            // additional byte array creation process is necessary to check if an error occurred before access was started
            byte[] dataToWrite;
            try
            {
                // The same encoding-before-access step as in case 2, with the pre-read content as
                // the base.
                dataToWrite = GetDataToWriteForCase3(precedingSmiAccessReadResult, parameterValuesToWriteForGivenIndex);
            }
            catch (Exception exception)
            {
                // try to find first corresponding value to report
                bool providingSingleValueReportIsPossible = true;
                if (parameterValuesToWriteForGivenIndex != null && 0 < parameterValuesToWriteForGivenIndex.Count)
                {
                    KeyValuePair<byte, IoLinkParameterValue> firstKeyValuePair = parameterValuesToWriteForGivenIndex.First();
                    if (firstKeyValuePair.Value != null)
                    {
                        ParameterWriteResult noAccessParameterWriteResult = new ParameterWriteResult(null, firstKeyValuePair.Value, ParameterWriteError.GetInstance_GetBitArrayToWriteFailed(exception));
                        ReportProgress(backgroundWorker, progress, writeBlockResult, writeBlockInput, noAccessParameterWriteResult);
                        _ = writeBlockResult.SaveParameterWriteResult(noAccessParameterWriteResult);
                        providingSingleValueReportIsPossible = false;
                    }
                }

                InternalError error = new InternalError(index, Resources.InternalErrorWhileCalculatingByteArrayToWriteForSubIndexAccess, providingSingleValueReportIsPossible);
                ReportProgress(backgroundWorker, error);
                writeBlockResult.SaveInternalErrorInformation(error);
                return false;
            }

            // As in case 2, one write covers all values of the index, and each value below shares
            // its outcome.
            SmiAccessResult smiAccessResult = this.SmiAccessWrite(index, 0, dataToWrite, smiAccessParameter, terminalNumber, responseWaitTime);

            foreach (IoLinkParameterValue parameterValueToWrite in parameterValuesToWriteForGivenIndex.Values)
            {
                ParameterWriteError parameterWriteError = null;
                if (smiAccessResult == null || smiAccessResult.Error != null)
                {
                    parameterWriteError = ParameterWriteError.GetInstance_SmiAccessWriteFailed(smiAccessResult?.Error);
                }

                ParameterWriteResult parameterWriteResult = new ParameterWriteResult(smiAccessResult, parameterValueToWrite, parameterWriteError);
                ReportProgress(backgroundWorker, progress, writeBlockResult, writeBlockInput, parameterWriteResult);
                if (!writeBlockResult.SaveParameterWriteResult(parameterWriteResult))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Assembles the full index from values that cover all its sub indices. The bit array
        /// length is the larger of the summed parameter bit lengths and the largest
        /// BitLengthOfCompleteVariable. Example: values of 8, 8 and 16 bits with a complete
        /// variable length of 32 give max(32, 32) = 32 bits, so 4 bytes.
        /// </summary>
        private static byte[] GetDataToWriteForCase2(SortedDictionary<byte, IoLinkParameterValue> parameterValuesToWriteForGivenIndex)
        {
            // sizeOfCompleteIndexInBytes actually collects a bit count, since it is compared with
            // bit lengths and used directly as the BitArray length.
            int bitLengthSum = 0;
            int sizeOfCompleteIndexInBytes = 0;
            foreach (IoLinkParameterValue parameterValueToWrite in parameterValuesToWriteForGivenIndex.Values)
            {
                if (parameterValueToWrite?.Parameter?.Address != null)
                {
                    if (parameterValueToWrite.Parameter.BitLengthOfCompleteVariable != null)
                    {
                        // Values with a null parameter or address are left out of both counts but
                        // are still written in the second loop.
                        sizeOfCompleteIndexInBytes = Math.Max(sizeOfCompleteIndexInBytes, parameterValueToWrite.Parameter.BitLengthOfCompleteVariable.Value);
                    }
                    bitLengthSum += parameterValueToWrite.Parameter.BitLength;
                }
            }

            // The array starts with all bits zero, so bits not covered by any value are sent as
            // zero.
            BitArray bitArrayToWrite = new BitArray(Math.Max(bitLengthSum, sizeOfCompleteIndexInBytes));
            foreach (IoLinkParameterValue parameterValueToWrite in parameterValuesToWriteForGivenIndex.Values)
            {
                parameterValueToWrite.WriteToBitArray(bitArrayToWrite);
            }
            // Whole bytes only; a bit count that is not a multiple of 8 makes CopyTo throw, and
            // the caller turns that into an internal error.
            byte[] dataToWrite = new byte[bitArrayToWrite.Length / 8];
            bitArrayToWrite.CopyTo(dataToWrite, 0);
            return dataToWrite;
        }

        /// <summary>
        /// Overlays the values onto the pre-read index data, so untouched sub indices are written
        /// back with the values just read from the device.
        /// </summary>
        private static byte[] GetDataToWriteForCase3(SmiAccessResult precedingSmiAccessReadResult, SortedDictionary<byte, IoLinkParameterValue> parameterValuesToWriteForGivenIndex)
        {
            // The BitArray has the same length as the response data, 8 bits per byte, so the
            // output has exactly as many bytes as were read.
            BitArray bitArrayToWrite = new BitArray(precedingSmiAccessReadResult.ResultFrame.Data);
            foreach (IoLinkParameterValue parameterValueToWrite in parameterValuesToWriteForGivenIndex.Values)
            {
                parameterValueToWrite.WriteToBitArray(bitArrayToWrite);
            }
            byte[] dataToWrite = new byte[bitArrayToWrite.Length / 8];
            bitArrayToWrite.CopyTo(dataToWrite, 0);
            return dataToWrite;
        }

        #region Tracing

        /// <summary>
        /// Writes a debug line only when tracing exists and debug level is on; null locator or
        /// message are dropped without output.
        /// </summary>
        private void TraceDebug(string Locator, string message)
        {
            if (this.tracing == null || !this.tracing.IsDebugEnabled || Locator == null || message == null)
            {
                return;
            }
            this.tracing?.Debug("IolParCom - {0}: {1}", Locator, message);
        }

        /// <summary>
        /// Logs a frame as its type name followed by its decoded fields; invalid frames are not
        /// logged at all.
        /// </summary>
        private void TraceDebug(string Locator, IoLinkParameterCommunicationFrame frame)
        {
            if (this.tracing == null || !this.tracing.IsDebugEnabled || Locator == null || frame == null || frame.Valid == false)
            {
                return;
            }
            switch (frame.ReqRes)
            {
                case IoLinkParameterCommunicationFrame.RequestResponse.ReadRequest:
                    this.TraceDebug(Locator, $"ReadRequest: {DecodeFrameForTracing(frame)}");
                    break;
                case IoLinkParameterCommunicationFrame.RequestResponse.WriteRequest:
                    this.TraceDebug(Locator, $"WriteRequest: {DecodeFrameForTracing(frame)}");
                    break;
                case IoLinkParameterCommunicationFrame.RequestResponse.NegativeResponse:
                    this.TraceDebug(Locator, $"NegativeResponse: {DecodeFrameForTracing(frame)}");
                    break;
                case IoLinkParameterCommunicationFrame.RequestResponse.PositiveReadResponse:
                    this.TraceDebug(Locator, $"PositiveReadResponse: {DecodeFrameForTracing(frame)}");
                    break;
                case IoLinkParameterCommunicationFrame.RequestResponse.PositiveWriteResponse:
                    this.TraceDebug(Locator, $"PositiveWriteResponse: {DecodeFrameForTracing(frame)}");
                    break;
                default:
                    this.TraceDebug(Locator, "Unknown or invalid frame");
                    break;
            }
        }

        /// <summary>
        /// Lists every index:sub index pair being written in case 3, for example " 0x0040:0x01
        /// 0x0040:0x03".
        /// </summary>
        private void TraceDebugWriteCase3(string Locator, ushort index, SortedDictionary<byte, IoLinkParameterValue> parameterValueDictionary)
        {
            if (this.tracing == null || !this.tracing.IsDebugEnabled || Locator == null || parameterValueDictionary == null)
            {
                return;
            }
            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte subIndex in parameterValueDictionary.Keys)
            {
                stringBuilder.Append($" 0x{index:X4}:0x{subIndex:X2}");
            }
            this.TraceDebug(Locator, stringBuilder.ToString());
        }

        /// <summary>
        /// Formats a valid frame as hex fields: request/response byte, port, data length,
        /// ArgBlockID, then index:sub index (or, for negative responses, ExpArgBlockId:ErrorCode)
        /// and finally the data. Invalid or null frames give an empty string.
        /// </summary>
        private static string DecodeFrameForTracing(IoLinkParameterCommunicationFrame frame)
        {
            if (frame == null || frame.Valid == false)
            {
                return string.Empty;
            }

            StringBuilder stringBuilder = new StringBuilder();
            if (frame.Data != null && frame.Data.Length != 0)
            {
                // The data bytes are passed through ChangeByteOrder before printing, and the
                // result is printed as one continuous hex number.
                byte[] dataToDecode = IoLinkParameterCommunicationFrame.ChangeByteOrder(frame.Data);
                _ = stringBuilder.Append("0x");
                for (int i = 0; i < dataToDecode.Length; i++)
                {
                    _ = stringBuilder.Append(dataToDecode[i].ToString("X2"));
                }
            }
            else
            {
                _ = stringBuilder.Append(string.Empty);
            }

            string argBlockOrErrorLocation = $"0x{frame.Index:X4}:0x{frame.SubIndex:X2}";
            if (frame.ReqRes == IoLinkParameterCommunicationFrame.RequestResponse.NegativeResponse)
            {
                if (!string.IsNullOrEmpty(frame.GetErrorInformation()))
                {
                    _ = stringBuilder.Append(" (" + frame.GetErrorInformation() + ")");
                }
                // For a negative response the location slot carries the expected ArgBlock ID and
                // error code instead of the index and sub index.
                argBlockOrErrorLocation = $"0x{frame.ExpArgBlockId:X4}:0x{frame.ErrorCode:X2}";
            }
            return "0x" + frame.ReqResByte.ToString("X2") +
                   " 0x" + frame.Port.ToString("X2") +
                   " 0x" + frame.DataLength.ToString("X4") +
                   " 0x" + frame.ArgBlockID.ToString("X4") +
                   " " + argBlockOrErrorLocation +
                   " " + stringBuilder;
        }

        #endregion

        #region Progress Reporting

        /// <summary>
        /// Internal errors are reported with percentage -1 and the error as user state. Exceptions
        /// from ReportProgress, for example when the worker is not running, are swallowed so
        /// reporting never stops the block.
        /// </summary>
        private static void ReportProgress(BackgroundWorker backgroundWorker, InternalError internalError)
        {
            if (backgroundWorker == null || !backgroundWorker.WorkerReportsProgress)
            {
                return;
            }
            try
            {
                backgroundWorker.ReportProgress(-1, internalError);
            }
            catch
            { }
        }

        /// <summary>
        /// Percentage = results saved so far / total parameters * 100, rounded. This is called
        /// before the current result is saved, so the count lags by the current item; for example 3
        /// of 8 gives 37.5, which rounds to 38. A zero OverallCount yields NaN, Convert.ToInt32
        /// throws, and the catch silently skips the report.
        /// </summary>
        private static void ReportProgress(BackgroundWorker backgroundWorker, IProgress<Percentage> progress, ReadBlockResult readBlockResult, ReadBlockInput readBlockInput, ParameterReadResult parameterReadResult)
        {
            try
            {
                int percentageProgress = Convert.ToInt32(Math.Round((double)readBlockResult.ReadResultCount / (double)readBlockInput.OverallCount * 100));
                if (backgroundWorker != null && backgroundWorker.WorkerReportsProgress)
                {
                    backgroundWorker.ReportProgress(percentageProgress, parameterReadResult);
                }
                if (progress != null)
                {
                    progress.Report(new Percentage(percentageProgress));
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Same percentage calculation and exception swallowing as the read overload, based on
        /// WriteResultCount and the write input's OverallCount.
        /// </summary>
        private static void ReportProgress(BackgroundWorker backgroundWorker, IProgress<Percentage> progress, WriteBlockResult writeBlockResult, WriteBlockInput writeBlockInput, ParameterWriteResult parameterWriteResult)
        {
            try
            {
                int percentageProgress = Convert.ToInt32(Math.Round((double)writeBlockResult.WriteResultCount / (double)writeBlockInput.OverallCount * 100));
                if (backgroundWorker != null && backgroundWorker.WorkerReportsProgress)
                {
                    backgroundWorker.ReportProgress(percentageProgress, parameterWriteResult);
                }
                if (progress != null)
                {
                    progress.Report(new Percentage(percentageProgress));
                }
            }
            catch
            { }
        }

        #endregion
    }
}
