/*
 * Regenerates the stored code of each object of the listed safety types in the primary project. It
 * writes back only the objects whose code bytes change. ExecuteBatch walks every object GUID and
 * picks one branch by the first type test that matches. In that branch it clones a read copy as a
 * reference, regenerates code on the read copy and compares the bytes with AreByteArraysEqual.
 * Only when they differ does it fetch a modifiable copy, rebuild or commit it through the matching
 * editor or aux object, and store it with SetObject in a finally block. Each object's errors go to
 * the message service, so one failing object does not stop the walk.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Safety.GVL;
using PELTELOR.ElreVia.Safety.LogicalIO;
using PELTELOR.ElreVia.Safety.NetVar;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.Application
{
    /// <summary>
    /// Batch command registered under the path "app codeVersionUpdate"; ExecuteBatch never reads
    /// the arguments passed with it.
    /// </summary>
    [TypeGuid("{0C7942CE-DDD3-4F15-841F-C2D6F6610049}")]
    [AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/meta.htm")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "ClassName")]
    class DEVELOPMENT_UpdateCodeFormatVersionCommand : AbstractSafetyAppCommand
    {
        // #batch
        private static readonly string[] BATCH_COMMAND = new string[] { "app", "codeVersionUpdate" };

        #region Construction, properties

        public DEVELOPMENT_UpdateCodeFormatVersionCommand() : base()
        {
        }

        public override string Name
        {
            get { return "Code Version Update"; }
        }


        public override string Description
        {
            get
            {
                return "Updates format of safety code to current version";
            }
        }

        /// <summary>
        /// Returns the shared static array itself rather than a copy, so a caller writing into it
        /// would change the command path seen by every later reader.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion

        #region Methods
        public override void ExecuteBatch(string[] arguments)
        {
            // Only the primary project is processed; its handle is used for every object lookup
            // below.
            int proj_handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(proj_handle);
            for (int i = 0; i < guids.Length; i++)
            {
                // The stub's ObjectType is tested before any object is fetched, and GUIDs whose
                // stub comes back null are skipped.
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj_handle, guids[i]);
                if (mos != null)
                {
                    // The type tests run in a fixed order through the else chain, so an object
                    // matching several of them is handled only by the first branch it matches.
                    if (typeof(SafetyApplicationObject).IsAssignableFrom(mos.ObjectType))
                    {
                        bool bModifiedObject = false;
                        SafetyApplicationObject obj = null;

                        try
                        {
                            // Every branch starts from a read copy, so objects whose code turns
                            // out unchanged are never fetched for modification and never stored.
                            obj = (SafetyApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(proj_handle, guids[i]).Object;
                            // The clone keeps the code bytes as they were before regeneration,
                            // giving the reference for the comparison below.
                            SafetyApplicationObject objRef = (SafetyApplicationObject)obj.Clone();
                            
                            // Code is regenerated on the read copy only to find out whether the
                            // current format produces different bytes.
                            obj.GenerateCode();

                            // Application objects count as changed when either Code or PinCode
                            // differs. AreByteArraysEqual returns false when either side is null,
                            // so a null Code before and after also counts as a change.
                            if (!AreByteArraysEqual(objRef.Code, obj.Code) || !AreByteArraysEqual(objRef.PinCode, obj.PinCode))
                            {
                                bModifiedObject = true;
                                // Setting bModifiedObject before the fetch lets the finally block
                                // know it must store the object.
                                obj = (SafetyApplicationObject)APEnvironment.ObjectMgr.GetObjectToModify(proj_handle, guids[i]).Object;

                                // The code generated earlier sat on the read copy, so it is
                                // generated again on the modifiable copy. BuildObjectFromCode then
                                // rebuilds the object's contents from that new code.
                                obj.GenerateCode();
                                obj.BuildObjectFromCode();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only the exception message is reported; the loop then carries on
                            // with the next GUID.
                            APEnvironment.Engine.MessageService.Error(ex.Message);
                        }
                        finally
                        {
                            // The object is stored only if a difference was found; unchanged
                            // objects are left as they are.
                            if (bModifiedObject && obj != null)
                            {
                                APEnvironment.ObjectMgr.SetObject(obj.MetaObject);
                            }
                        }

                        continue;
                    }
                    else
                    {
                        if (typeof(ISafetyPOUObject).IsAssignableFrom(mos.ObjectType))
                        {
                            bool bModifiedObject = false;
                            ISafetyPOUObject obj = null;

                            try
                            {
                                obj = (ISafetyPOUObject)APEnvironment.ObjectMgr.GetObjectToRead(proj_handle, guids[i]).Object;
                                ISafetyPOUObject objRef = (ISafetyPOUObject)obj.Clone();

                                obj.GenerateCode();

                                // POU objects are compared on Code alone, with no PinCode check.
                                if (!AreByteArraysEqual(objRef.Code, obj.Code))
                                {
                                    bModifiedObject = true;
                                    obj = (ISafetyPOUObject)APEnvironment.ObjectMgr.GetObjectToModify(proj_handle, guids[i]).Object;
                                    
                                    // Unlike the application branch, the modifiable POU copy is
                                    // not regenerated here. The change is committed through the
                                    // POU editor's DoCommitObjectChange, with ISafetyVarDeclObject
                                    // as the type argument.
                                    SafetyPOUEditor.DoCommitObjectChange(obj, typeof(ISafetyVarDeclObject));
                                }
                            }
                            catch (Exception ex)
                            {
                                APEnvironment.Engine.MessageService.Error(ex.Message);
                            }
                            finally
                            {
                                if (bModifiedObject && obj != null)
                                {
                                    APEnvironment.ObjectMgr.SetObject(obj.MetaObject);
                                }
                            }

                            continue;
                        }
                        else
                        {
                            if (typeof(ISafetyGVLObject).IsAssignableFrom(mos.ObjectType))
                            {
                                bool bModifiedObject = false;
                                ISafetyGVLObject obj = null;

                                try
                                {
                                    obj = (ISafetyGVLObject)APEnvironment.ObjectMgr.GetObjectToRead(proj_handle, guids[i]).Object;
                                    ISafetyGVLObject objRef = (ISafetyGVLObject)obj.Clone();
                                    
                                    obj.GenerateCode();

                                    // Same read, clone, regenerate and compare sequence as the POU
                                    // branch, applied to global variable list objects.
                                    if (!AreByteArraysEqual(objRef.Code, obj.Code))
                                    {
                                        bModifiedObject = true;
                                        obj = (ISafetyGVLObject)APEnvironment.ObjectMgr.GetObjectToModify(proj_handle, guids[i]).Object;

                                        // The GVL editor's commit takes only the object, with no
                                        // second argument.
                                        SafetyGVLEditor.DoCommitObjectChange(obj);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    APEnvironment.Engine.MessageService.Error(ex.Message);
                                }
                                finally
                                {
                                    if (bModifiedObject && obj != null)
                                    {
                                        APEnvironment.ObjectMgr.SetObject(obj.MetaObject);
                                    }
                                }

                                continue;
                            }
                            else
                            {
                                if (typeof(ISafetyNVLSenderObject).IsAssignableFrom(mos.ObjectType))
                                {
                                    bool bModifiedObject = false;
                                    ISafetyNVLSenderObject obj = null;

                                    try
                                    {
                                        obj = (ISafetyNVLSenderObject)APEnvironment.ObjectMgr.GetObjectToRead(proj_handle, guids[i]).Object;
                                        ISafetyNVLSenderObject objRef = (ISafetyNVLSenderObject)obj.Clone();
                                        
                                        obj.GenerateCode();

                                        if (!AreByteArraysEqual(objRef.Code, obj.Code))
                                        {
                                            bModifiedObject = true;
                                            obj = (ISafetyNVLSenderObject)APEnvironment.ObjectMgr.GetObjectToModify(proj_handle, guids[i]).Object;

                                            // The sender object is passed as both arguments to the
                                            // sender editor's commit.
                                            SafetyNVLSenderEditor.DoCommitObjectChange(obj, obj);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        APEnvironment.Engine.MessageService.Error(ex.Message);
                                    }
                                    finally
                                    {
                                        if (bModifiedObject && obj != null)
                                        {
                                            APEnvironment.ObjectMgr.SetObject(obj.MetaObject);
                                        }
                                    }

                                    continue;
                                }
                                else
                                {
                                    if (typeof(ISafetyNVLReceiverObject).IsAssignableFrom(mos.ObjectType))
                                    {
                                        bool bModifiedObject = false;
                                        ISafetyNVLReceiverObject obj = null;

                                        try
                                        {
                                            obj = (ISafetyNVLReceiverObject)APEnvironment.ObjectMgr.GetObjectToRead(proj_handle, guids[i]).Object;
                                            ISafetyNVLReceiverObject objRef = (ISafetyNVLReceiverObject)obj.Clone();
                                            
                                            obj.GenerateCode();

                                            if (!AreByteArraysEqual(objRef.Code, obj.Code))
                                            {
                                                bModifiedObject = true;
                                                obj = (ISafetyNVLReceiverObject)APEnvironment.ObjectMgr.GetObjectToModify(proj_handle, guids[i]).Object;
                                                
                                                // The receiver object is passed as both arguments,
                                                // matching the sender branch.
                                                SafetyNVLReceiverEditor.DoCommitObjectChange(obj, obj);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            APEnvironment.Engine.MessageService.Error(ex.Message);
                                        }
                                        finally
                                        {
                                            if (bModifiedObject && obj != null)
                                            {
                                                APEnvironment.ObjectMgr.SetObject(obj.MetaObject);
                                            }
                                        }

                                        continue;
                                    }
                                    else
                                    {
                                        if (typeof(SafetyTaskObject).IsAssignableFrom(mos.ObjectType))
                                        {
                                            bool bModifiedObject = false;
                                            SafetyTaskObject obj = null;

                                            try
                                            {
                                                obj = (SafetyTaskObject)APEnvironment.ObjectMgr.GetObjectToRead(proj_handle, guids[i]).Object;
                                                SafetyTaskObject objRef = (SafetyTaskObject)obj.Clone();
                                                
                                                obj.GenerateCode();

                                                if (!AreByteArraysEqual(objRef.Code, obj.Code))
                                                {
                                                    bModifiedObject = true;
                                                    obj = (SafetyTaskObject)APEnvironment.ObjectMgr.GetObjectToModify(proj_handle, guids[i]).Object;
                                                    
                                                    // Task objects are committed through the task
                                                    // editor, with the object again passed as both
                                                    // arguments.
                                                    SafetyTaskEditor.DoCommitObjectChange(obj, obj);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                APEnvironment.Engine.MessageService.Error(ex.Message);
                                            }
                                            finally
                                            {
                                                if (bModifiedObject && obj != null)
                                                {
                                                    APEnvironment.ObjectMgr.SetObject(obj.MetaObject);
                                                }
                                            }

                                            continue;
                                        }
                                        else
                                        {
                                            // Both interfaces are required because the object is
                                            // later cast to ILogicalDevice. A stub that is a
                                            // device but not a logical device matches no branch
                                            // and is skipped.
                                            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) &&
                                                typeof(ILogicalDevice).IsAssignableFrom(mos.ObjectType))
                                            {
                                                bool bModifiedObject = false;
                                                IDeviceObject obj = null;

                                                try
                                                {
                                                    SafetyProtParamAuxObject protParam = null;
                                                    SafetyMappingAuxObject mapping = null;
                                                    byte[] fparCodeOld = null;
                                                    byte[] mappCodeOld = null;

                                                    obj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(proj_handle, guids[i]).Object;
                                                    // Non-logical devices fall through with
                                                    // bModifiedObject still false, so nothing is fetched
                                                    // for modification or stored for them.
                                                    if (((ILogicalDevice)obj).IsLogical)
                                                    {
                                                        // The F-parameter code lives on the device as a
                                                        // binary custom item. If that item is absent, the
                                                        // whole F-parameter part is skipped and protParam
                                                        // stays null.
                                                        object tmp = IOHelpers.GetCustomItemFromDeviceObject(obj, typeof(byte[]),
                                                            IOHelpers.TAGNAME_FPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                                                        if (tmp != null)
                                                        {
                                                            fparCodeOld = (byte[])tmp;
                                                            // The stored SDD file content is also needed to
                                                            // build the aux object. Without it the old
                                                            // F-parameter code is not reprocessed.
                                                            tmp = IOHelpers.GetCustomItemFromDeviceObject(obj, typeof(byte[]),
                                                                IOHelpers.TAGNAME_FPAR_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                                                            if (tmp != null)
                                                            {
                                                                byte[] sddFileContent = (byte[])tmp;
                                                                protParam = new SafetyProtParamAuxObject(obj, sddFileContent);
                                                                // The aux object gets its own copy of the bytes, so
                                                                // fparCodeOld keeps the stored code for the
                                                                // comparison after the commit.
                                                                protParam.Code = (byte[])fparCodeOld.Clone();
                                                                // Committing through the protocol parameter page
                                                                // produces the new protParam.Code. For example,
                                                                // stored bytes [1,2,3] regenerated as [1,2,4] differ
                                                                // at index 2, which marks the device as modified.
                                                                SafetyProtocolParameterPage.DoCommitObjectChange(protParam, protParam);
                                                                if (!AreByteArraysEqual(protParam.Code, fparCodeOld))
                                                                {
                                                                    bModifiedObject = true;
                                                                }
                                                            }
                                                        }

                                                        // The mapping code is handled on its own, whatever
                                                        // the F-parameter result was, and either part alone
                                                        // can mark the device modified.
                                                        tmp = IOHelpers.GetCustomItemFromDeviceObject(obj, typeof(byte[]),
                                                            IOHelpers.TAGNAME_MAPPINGCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                                                        if (tmp != null)
                                                        {
                                                            mappCodeOld = (byte[])tmp;
                                                            tmp = IOHelpers.GetCustomItemFromDeviceObject(obj, typeof(byte[]),
                                                                IOHelpers.TAGNAME_MAPP_SDDFILE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                                                            if (tmp != null)
                                                            {
                                                                byte[] sddFileContent = (byte[])tmp;
                                                                mapping = new SafetyMappingAuxObject(obj, sddFileContent);
                                                                mapping.Code = (byte[])mappCodeOld.Clone();
                                                                // The mapping aux object is initialized from the
                                                                // device before the commit regenerates its code.
                                                                mapping.InitializeMappingObject(obj);
                                                                SafetyMappingPage.DoCommitObjectChange(mapping, mapping);
                                                                if (!AreByteArraysEqual(mapping.Code, mappCodeOld))
                                                                {
                                                                    bModifiedObject = true;
                                                                }
                                                            }
                                                        }

                                                        // A modifiable copy is fetched only when at least
                                                        // one of the two codes changed.
                                                        if (bModifiedObject)
                                                        {
                                                            obj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToModify(proj_handle, guids[i]).Object;

                                                            if (obj != null)
                                                            {
                                                                // Each code is attached again whenever it was
                                                                // rebuilt, even if only the other one changed. An
                                                                // unchanged one is written back with the same bytes.
                                                                if (protParam != null && protParam.Code != null)
                                                                {
                                                                    IOHelpers.AttachCustomItemToDeviceObject(obj, protParam.Code, typeof(byte[]),
                                                                                IOHelpers.TAGNAME_FPARAMCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                                                                }
                                                                if (mapping != null && mapping.Code != null)
                                                                {
                                                                    IOHelpers.AttachCustomItemToDeviceObject(obj, mapping.Code, typeof(byte[]),
                                                                                IOHelpers.TAGNAME_MAPPINGCODE, IOHelpers.FORMATTER_TAGNAME_BINARY);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    APEnvironment.Engine.MessageService.Error(ex.Message);
                                                }
                                                finally
                                                {
                                                    // The device is stored in the finally block, as in
                                                    // the other branches, so it is kept only when a
                                                    // change was found and the fetch returned an object.
                                                    if (bModifiedObject && obj != null)
                                                    {
                                                        APEnvironment.ObjectMgr.SetObject(obj.MetaObject);
                                                    }
                                                }

                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares two arrays byte by byte. A null on either side, including both, gives false.
        /// Lengths 3 and 4 give false at once, and [1,2,3] against [1,2,4] gives false at index 2.
        /// </summary>
        private static bool AreByteArraysEqual(byte[] abFirst, byte[] abSecond)
        {
            if (abFirst == null || abSecond == null)
            {
                return false;
            }

            if (abFirst.Length != abSecond.Length)
            {
                return false;
            }

            for (int i = 0; i < abFirst.Length; i++)
            {
                if (abFirst[i] != abSecond[i])
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
