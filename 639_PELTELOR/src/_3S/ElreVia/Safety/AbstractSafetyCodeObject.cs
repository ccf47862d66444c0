using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;
using _3S.ElreVia.SafetyEditor;
using _3S.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyEditor.InternalCrc;
using POU = PELTELOR.ElreVia.Safety.POU;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// A base class for all objects, which have a code, checksums (CRCs) and an object version.
    /// It also provides functions for checking the code against its checksum and the object names
    /// against the names shown in the project and in the editor.
    /// </summary>
    public abstract class AbstractSafetyCodeObject : AbstractSafetyObject, ISafetyCodeObject
    {
        #region Declarations
        /// <summary>
        /// Finds the safety user code object (either FB or FUN) associated with GUID and project handle.
        /// </summary>
        /// <param name="guid">extern. GUID to find</param>
        /// <param name="nProjectHandle">Project handle - extern scope!</param>
        /// <returns>Found object or NULL on failure.</returns>
        public static AbstractSafetyCodeObject GetCodeObject(Guid guid, int nProjectHandle)
        {
            // The object is fetched read-only; a missing object is not caught here, so only an
            // existing object of another type yields null.
            var eData = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object;

            // Only user code objects, the safety task and the safety application count as code
            // objects; every other type yields null.
            if (eData is AbstractSafetyUserCodeObject)
            {
                return (AbstractSafetyUserCodeObject)eData;
            }
            else if (eData is Application.SafetyTaskObject)
            {
                return (Application.SafetyTaskObject)eData;
            }
            else if (eData is PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject)
            {
                return (PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject)eData;
            }
            else
            {
                return null;
            }
        }

        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected ObjectMetaInfo _objectMetaInfo = new ObjectMetaInfo(string.Empty);
        #endregion // Declarations


        #region Construction

        /// <summary>
        /// Base cosntructor.
        /// </summary>
        public AbstractSafetyCodeObject()
            : base()
        {
        }

        #endregion // Construction

        #region Code

        /// <summary>
        /// The binary code of the object.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public abstract byte[] Code
        {
            get;
            set;
        }

        /// <summary>
        /// Generates the binary code from the object data.
        /// </summary>
        public abstract void GenerateCode();

        /// <summary>
        /// Rebuilds the object data from the binary code.
        /// </summary>
        public abstract void BuildObjectFromCode();

        #endregion // Code

        /// <summary>
        /// Checks the name of the Safety object for its validity.
        /// </summary>
        /// <param name="stName">The name to check.</param>
        /// <returns>True if the name is good.</returns>
        public override bool CheckName(string stName)
        {
            return SafetyInstances.CheckerService.IsSafetyIdentifier(stName, false);
        }

        /// <summary>
        /// Checks if object code is consistent with information in the appropriate instance of _metaInfo.
        /// </summary>
        /// <returns>Flag indicating result of check.</returns>
        public virtual bool CheckPresentationBaseConsistency()
        {
            try
            {
                // A missing metaobject is treated as an internal error, which the catch below
                // turns into a failed check.
                if (null == _metaObject)
                {
                    throw new SafetyException(StringsSafety.InternalErrorOccured);
                }

                // An object not yet stored in the project has nothing to compare against, so it
                // counts as consistent.
                if (APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid))
                {
                    // Work on clones so that generating code never changes the editor's object or
                    // the stored one.
                    var safetyCodeObjectFromEditor = (ISafetyCodeObject)Clone();
                    safetyCodeObjectFromEditor.GenerateCode();

                    // The stored object is rebuilt from its binary code and then regenerated, so
                    // its overall CRC reflects what the code really holds rather than its cached
                    // fields.
                    var safetyCodeObjectToCheck = (ISafetyCodeObject)((ICloneable)APEnvironment.ObjectMgr.GetObjectToRead(
                        _metaObject.ProjectHandle, _metaObject.ObjectGuid).Object).Clone();

                    // This order matters: generating before rebuilding would only recompute the
                    // CRC from the unverified object data.
                    safetyCodeObjectToCheck.BuildObjectFromCode();
                    safetyCodeObjectToCheck.GenerateCode();

                    // Both sides went through GenerateCode, so equal overall CRCs mean the editor
                    // data and the stored code agree.
                    return safetyCodeObjectToCheck.OverallCRC == safetyCodeObjectFromEditor.OverallCRC;
                }

                return true;
            }
            catch (Exception)
            {
                // Any failure, including the internal error above, reports the object as
                // inconsistent instead of propagating.
                return false;
            }
        }

        #region Folder Operations

        /// <summary>
        /// Adapter for the metadata information of this code object.
        /// </summary>
        public virtual ObjectMetaInfo ObjectMetaInfo
        {
            get
            {
                return _objectMetaInfo;
            }
            set
            {
                _objectMetaInfo = value;
            }
        }

        /// <summary>
        /// Adapter for upper level shortcut.
        /// </summary>
        public virtual uint ContentCRC
        {
            get
            {
                return ObjectMetaInfo.ContentCRC;
            }
            set
            {
                ObjectMetaInfo.ContentCRC = value;
            }
        }

        /// <summary>
        /// Adapter for overall CRC.
        /// </summary>
        public virtual uint OverallCRC
        {
            get
            {
                return ObjectMetaInfo.OverallCRC;
            }
            set
            {
                ObjectMetaInfo.OverallCRC = value;
            }
        }

        /// <summary>
        /// Adapter for name of the object.
        /// </summary>
        public virtual string ObjectName
        {
            get
            {
                return ObjectMetaInfo.ObjectName;
            }
            set
            {
                ObjectMetaInfo.ObjectName = value;
            }
        }

        /// <summary>
        /// Adapter for object version of the object.
        /// </summary>
        public virtual string ObjectVersion
        {
            get
            {
                return ObjectMetaInfo.ObjectVersionString;
            }
            set
            {
                ObjectMetaInfo.ObjectVersionString = value;
            }
        }

        /// <summary>
        /// Adapter for object comment.
        /// </summary>
        public virtual string ObjectComment
        {
            get
            {
                return ObjectMetaInfo.ObjectComment;
            }
            set
            {
                ObjectMetaInfo.ObjectComment = value;
            }
        }

        /// <summary>
        /// Gets and sets all the properties that are printed with the object in a printout.
        /// </summary>
        public virtual List<string> PropertiesForPrinting
        {
            get
            {
                var lstProps = new List<string>();

                // The content CRC is printed in hexadecimal; the comment heading is followed by
                // one line per comment line.
                lstProps.Add(StringsSafety.CommonPropsLabelContentCrc + " " + ObjectsCommon.ConvertCrcToHex(ContentCRC));
                lstProps.Add(StringsSafety.CommonPropsLabelObjVersion + " " + ObjectVersion);
                lstProps.Add(StringsSafety.CommonPropsLabelObjComment);
                lstProps.AddRange(ObjectsCommon.SplitTextAtNewLines(ObjectComment));

                return lstProps;
            }
        }

        #endregion // Folder Operations

        #region Overriding of System Functions

        /// <summary>
        /// Handles an object rename.<br/>
        /// cmp. <see cref="INamedObject.HandleRenamed()"/>
        /// </summary>
        public override void HandleRenamed()
        {
            // A rename is refused if the stored code no longer matches the editor data, so a
            // corrupted object is never renamed silently.
            if (!CheckPresentationBaseConsistency())
            {
                throw new SafetyException(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, ObjectName));
            }

            if (null != MetaObject)
            {
                // Ensure that the name of the metaobject and the meta data (containing the object name)
                // are synchronized after rename.
                ObjectName = MetaObject.Name;
            }
        }
        #endregion // Overriding of System Functions

        #region Referenced Function Blocks

        /// <summary>
        /// Collects the function blocks used as types in the given variable declarations.
        /// Function blocks found in libraries are registered as external object references,
        /// together with the library function blocks they reference themselves.
        /// </summary>
        /// <param name="varDeclObject">The variable declarations to examine.</param>
        /// <param name="objIdents">Receives the meta information of the referenced function blocks.</param>
        /// <param name="extObjRef">Receives the external object references.</param>
        public void DetermineReferencedFBs(ISafetyVarDeclObject varDeclObject, List<ObjectMetaInfo> objIdents, LMObjectIDs extObjRef)
        {
            // Base types are skipped; every other type is looked up first below the own
            // application, then in the libraries.
            for (int i = 0; i < varDeclObject.TableEntries.Count; i++)
            {
                string stType = varDeclObject.TableEntries[i].Type;
                if (SafetyTypes.IsBaseType(stType))
                {
                    continue;
                }

                Guid extGuid = Guid.Empty;
                int nExtProjectHandle = 0;
                ObjectMetaInfo fbMetaInfo = TryFindFBUnderOwnApplication(stType);

                if (null == fbMetaInfo)
                {
                    fbMetaInfo = TryFindFBInLibrary(_metaObject, stType, out extGuid, out nExtProjectHandle);

                    // Each library block is registered once per GUID and project handle, which
                    // also stops the recursion on cyclic references.
                    if (null != fbMetaInfo && !extObjRef.Contains(extGuid, nExtProjectHandle))
                    {
                        extObjRef.Add(extGuid, nExtProjectHandle);

                        // Library objects that are not user code objects are registered but not
                        // searched for further references.
                        var userCodeObject = GetCodeObject(extGuid, nExtProjectHandle) as AbstractSafetyUserCodeObject;
                        if (null == userCodeObject)
                        {
                            continue;
                        }

                        // Only the external references of the nested function block are of interest here.
                        DetermineReferencedFBs(userCodeObject.Interface, new List<ObjectMetaInfo>(), extObjRef);
                    }
                }

                // Meta information is added only once, whether it came from the application or a
                // library.
                if (null != fbMetaInfo && !objIdents.Contains(fbMetaInfo))
                {
                    objIdents.Add(fbMetaInfo);
                }
            }
        }

        /// <summary>
        /// Searches the function block with the given name below the application of this object.
        /// </summary>
        /// <param name="stFBName">Name of the function block.</param>
        /// <returns>Meta information of the function block or NULL if not found.</returns>
        public ObjectMetaInfo TryFindFBUnderOwnApplication(string stFBName)
        {
            // The metaobject must be set; the lookup depends on its project handle and parent.
            Debug.Assert(null != _metaObject);

            Guid[] subObjectGuids;
            // For the application itself its own children are searched; for a child object, the
            // siblings under its parent application.
            if (_metaObject.Object is PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject)
            {
                subObjectGuids = _metaObject.SubObjectGuids;
            }
            else
            {
                Guid parentGuid = _metaObject.ParentObjectGuid;
                // An object without parent searches every object of the project.
                if (Guid.Empty == parentGuid)
                {
                    subObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(_metaObject.ProjectHandle);
                }
                else
                {
                    IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, parentGuid);
                    // A parent that is not a safety application is an internal error.
                    if (!typeof(PELTELOR.ElreVia.Safety.Application.SafetyApplicationObject).IsAssignableFrom(parentStub.ObjectType))
                    {
                        throw new SafetyException(StringsSafety.InternalErrorOccured);
                    }

                    subObjectGuids = parentStub.SubObjectGuids;
                }
            }

            foreach (Guid subObjectGuid in subObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, subObjectGuid);
                // Names are compared case-sensitively here, unlike the name checks below.
                if (stub.Name == stFBName)
                {
                    IObject foundObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, subObjectGuid).Object;
                    // A name match that is not a function block POU is an internal error rather
                    // than a miss.
                    if (!typeof(POU.AbstractSafetyPOUObject).IsAssignableFrom(stub.ObjectType)
                        || ((POU.AbstractSafetyPOUObject)foundObject).ObjectMetaInfo.Type != CodeFormatObjectType.FunctionBlock)
                    {
                        throw new SafetyException(StringsSafety.InternalErrorOccured);
                    }

                    return ((POU.AbstractSafetyPOUObject)foundObject).ObjectMetaInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the function block with the given name in the libraries visible to the given object.
        /// </summary>
        /// <param name="metaObject">The object whose scope is searched.</param>
        /// <param name="stFBName">Name of the function block.</param>
        /// <param name="extGuid">GUID of the found function block or empty.</param>
        /// <param name="extProjectHandle">Project handle of the found function block or 0.</param>
        /// <returns>Meta information of the function block or NULL if not found.</returns>
        public static ObjectMetaInfo TryFindFBInLibrary(IMetaObject metaObject, string stFBName, out Guid extGuid, out int extProjectHandle)
        {
            Debug.Assert(null != metaObject);

            ISignature signature;
            POU.ObjectAccess objectAccess;
            // The language model resolves the name in the scope of the given object; a null access
            // means it is not a function block reference.
            POU.LM.ResolveIfFBReference(stFBName, metaObject, out signature, out objectAccess);

            if (null != objectAccess && APEnvironment.ObjectMgr.ExistsObject(objectAccess.ProjectHandle, objectAccess.ObjectGuid))
            {
                var pouObject = APEnvironment.ObjectMgr.GetObjectToRead(objectAccess.ProjectHandle, objectAccess.ObjectGuid).Object as POU.AbstractSafetyPOUObject;
                if (null != pouObject)
                {
                    extGuid = objectAccess.ObjectGuid;
                    extProjectHandle = objectAccess.ProjectHandle;
                    return pouObject.ObjectMetaInfo;
                }
            }

            // On failure the out values are empty GUID and handle 0, which callers can pass on
            // unchanged.
            extGuid = Guid.Empty;
            extProjectHandle = 0;
            return null;
        }

        #endregion // Referenced Function Blocks

        #region CRC Checks

        /// <summary>
        /// Checks the given CRC against the bytes without their trailing four CRC bytes.
        /// </summary>
        /// <param name="abBytes">The bytes including the trailing CRC.</param>
        /// <param name="uCrc">The expected CRC.</param>
        /// <returns>True if the CRC matches.</returns>
        public static bool CheckByteArrayAgainstIncludedCRC(byte[] abBytes, uint uCrc)
        {
            Debug.Assert(null != abBytes);

            // The last four bytes hold the CRC and are excluded from the calculation; fewer than
            // four bytes make the array size negative and throw. Example: 20 code bytes give a 16
            // byte checksum input.
            var abWithoutCrc = new byte[abBytes.Length - 4];
            Array.ConstrainedCopy(abBytes, 0, abWithoutCrc, 0, abBytes.Length - 4);

            // The CRC starts from seed 0.
            return uCrc == new SafetyCrcCalculator().CalculateEther32Crc(0u, abWithoutCrc);
        }

        /// <summary>
        /// Checks the code of the given object against its overall CRC.
        /// </summary>
        /// <param name="objectToCheck">The object to check.</param>
        /// <returns>True if the CRC matches.</returns>
        public static bool CheckCodeObjectAgainstIncludedCRC(ISafetyCodeObject objectToCheck)
        {
            Debug.Assert(null != objectToCheck);
            Debug.Assert(null != objectToCheck.Code);

            byte[] abCode = objectToCheck.Code;
            // The overall CRC property is compared against the code, not the CRC stored inside the
            // code bytes.
            return CheckByteArrayAgainstIncludedCRC(abCode, objectToCheck.OverallCRC);
        }

        /// <summary>
        /// Ensures that the code of the given object is consistent before it is printed.
        /// </summary>
        /// <param name="codeObj">The object to print.</param>
        public static void CheckObjectConsistencyForPrinting(ISafetyCodeObject codeObj)
        {
            // Printing is aborted with an exception so that corrupted code is never printed.
            if (!CheckCodeObjectAgainstIncludedCRC(codeObj))
            {
                throw new SafetyException(string.Format(StringsSafety.CorruptObjectAbortPrinting, codeObj.ObjectName));
            }
        }

        /// <summary>
        /// Checks the bytes against the CRC contained in their last four bytes.
        /// </summary>
        /// <param name="abToCheck">The bytes including the trailing CRC.</param>
        /// <param name="uCrc">Receives the CRC read from the bytes.</param>
        /// <returns>True if the CRC matches.</returns>
        public static bool CheckByteArrayAgainstIncludedCRC(byte[] abToCheck, out uint uCrc)
        {
            uCrc = 0u;

            var abCrc = new byte[4];
            // The expected CRC is read from the trailing four bytes and returned to the caller
            // even when the check fails.
            Array.ConstrainedCopy(abToCheck, abToCheck.Length - 4, abCrc, 0, 4);
            uCrc = ObjectsCommon.ConvertByteArrayToUIntCrc(abCrc);

            return CheckByteArrayAgainstIncludedCRC(abToCheck, uCrc);
        }

        #endregion // CRC Checks

        #region Name Checks

        /// <summary>
        /// Compares the name in the project with the name in the code, ignoring case.
        /// </summary>
        /// <param name="stNameInProject">Name of the object in the project.</param>
        /// <param name="stNameInCode">Name of the object in its code.</param>
        /// <param name="stErrorMsg">Receives the error message on mismatch.</param>
        /// <returns>True if the names match.</returns>
        public static bool CheckObjNamePreOpenEditor(string stNameInProject, string stNameInCode, out string stErrorMsg)
        {
            Debug.Assert(null != stNameInCode);
            Debug.Assert(null != stNameInProject);

            stErrorMsg = string.Empty;
            // Case is ignored with invariant culture, so the result does not depend on the user's
            // locale.
            if (stNameInCode.ToLowerInvariant() != stNameInProject.ToLowerInvariant())
            {
                stErrorMsg = StringsSafety.ErrorComparingObjectNames;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the name in the code of the object with the name of its metaobject, ignoring case.
        /// </summary>
        /// <param name="codeObject">The object to check.</param>
        /// <param name="stErrorMsg">Receives the error message on mismatch.</param>
        /// <returns>True if the names match.</returns>
        public static bool CheckObjNamePreOpenEditor(AbstractSafetyCodeObject codeObject, out string stErrorMsg)
        {
            Debug.Assert(null != codeObject);
            Debug.Assert(null != codeObject.MetaObject);

            stErrorMsg = string.Empty;
            string stNameInCode = codeObject.ObjectName;
            string stNameInProject = codeObject.MetaObject.Name;
            // The metaobject name is the name shown in the project tree.
            if (stNameInCode.ToLowerInvariant() != stNameInProject.ToLowerInvariant())
            {
                stErrorMsg = StringsSafety.ErrorComparingObjectNames;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the name in the code with the name shown in the editor tab, ignoring case.
        /// </summary>
        /// <param name="stNameInCode">Name of the object in its code.</param>
        /// <param name="stNameInTab">Name shown in the editor tab.</param>
        /// <param name="stErrorMsg">Receives the error message on mismatch.</param>
        /// <returns>True if the names match.</returns>
        public static bool CheckObjNameOnOpenAndCloseEditor(string stNameInCode, string stNameInTab, out string stErrorMsg)
        {
            Debug.Assert(null != stNameInCode);
            Debug.Assert(null != stNameInTab);

            stErrorMsg = string.Empty;
            if (stNameInCode.ToLowerInvariant() != stNameInTab.ToLowerInvariant())
            {
                stErrorMsg = StringsSafety.ErrorComparingObjectNames;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the name in the code of the object with the caption of the editor, ignoring case.
        /// </summary>
        /// <param name="codeObject">The object to check.</param>
        /// <param name="editor">The editor showing the object.</param>
        /// <param name="stErrorMsg">Receives the error message on mismatch.</param>
        /// <returns>True if the names match.</returns>
        public static bool CheckObjNameOnOpenAndCloseEditor(ISafetyCodeObject codeObject, AbstractSafetyEditor editor, out string stErrorMsg)
        {
            Debug.Assert(null != codeObject);
            Debug.Assert(null != editor);

            stErrorMsg = string.Empty;
            string stNameInCode = codeObject.ObjectName;
            // The editor caption is taken as the name shown in the tab.
            string stNameInTab = editor.Caption;
            if (stNameInCode.ToLowerInvariant() != stNameInTab.ToLowerInvariant())
            {
                stErrorMsg = StringsSafety.ErrorComparingObjectNames;
                return false;
            }

            return true;
        }

        #endregion // Name Checks

        #region Online

        /// <summary>
        /// Determines whether the object may be shown in online mode.
        /// Programs must be checked in the task list of their safety application.
        /// </summary>
        /// <param name="onlineState">The online state of the editor.</param>
        /// <returns>True if online mode can be entered.</returns>
        public bool EnterOnlineMode(OnlineState onlineState)
        {
            // No online application means online mode is never entered.
            if (Guid.Empty == onlineState.OnlineApplication)
            {
                return false;
            }

            var pouObject = this as ISafetyPOUObject;
            // Only programs need extra checks; other POUs may go online once an application is
            // online.
            if (null != pouObject && "PROGRAM" == pouObject.POUType)
            {
                var appObject = ObjectsCommon.FindParentSafetyAppObject(this);
                if (null == appObject)
                {
                    return false;
                }

                var taskObject = appObject.FindTaskObject();
                if (null == taskObject)
                {
                    return false;
                }

                // A program must be checked in the task list of its safety application, otherwise
                // it is not shown online.
                if (!taskObject.IsProgramCheckedInTaskList(((ISafetyCodeObject)pouObject).ObjectName))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion // Online
    }
}
