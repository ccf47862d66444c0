/*
 * Creates a boot application on a safety device in two phases that share state through fields.
 * BeginCreateBootapplication checks authentication and the component dictionary, reads the boot
 * application settings, and lets the handler prepare the index and info bytes and ask the user to
 * confirm. DoCreateBootapplication then deletes the old boot application, downloads each component
 * as a named file with one running progress count, and activates the result. With messages
 * suppressed, the caller must call EndCreateBootapplication afterward to report the result and
 * reset; otherwise DoCreateBootapplication does both in its finally block. When a test data
 * manipulation manager is present, it may replace the dictionary or byte arrays at several steps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    internal class CreateBootapplication
    {
        #region Private members

        /// <summary>
        /// Set to null by ResetCreateBA, so the object cannot be used again after a reset.
        /// </summary>
        private SafetyOnlineDevice _sonldev;
        private Guid _guidApplication;
        private Dictionary<int, byte[]> _dictBootApp;
        /// <summary>
        /// Set only by ExecuteCreateBootApplication. DoCreateBootapplication reads it to decide
        /// whether to run, then clears it.
        /// </summary>
        private bool _bUserClickedOK;
        /// <summary>
        /// Marks that the download phase has started. EndCreateBootapplication reports the result
        /// when this is set, even if _bUserClickedOK has already been cleared.
        /// </summary>
        private bool _bCreateBAExecutionStart;
        private bool _bSuppressMessage;
        private string _stProjectId;
        private string _stNodeName;
        private readonly SosBootApplicationHandler _sosBAHandler;
        /// <summary>
        /// Starts as true. Only the out parameter of ActivateBootApp can make it false, so an abort
        /// or an exception before activation leaves it true.
        /// </summary>
        private bool _bError;
        /// <summary>
        /// Filled as an out value by the handler in the begin phase. It is passed to
        /// ActivateBootApp.
        /// </summary>
        private byte[] _abyBootAppIndex;
        /// <summary>
        /// Filled by the handler in the begin phase. It is downloaded as BAMeta1 and must not be
        /// null or empty by then.
        /// </summary>
        private byte[] _abyBootAppInfo;
        /// <summary>
        /// Filled by the handler in the begin phase. It decides whether the Pin component is
        /// downloaded.
        /// </summary>
        private bool _bIsValidPin;
        
        #endregion
        
        /// <summary>
        /// It is false only after a successful activation. ResetCreateBA sets it back to true, so
        /// after a non-suppressed run it reads true again.
        /// </summary>
        internal bool ErrorCreateBA
        {
            get { return _bError; }
        }
        
        #region Helper methods

        /// <summary>
        /// The node name and the primary project id are read here, once, and reused by both phases.
        /// </summary>
        internal CreateBootapplication(SafetyOnlineDevice sonldev, Guid guidApplication, 
                                       Dictionary<int, byte[]> dictBootApp, bool bSuppressMessage)
        {
            _sonldev = sonldev;
            _guidApplication = guidApplication;
            _dictBootApp = dictBootApp;

            _bSuppressMessage = bSuppressMessage;
            _abyBootAppIndex = null;
            _abyBootAppInfo = null;
            _bIsValidPin = false;
            _bUserClickedOK = false;
            _bCreateBAExecutionStart = false;
            
            _stNodeName = _sonldev.GetNodeName(false);
            _stProjectId = APEnvironment.Engine.Projects.PrimaryProject.Id;
            _bError = true;
            
            _sosBAHandler = new SosBootApplicationHandler();
        }
        
        /// <summary>
        /// The authentication and dictionary checks throw ArgumentException before any user
        /// interaction. The test manipulation runs after the key check, so a replaced dictionary is
        /// not checked again.
        /// </summary>
        internal bool BeginCreateBootapplication(out bool bUserCancel)
        {
            HandleAuthenticationMissing();
            HandleMissingDictionaryEntries();
            var bootApplicationInfo = GetBootApplicationInfoFromOptions();
            ManipulateBootAppIfTesting();

            bool result = ExecuteCreateBootApplication(bootApplicationInfo, out bUserCancel);

            return result;
        }

        private void HandleAuthenticationMissing()
        {
            if (_sonldev.GetAuthentication() == null)
            {
                throw new ArgumentException($"{nameof(BeginCreateBootapplication)}: Missing authentication");
            }
        }

        private void HandleMissingDictionaryEntries()
        {
            // All seven components must be present as keys, including Aux2. A null value still
            // passes this check.
            bool condition = !_dictBootApp.ContainsKey((int) SosBootAppComponents.Source) ||
                             !_dictBootApp.ContainsKey((int) SosBootAppComponents.Pin) ||
                             !_dictBootApp.ContainsKey((int) SosBootAppComponents.Meta0) ||
                             !_dictBootApp.ContainsKey((int) SosBootAppComponents.Aux0) ||
                             !_dictBootApp.ContainsKey((int) SosBootAppComponents.Aux1) ||
                             !_dictBootApp.ContainsKey((int) SosBootAppComponents.Aux2) ||
                             !_dictBootApp.ContainsKey((int) SosBootAppComponents.Hash);
            if (condition)
            {
                throw new ArgumentException();
            }
        }

        private SosBootApplicationInfo GetBootApplicationInfoFromOptions()
        {
            return SafetyOptionHelper.GetBootApplicationInfoFromOptions(_sonldev.DeviceObjectGuid, _stProjectId, _guidApplication);
        }

        private void ManipulateBootAppIfTesting()
        {
            if (SrtsTestHelper.DataManipulationManager != null)
            {
                // The manipulation manager may return a different dictionary. It must still cast
                // to Dictionary<int, byte[]>.
                _dictBootApp = (Dictionary<int, byte[]>)SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(_dictBootApp, "BootAppDictionary");
            }
        }

        private bool ExecuteCreateBootApplication(SosBootApplicationInfo bootApplicationInfo, out bool bUserCancel)
        {
            bool result = false;
            bUserCancel = true;

            // The handler fills the index, info and pin fields through out parameters. The
            // bUserCancel value set above is always overwritten here.
            result = _sosBAHandler.BeginCreateBootApplication(_sonldev.DeviceObjectGuid, _stProjectId,
                _stNodeName, _dictBootApp, bootApplicationInfo, out _abyBootAppIndex, out _abyBootAppInfo,
                out _bIsValidPin, out bUserCancel);


            // Only result true with cancel false allows the download. For example, true with
            // cancel true leaves DoCreateBootapplication doing nothing.
            _bUserClickedOK = result && !bUserCancel;

            return result;
        }
        
        /// <summary>
        /// Runs only once per confirmation. Clearing _bUserClickedOK makes a second call return at
        /// once, while _bCreateBAExecutionStart records that work began.
        /// </summary>
        internal void DoCreateBootapplication()
        {
            if (!_bUserClickedOK)
            {
                return;
            }
            
            _bCreateBAExecutionStart = true;
            _bUserClickedOK = false;
            
            IProgressCallback2 progressCallback2 = null;
            try
            {
                // The progress total is the summed length of every non-null dictionary entry. For
                // example, entries of 32 and 1000 bytes plus a null entry give 1032.
                int nSizeInBytes = 0;
                
                foreach (KeyValuePair<int, byte[]> kvp in _dictBootApp)
                {
                    if(kvp.Value != null)
                    { 
                        nSizeInBytes += kvp.Value.Length;
                    }
                }
                
                progressCallback2 = new ProgressCallback2Proxy(APEnvironment.Engine.StartLengthyOperation());
                progressCallback2.Abortable = true;
                
                progressCallback2.NextTask(ResourcesSK1.ProgressItemDownloadBootApp, nSizeInBytes,  ResourcesSK1.ProgressItemBytes);
                
                // This is called before the first abort check, so it runs even if the user aborts
                // right away.
                _sonldev.DeleteBootApp(true);

                uint nOffsetToProgress = 0;
                Stream srtsFile;

                if (!(progressCallback2.Aborting))
                {               
                    // The code file is the Hash bytes followed by the Source bytes. For example, a
                    // 32-byte hash and 1000 bytes of source give a 1032-byte stream with the
                    // source starting at offset 32.
                    byte[] abyExecKey = _dictBootApp[(int)SosBootAppComponents.Hash];
                    byte[] abyIecCode = _dictBootApp[(int)SosBootAppComponents.Source];
                    byte[] abyDispCRC;
                    
                    // In test mode the manager first sees a merged copy, then the source and the
                    // hash separately. The merge below uses whatever arrays come back.
                    if(SrtsTestHelper.DataManipulationManager != null)
                    {
                        int anArraySizesSumOld = 0;
                        anArraySizesSumOld += abyExecKey.Length;
                        anArraySizesSumOld += abyIecCode.Length;
                        
                        byte[] abyMergedDataForManipulation = new byte[anArraySizesSumOld];
                        abyExecKey.CopyTo(abyMergedDataForManipulation, 0);
                        abyIecCode.CopyTo(abyMergedDataForManipulation, abyExecKey.Length);
                        abyDispCRC = SrtsTestHelper.DataManipulationManager.ManipulateIncomingData(abyMergedDataForManipulation, "GFA1.6b-c:DISPLAYCRC");
                        abyIecCode = SrtsTestHelper.DataManipulationManager.ManipulateIncomingData(abyIecCode, "GFA1.6b-c:IECCODE");
                        abyExecKey = SrtsTestHelper.DataManipulationManager.ManipulateIncomingData(abyExecKey, "GFA1.6b-c:EXECKEY");
                    }
                    
                    int anArraySizesSum = 0;
                    anArraySizesSum += abyExecKey.Length;
                    anArraySizesSum += abyIecCode.Length;

                    byte[] abyCodeFile = new byte[anArraySizesSum];
                    abyExecKey.CopyTo(abyCodeFile, 0);
                    abyIecCode.CopyTo(abyCodeFile, abyExecKey.Length);
                    
                    if(SrtsTestHelper.DataManipulationManager != null)
                    {
                        abyCodeFile = SrtsTestHelper.DataManipulationManager.ManipulateIncomingData(abyCodeFile, "GFA1.6b-c:CODEFILE");  
                    }

                    srtsFile = new MemoryStream(abyCodeFile);
                    // An empty file throws ArgumentException. The catch block rethrows it after
                    // the finally block has reported and refreshed.
                    if (srtsFile.Length == 0)
                    {
                        throw new ArgumentException();
                    }

                    uint nResult = _sonldev.DownloadSrtsFile(srtsFile, "BASrc", 
                                                             ref progressCallback2, nOffsetToProgress);
                    // The offset is passed to each later download so progress keeps counting. For
                    // example, after a 1032-byte code file, BAMeta0 starts at 1032.
                    nOffsetToProgress += (uint)srtsFile.Length;
                }
                
                if (!(progressCallback2.Aborting))
                {
                    srtsFile = new MemoryStream(_dictBootApp[(int)SosBootAppComponents.Meta0]);
                    if (srtsFile.Length == 0)
                    {
                        throw new ArgumentException();
                    }
                    
                    uint nResult = _sonldev.DownloadSrtsFile(srtsFile, "BAMeta0",
                                                             ref progressCallback2, nOffsetToProgress);

                    nOffsetToProgress += (uint)srtsFile.Length;
                }
                
                if (!(progressCallback2.Aborting))
                {
                    // Info bytes are required here. A missing or empty buffer throws with the
                    // corrupt-boot-app-info message.
                    if(_abyBootAppInfo == null || _abyBootAppInfo.Length == 0)
                    {
                        throw new ArgumentException(ResourcesSK1.FeedbackCorruptBootAppInfo);
                    }
                    
                    srtsFile = new MemoryStream(_abyBootAppInfo);
                    if (srtsFile.Length == 0)
                    {
                        throw new ArgumentException();
                    }
                    
                    
                    uint nResult = _sonldev.DownloadSrtsFile(srtsFile, "BAMeta1",
                                                             ref progressCallback2, nOffsetToProgress);
                    nOffsetToProgress += (uint)srtsFile.Length;
                }
                
                // The Pin component is downloaded only when the handler reported a valid pin.
                // Otherwise it is skipped without error.
                if (!(progressCallback2.Aborting) && _bIsValidPin)
                {
                    srtsFile = new MemoryStream(_dictBootApp[(int)SosBootAppComponents.Pin]);
                    if (srtsFile.Length == 0)
                    {
                        throw new ArgumentException();
                    }
                    
                    uint nResult = _sonldev.DownloadSrtsFile(srtsFile, "BAMeta2",
                                                             ref progressCallback2, nOffsetToProgress);
                    nOffsetToProgress += (uint)srtsFile.Length;
                }
                
                if (!(progressCallback2.Aborting))
                {
                    srtsFile = new MemoryStream(_dictBootApp[(int)SosBootAppComponents.Aux0]);
                    if (srtsFile.Length == 0)
                    {
                        throw new ArgumentException();
                    }
                    
                    uint nResult = _sonldev.DownloadSrtsFile(srtsFile, "BAAux0",
                                                             ref progressCallback2, nOffsetToProgress);
                    nOffsetToProgress += (uint)srtsFile.Length;
                    
                }

                if (!(progressCallback2.Aborting))
                {
                    srtsFile = new MemoryStream(_dictBootApp[(int)SosBootAppComponents.Aux1]);
                    if (srtsFile.Length == 0)
                    {
                        throw new ArgumentException();
                    }

                    uint nResult = _sonldev.DownloadSrtsFile(srtsFile, "BAAux1",
                                                             ref progressCallback2, nOffsetToProgress);
                    nOffsetToProgress += (uint)srtsFile.Length;
                    
                }

                // Aux2 is optional: if the key is missing or its data is empty, it is skipped. The
                // other components throw when empty.
                if (!(progressCallback2.Aborting) && _dictBootApp.ContainsKey((int) SosBootAppComponents.Aux2))
                {
                    srtsFile = new MemoryStream(_dictBootApp[(int)SosBootAppComponents.Aux2]);
                    if (srtsFile.Length != 0)
                    {
                        uint nResult = _sonldev.DownloadSrtsFile(srtsFile, "BAAux2",
                                                                 ref progressCallback2, nOffsetToProgress);
                        nOffsetToProgress += (uint)srtsFile.Length;
                    }
                }
                
                // Abort is switched off before activation, so only the downloads above can be
                // aborted.
                progressCallback2.Abortable = false;

                if (!(progressCallback2.Aborting))
                {
                    if (SrtsTestHelper.DataManipulationManager != null)
                    {
                        // In test mode the index bytes may be replaced before activation.
                        _abyBootAppIndex = SrtsTestHelper.DataManipulationManager.ManipulateIncomingData(_abyBootAppIndex, "GFA1.6b-c:INDEX");  
                    }
                        
                    // Activation writes the final error state into _bError.
                    _sonldev.ActivateBootApp(_sosBAHandler, _guidApplication, _stProjectId, _stNodeName, _abyBootAppIndex,
                                             out _bError);
                    
                    if(SrtsTestHelper.DataManipulationManager != null)
                    {
                        
                        // A test hook can return the marker string to make activation run a second
                        // time with the same index.
                        object manipulatedResult = SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(_abyBootAppIndex, "GFA1.6a:REUSECONFIRMATION");
                        if((manipulatedResult.GetType().IsAssignableFrom(typeof(String))) && (((String)manipulatedResult).Equals("GFA1.6a:REUSECONFIRMATION")))
                        {
                            _sonldev.ActivateBootApp(_sosBAHandler, _guidApplication, _stProjectId, _stNodeName, _abyBootAppIndex,
                                             out _bError);
                        }
                    }
                    
                    
                }
                else
                {
                    // The download was aborted, so activation did not run and _bError must still
                    // be true.
                    Debug.Assert(_bError); // Progress callback handled proper
                }
            }
            catch
            {
                // All errors go through the finally block first, then reach the caller.
                Debug.Assert(_bError); // All exceptions were handled proper
                throw;
            }
            finally
            {
                // Errors from Finish are swallowed so that the reporting and refresh below still
                // run.
                try
                {
                    if (progressCallback2 != null)
                    {
                        progressCallback2.Finish();
                    }
                }
                catch {} // If finish fails: Ignore
                
                // Without suppression, the result is reported and the state reset here. With
                // suppression, only the state is refreshed, and reporting is left to
                // EndCreateBootapplication.
                if (!_bSuppressMessage)
                {
                    _sosBAHandler.EndCreateBootApplication(_sonldev.DeviceObjectGuid, _stNodeName, _bError);
                    _sonldev.RefreshState();
                    ResetCreateBA();                    
                }
                else
                {
                    _sonldev.RefreshState();
                }
            }
        }
        
        /// <summary>
        /// Acts only when messages were suppressed. It reports only if the user confirmed or the
        /// download began, and it always resets.
        /// </summary>
        internal void EndCreateBootapplication()
        {
            if(!_bSuppressMessage)
            {
                return;
            }
            
            try 
            { 
                if (_bUserClickedOK || _bCreateBAExecutionStart)
                {
                    _sosBAHandler.EndCreateBootApplication(_sonldev.DeviceObjectGuid, _stNodeName, _bError);
                }
            }
            finally
            {
                ResetCreateBA();
            }
            
        } 

        /// <summary>
        /// Also clears _bSuppressMessage, so a further call to EndCreateBootapplication returns at
        /// once. _bError goes back to true.
        /// </summary>
        private void ResetCreateBA()
        {
            _sonldev = null;
            _guidApplication = Guid.Empty;
            _dictBootApp = null;
            _abyBootAppIndex = null;
            _bUserClickedOK = false;
            _bCreateBAExecutionStart = false;
            _bError = true;
            _bSuppressMessage = false;
        }

        #endregion

    }
}
