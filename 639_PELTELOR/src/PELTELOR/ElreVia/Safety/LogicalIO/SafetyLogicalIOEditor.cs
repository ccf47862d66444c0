/*
 * Builds and hosts the editor pages of a safety logical IO device. The static
 * CreateLogicalIOObjects reads the device's attached description files, checks their CRCs and
 * parses the communication file for an F-parameter facet. It returns new protocol parameter,
 * device parameter and mapping objects. The constructor instead asks the parent safety application
 * for the existing objects of the device and turns them into pages, in the order protocol
 * parameters, mapping, device parameters. HideParameter filters channel parameters out of the host
 * parameter set, and the find-and-replace members pass each call to the mapping page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.EditorHelpers;
using PELTELOR.ElreVia.SafetyEditor;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    public class SafetyLogicalIOEditor : AbstractLogicalIOEditor, IEditorBasedFindReplace
    {
        #region Variables
        #region Sdd Settings files

        /// <summary>
        /// Holds the raw bytes behind SddFileFParam. Arrays are reference types, so the property
        /// hands out and takes over the caller's array itself rather than a copy.
        /// </summary>
        private Byte[] _abSddFileFParam;

        /// <summary>
        /// Returns true only when every link of the chain exists and the additional files hold an
        /// entry under the SafetyDescription key. &amp;&amp; stops at the first null, so a null
        /// device or missing DeviceInfo yields false instead of throwing.
        /// </summary>
        public static Boolean ContainsObjectCommParameters(IDeviceObject devObj)
        {
            return (null != devObj && null != devObj.DeviceInfo && null != devObj.DeviceInfo.AdditionalFiles && null != devObj.DeviceInfo.AdditionalFiles[IOConstants.stSDD_FILE_FPAR_REF]);
        }
        /// <summary>
        /// Uses the same null chain as ContainsObjectCommParameters, but checks the I-parameter
        /// description key.
        /// </summary>
        public static Boolean ContainsObjectDeviceParameters(IDeviceObject devObj)
        {
            return (null != devObj && null != devObj.DeviceInfo && null != devObj.DeviceInfo.AdditionalFiles && null != devObj.DeviceInfo.AdditionalFiles[IOConstants.stSDD_FILE_IPAR_REF]);
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public Byte[] SddFileMapping
        {
            get { return _abSddFileMapping; }
            set { _abSddFileMapping = value; }
        }
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public Byte[] SddFileFParam
        {
            get { return _abSddFileFParam; }
            set { _abSddFileFParam = value; }
        }

        private Byte[] _abSddFileMapping;

        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// All outputs are cleared first, so the early return and every other path leave them
        /// defined. The mapping file is required: without it a SafetyException is thrown. Missing
        /// F- or I-parameter files only leave protObj, sptObj and bHasIParams at null or false. Any
        /// failure while reading or parsing a file that is present becomes a SafetyException with
        /// DevDescCorruptedNoCreate. Example: a device with mapping and I-parameter files but no
        /// communication file returns a mapping object and an SPT object, with protObj null.
        /// </summary>
        public static void CreateLogicalIOObjects(IDeviceObject devObj, out ParameterInfo pInfoProt, out List<ParameterInfo> listPInfoDev, out bool bHasIParams, out string stIParamSddFileName, out ISafetyMappingObject mappingObj, out ISafetyCommunicationParametersObject protObj, out SafetySPTAuxObject sptObj)
        {
            mappingObj = null;
            protObj = null;
            sptObj = null;

            bHasIParams = false;
            stIParamSddFileName = null;

            pInfoProt = null;
            listPInfoDev = null;

            // With no device nothing can be read, so callers get null objects, null parameter info
            // and bHasIParams false.
            if (null == devObj)
            {
                return;
            }
            
            byte[] abSddFileComm = null;
            byte[] abSddFileDevice = null;
            byte[] abSddFileMapping = null;

            bool bContainsFParams = false;
            string stFileName = null;

            // Each CRC stays 0 when its file is absent. nSddDevDescCrc also stays 0 when the
            // I-parameter file has no CRC companion.
            UInt32 nSddFileCommCrc = 0;
            UInt32 nSddDevDescCrc = 0;
            UInt32 nSddMappCrc = 0;

            // Parameter info is read before any file, so pInfoProt and listPInfoDev are filled
            // even if a file fails later. They are handed to the protocol and SPT objects below.
            IOHelpers.ReadParameterInfoFromDeviceObject(devObj, out pInfoProt, out listPInfoDev);
            IRepositoryFileReferenceCollection frColl = devObj.DeviceInfo.AdditionalFiles;

            IRepositoryFileReference frProt = frColl[IOConstants.stSDD_FILE_FPAR_REF];

            if (null != frProt)
            {
             
                Stream stm = null;
                try
                {
                    stm = frProt.OpenFileStream();
                    abSddFileComm = new byte[stm.Length];
                    stm.Read(abSddFileComm, 0, abSddFileComm.Length);

                    // The name passed to the CRC check is the FileStream path, replaced by the
                    // AuthFileStream name when the stream is one. For any other stream it stays
                    // null.
                    string stSddName = null;
                    if (stm is FileStream fs)
                        stSddName = fs.Name;
                    if (IsAuthFileStreamViaReflection(stm, out var realName))
                        stSddName = realName;

                    // The returned CRC is kept and later stored as SddCrc of the protocol
                    // parameter object.
                    nSddFileCommCrc = IOHelpers.CheckCrcFileValidation(abSddFileComm, stSddName);
                    
                    // The stream is closed as soon as the bytes are in memory, and parsing works
                    // on that copy. The finally block closes it again on every path.
                    stm.Close();

                    // parse sdd-file
                    MemoryStream memStream = new MemoryStream(abSddFileComm);
                    System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(memStream);
                    System.Xml.XPath.XPathNavigator navigator = doc.CreateNavigator();

                    // bContainsFParams becomes true only when the path device facet, then
                    // parameters, then parameter facet exists and that facet's name attribute
                    // equals "F-Parameter". A file whose facet is named otherwise yields no
                    // protocol object, even though it was read and CRC-checked.
                    if (navigator.MoveToChild(SddStrings.NODE_DEVICE_FACET, String.Empty) && navigator.MoveToChild(SddStrings.NODE_PARAMETERS, String.Empty) && navigator.MoveToChild(SddStrings.NODE_PARAMS_FACET, String.Empty))
                    {
                        String stType = navigator.GetAttribute(SddStrings.ATTR_NAME, String.Empty);
                        if (stType != null && IOConstants.stFPARAM_FACET_NAME == stType)
                        {
                            bContainsFParams = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any read, CRC or XML error becomes a SafetyException, with the original kept
                    // as the inner exception.
                    throw new SafetyException(StringsSafety.DevDescCorruptedNoCreate, e);
                }
                finally
                {
                    if (stm != null)
                    {
                        stm.Close();
                    }
                }
            }

            IRepositoryFileReference frDev = frColl[IOConstants.stSDD_FILE_IPAR_REF];
            if (null != frDev)
            {               
                
                Stream stm = null;
                try
                {
                    stm = frDev.OpenFileStream();
                    abSddFileDevice = new byte[stm.Length];
                    stm.Read(abSddFileDevice, 0, abSddFileDevice.Length);
                    // The I-parameter file name is taken the same way as above.
                    // stIParamSddFileName keeps only the file name part, while stFileName keeps
                    // the full name for the SPT object.
                    if (stm is FileStream fsDev)
                    {
                        stFileName = fsDev.Name;
                        stIParamSddFileName = PELTELOR.ElreVia.Utilities.LongPath.GetFileName(stFileName);
                    }
                    if (IsAuthFileStreamViaReflection(stm, out var realDevName))
                    {
                        stFileName = realDevName;
                        stIParamSddFileName = PELTELOR.ElreVia.Utilities.LongPath.GetFileName(stFileName);
                    }
                    stm.Close();
                    // The I-parameter file is validated with stFileName, which stays null unless
                    // the stream is a FileStream or an AuthFileStream.
                    IOHelpers.CheckCrcFileValidation(abSddFileDevice, stFileName);
                    // frDev is reused for the CRC companion, whose first four bytes become
                    // nSddDevDescCrc. If the companion is absent, the CRC stays 0 and the
                    // I-parameters still count as present.
                    frDev = frColl[IOConstants.stSDD_FILE_IPAR_REF_CRC];
                    if (null != frDev)
                    {
                        byte[] crcBytes = new byte[4];
                        stm = frDev.OpenFileStream();
                        stm.Read(crcBytes, 0, 4);
                        nSddDevDescCrc = ObjectsCommon.ConvertByteArrayToUIntCrc(crcBytes);
                        stm.Close();
                    }
                    // This is set only after the file, its check and its CRC succeeded. On any
                    // failure the method throws, so bHasIParams is never true for a file that
                    // failed.
                    bHasIParams = true;
                }
                catch (Exception)
                {
                    // Here the SafetyException is built without the caught exception as its inner
                    // exception.
                    throw new SafetyException(StringsSafety.DevDescCorruptedNoCreate);
                }
                finally
                {
                    if (stm != null)
                    {
                        stm.Close();
                    }
                }
            }

            // The mapping file is the one required file; its absence throws below.
            IRepositoryFileReference frMapp = frColl[IOConstants.stSDD_FILE_MAPP_REF];
            if (null != frMapp)
            {

                Stream stm = null;
                try
                {
                    stm = frMapp.OpenFileStream();
                    abSddFileMapping = new byte[stm.Length];
                    stm.Read(abSddFileMapping, 0, abSddFileMapping.Length);
                    string stSddPath = null;
                    if (stm is FileStream fsMapp)
                        stSddPath = fsMapp.Name;
                    if (IsAuthFileStreamViaReflection(stm, out var realPath))
                        stSddPath = realPath;
                    // The mapping file is not parsed here. Its bytes and CRC go straight to the
                    // mapping object.
                    nSddMappCrc = IOHelpers.CheckCrcFileValidation(abSddFileMapping, stSddPath);
                }
                catch (Exception edevDesc)
                {
                    throw new SafetyException(StringsSafety.DevDescCorruptedNoCreate, edevDesc);
                }
                finally
                {
                    if (stm != null)
                    {
                        stm.Close();
                    }
                }
            }
            else
            {
                throw new SafetyException(StringsSafety.DevDescCorruptedNoCreate);
            }

            if (bContainsFParams)
            {
                // The protocol object is built only when the F-parameter facet was found. It then
                // receives the parameter info and CRC read above.
                protObj = new SafetyProtParamAuxObject(devObj, abSddFileComm);
                ((SafetyProtParamAuxObject)protObj).PInfo = pInfoProt;
                ((SafetyProtParamAuxObject)protObj).SddCrc = nSddFileCommCrc;
            }

            if (bHasIParams)
            {
                // The SPT object receives the full file name, the CRC from the companion file, the
                // raw bytes and the device parameter info. Its last argument is null.
                sptObj = new SafetySPTAuxObject(stFileName, nSddDevDescCrc, devObj, abSddFileDevice, listPInfoDev, null);
            }

            // Every call that gets past the null check and does not throw returns a mapping
            // object.
            mappingObj = new SafetyMappingAuxObject(devObj, abSddFileMapping);
            ((SafetyMappingAuxObject)mappingObj).SddCrc = nSddMappCrc;
        }

        // .NET Security-Feature (System.Security.AllowPartiallyTrustedCallersAttribute) hindert uns 
        // daran das FileStream-Objekt aus dem AuthFileStream zu lesen, ist es aber nicht erlaubt, dann
        // wird auf die beiden elementaren Properties des AuthFileStreams zurückgegriffen (via Reflection)
        private static bool IsAuthFileStreamViaReflection(Stream fileStream, out string fileName)
        {
            // Returns the name of an AuthFileStream. The type test covers the usual case. If that
            // test fails but the runtime type's full name is still the AuthFileStream name,
            // FileName is read through reflection. Any other stream, and a null stream thanks to
            // ?., gives false and a null name.
            if (fileStream is PELTELOR.ElreVia.Utilities.AuthFileStream authFileStream)
            {
                fileName = authFileStream.FileName;
                return true;
            }
            else if (fileStream?.GetType().FullName == "PELTELOR.ElreVia.Utilities.AuthFileStream")
            {
                fileName = fileStream.GetType().GetProperty("FileName").GetGetMethod().Invoke(fileStream, null) as string;
                return true;
            }
            fileName = null;
            return false;
        }
        /// <summary>
        /// Unlike CreateLogicalIOObjects, the constructor creates no safety objects. It looks up
        /// the device and its parent safety application, then fetches the device's mapping,
        /// communication parameter and SPT objects by the device object's GUID. Without a parent
        /// application all three stay null, and the mapping page is then built with a null mapping
        /// object.
        /// </summary>
        public SafetyLogicalIOEditor(string stObjectName, Guid devObjGuid, int nProjectHandle)
        {
            ISafetyCommunicationParametersObject protObj = null;
            SafetySPTAuxObject sptObj = null;
            ISafetyMappingObject mappingObj = null;
                        
            IDeviceObject devObj = IOHelpers.GetDeviceObjectReference(devObjGuid, nProjectHandle, false);
            ISafetyApplicationObject appObj = ObjectsCommon.FindParentSafetyAppObject(devObj);
            
            if (null != appObj)
            {
                try
                {
                // An ArgumentException from these lookups shows CorruptObjectNoEditing with the
                // device name. A SafetyException uses its own message as the format string, with
                // the device name as the first argument. Both are rethrown, so no editor is built.
                mappingObj = ((ISafetyLogicalIOCodeManager)appObj).GetSafetyMappingObject(devObj.MetaObject.ObjectGuid);
                    protObj = ((ISafetyLogicalIOCodeManager)appObj).GetSafetyCommParameterObject(devObj.MetaObject.ObjectGuid);
                    // The SPT lookup goes through the concrete SafetyApplicationObject class, not
                    // the interface used on the two lines above.
                    sptObj = ((PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject)appObj).GetSafetyDeviceParameterObject(devObj.MetaObject.ObjectGuid); 
            }
                catch (ArgumentException)
            {
                    IMessageService messageService = APEnvironment.Engine.MessageService;
                    messageService.Error(String.Format(StringsSafety.CorruptObjectNoEditing, devObj.MetaObject.Name));
                    throw;
            } 
                catch (SafetyException e)
                {
                    IMessageService messageService = APEnvironment.Engine.MessageService;
                    messageService.Error(String.Format(e.Message, devObj.MetaObject.Name));
                    throw;
                }
            } 

            // The pages come in the order protocol parameters, mapping, device parameters. Only
            // the mapping page is added unconditionally.
            List<ISafetyLogicalIOEditorPage> pages = new List<ISafetyLogicalIOEditorPage>();
            if (null != protObj)
            {
                pages.Add(new SafetyProtocolParameterPage(protObj, devObj, this));     
            }
            SafetyMappingPage editor = new SafetyMappingPage(mappingObj, devObj, this);
            pages.Add(editor);
            if (null != sptObj)
            {           
                pages.Add(new SafetySPTEditor(sptObj, devObjGuid, nProjectHandle, this));
                // The SPT object gets a back reference to this editor.
                sptObj.ConnEditor = this;
            }
            _pages = pages.ToArray();
        }
        #endregion

        #region Parameter filter methods

        /// <summary>
        /// Gets the <see cref="HideParameterDelegate"/> to define a method to test if 
        /// a protocol parameter should be hidden for the user in editor and IO-configuration
        /// </summary>
        public override HideParameterDelegate GetParameterFilter()
        {
            // The delegate is bound to this instance, so each call uses ConnectorId as it is at
            // call time.
            HideParameterDelegate hideParameter = new HideParameterDelegate(HideParameter);
            return hideParameter;
        }

        /// <summary>
        /// TestMethod for IMultiLocationEditor<para/>
        /// Returns <see langword="true"/> if the parameter of the host parameter set is an IO channel
        /// Otherwise returns <see langword="false"/>
        /// </summary>
        /// <param name="nParameterId">ID of parameter to be checked</param>
        /// <param name="componentPath">componentpath of parameter to be checked</param>
        public bool HideParameter(int nParameterId, String[] componentPath)
        {
            // A parameter is hidden when the host parameter set of this editor's connector holds
            // it with a ChannelType other than None. No connector, no host parameter set or an
            // unknown ID all give false, so the parameter stays visible. componentPath is not
            // consulted.
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            if (connector != null && connector.HostParameterSet != null)
            {
                IParameter rParameter = connector.HostParameterSet.GetParameter(nParameterId);
                if (rParameter != null && rParameter.ChannelType != ChannelType.None)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region IEditorBasedFindReplace Members

        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public void Select(long nPosition, int nLength)
        {
            // All find-and-replace calls go to the first SafetyMappingPage found in Pages.
            SafetyMappingPage mpPage = GetMappingEditorPage();
            mpPage.Select(nPosition, nLength);
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            SafetyMappingPage mpPage = GetMappingEditorPage();
            mpPage.GetSelection(out nPosition, out nLength);
            // If the first call reports position -1, the selection is read once more. Whatever the
            // second call gives, -1 included, is returned.
            if (-1 == nPosition)
                mpPage.GetSelection(out nPosition, out nLength);
        }

        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            SafetyMappingPage mpPage = GetMappingEditorPage();
            bool bResult = mpPage.UndoableReplace(nPosition, nLength, stReplacement);
            return bResult;
        }

        private SafetyMappingPage GetMappingEditorPage()
        {
            SafetyMappingPage mappingPage = null;
            // IsAssignableFrom also accepts subclasses of SafetyMappingPage. The loop stops at the
            // first match and returns null when none is found.
            foreach (IEditorPage page in  Pages)
            {
                if (typeof (SafetyMappingPage).IsAssignableFrom(page.GetType()))
                {
                mappingPage = (SafetyMappingPage ) page;
                    break;
                }
            }
            return mappingPage;
        }
        #endregion
    }
}
