/*
 * Groups shared constants for the safety editor (object type names, application security levels,
 * POU usage kinds, boolean print characters and the POU namespace GUID) with static helpers. The
 * helpers walk the object manager's stub tree to find a related safety application or device
 * object, convert 32-bit CRC values to and from little-endian bytes and hex text, and read an
 * object's name, version and content CRC from its compiled code. None of the helpers keeps any
 * state between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Help;
using System.IO.Compression;
using System.Diagnostics;
using _3S.ElreVia.SafetyEditor;
using _3S.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyEditor.InternalCrc;

namespace _3S.ElreVia.Safety
{
    public static class ObjectsCommon
    {
        static readonly public string CSTCATEGORY_SAFETYEDITOR = "SafetyEditor";

        //-----------------------------------------------------
        //Type access.
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_APP = "APPLICATION";            
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_PROGRAM = "PROGRAM";            
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_FB = "FUNCTION_BLOCK";              
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_GVL = "GVL";                    
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_TASK = "TASK";                  
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_GROUP = "GROUP";                
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_MAPPING = "MAPPING";            
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_CONFIG = "CONFIG";              
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_IPARAMS = "IPARAMS";            
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_DEV_SAFEPLC = "SAFEPLC";        
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_DEV_SAFEDEV = "SAFEDEV";        
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_DEV_STDDEF = "STDDEF";          
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stTYPE_DEV_XVARDEF = "XVARDEF";        

        //Application security levels
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stLEVEL_BASIC = "Basic";
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stLEVEL_EXTENDED = "Extended";
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stLEVEL_EXTERNAL = "External";
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stLEVEL_IMPLICIT = "Implicit";
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stLEVEL_SYSONLY_EXTERN = "SysOnly Extern";

        //Program Organisation Unit object used as
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stUSEAGE_NOCALL = "NoCall";
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stUSEAGE_UNLTD = "Unlimited";
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stUSEAGE_CALLONCE = "CallOnce";
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const string stUSEAGE_IOAPI = "IOAPI";

        public const string PRINTCHAR_BOOL_TRUE = "X";
        public const string PRINTCHAR_BOOL_FALSE = "O";
        /// <summary>
        /// AbstractSafetyObject.NamespaceGuid returns this value, and its virtual Namespace
        /// property returns that in turn, so safety objects that don't override Namespace share
        /// this one POU namespace.
        /// </summary>
        static readonly public Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        /// <summary>
        /// Finds the first loaded parent object whose type is assignable to SafetyApplicationObject.
        /// return null, if there is no such object
        /// </summary>
        /// <param name="subObject"></param>
        /// <returns></returns>
        public static SafetyApplicationObject? FindParentSafetyAppObject(IObject subObject)
        {
            // With no object or no meta object there is nothing to look up, so the method returns
            // null before touching the object manager.
            if (subObject is null || subObject.MetaObject is null)
                return null;

            // Only InvalidProjectHandleException is caught and turned into null; any other
            // exception from the object manager reaches the caller.
            try
            {
                // Existence is checked first, so an unknown object guid yields null instead of
                // failing in GetMetaObjectStub.
                if (!APEnvironment.ObjectMgr.ExistsObject(subObject.MetaObject.ProjectHandle, subObject.MetaObject.ObjectGuid))
                    return null;

                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(subObject.MetaObject.ProjectHandle, subObject.MetaObject.ObjectGuid);              

                // The walk starts at the parent, so the object passed in is never tested itself;
                // it ends at the root, whose ParentObjectGuid is Guid.Empty.
                while (stub != null && Guid.Empty != stub.ParentObjectGuid)
                {
                    var parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);

                    // IsAssignableFrom also matches subclasses of SafetyApplicationObject.
                    if (typeof(SafetyApplicationObject).IsAssignableFrom(parentStub.ObjectType))
                    {
                        // A matching ancestor that isn't loaded doesn't end the search; the loop
                        // keeps climbing and can return a loaded application object higher up.
                        if (APEnvironment.ObjectMgr != null && APEnvironment.ObjectMgr.IsObjectLoaded(parentStub.ProjectHandle, parentStub.ObjectGuid))
                        {
                            var parentObject = APEnvironment.ObjectMgr.GetObjectToRead(parentStub.ProjectHandle, parentStub.ObjectGuid);
                            return (SafetyApplicationObject)parentObject.Object;
                        }
                    }

                    // Moving to the parent is what makes the loop end, once the root's empty
                    // parent guid is reached.
                    stub = parentStub;
                }
            }
            catch (InvalidProjectHandleException)
            { }
            
            return null;
            

        }

        /// <summary>
        /// checks, if device/module object is a subobject of a logical object under a SafetyApplicationObject
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objGuid"></param>
        /// <returns></returns>
        public static bool IsDeviceObjectUnderSafetyApplication(int nProjectHandle, Guid objGuid)
        {
            // An invalid project handle is reported as false rather than thrown.
            try
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
                // Only the exact shape SafetyApplication > logical object > device is accepted,
                // checked upward from the device. A device nested one level deeper, or a parent
                // that isn't an ILogicalObject, gives false.
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    if (Guid.Empty != stub.ParentObjectGuid)
                    {
                        IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);

                        // The parent must itself have a parent, otherwise there is no grandparent
                        // to test as the application.
                        if (parentStub != null && Guid.Empty != parentStub.ParentObjectGuid)
                        {
                            if (typeof(ILogicalObject).IsAssignableFrom(parentStub.ObjectType))
                            {
                                IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentStub.ParentObjectGuid);
                                if (appStub != null)
                                {
                                    // This level tests the ISafetyApplicationObject interface,
                                    // while the other helpers test the SafetyApplicationObject
                                    // class.
                                    if (typeof(ISafetyApplicationObject).IsAssignableFrom(appStub.ObjectType))
                                        return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (InvalidProjectHandleException) { }
            return false;
        }

        /// <summary>
        /// checks, if the device/module object is a parent object of a logical object that contains a SafetyApplicationObject
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objGuid"></param>
        /// <param name="appObj">returns null, if the module does not contain a SafetyApplicationObject otherwise the object</param>
        /// <returns></returns>
        public static bool IsDeviceObjectParentOfSafetyApplication(int nProjectHandle, Guid objGuid, out SafetyApplicationObject? appObj)
        {
            // Set first so that every false path, including a caught exception, leaves appObj
            // null.
            appObj = null;
            try
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
                // Searches two levels down: a child of type ISafetyPlcLogicObject, then a
                // grandchild of type SafetyApplicationObject. The first match in SubObjectGuids
                // order wins, and later logic objects are not looked at.
                foreach (Guid childGuid in stub.SubObjectGuids)
                {
                    IMetaObjectStub childStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);
                    if (childStub != null && typeof(ISafetyPlcLogicObject).IsAssignableFrom(childStub.ObjectType))
                    {
                        foreach (Guid subChildGuid in childStub.SubObjectGuids)
                        {
                            IMetaObjectStub subChildStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subChildGuid);
                            if (subChildStub != null && typeof(SafetyApplicationObject).IsAssignableFrom(subChildStub.ObjectType))
                            {
                                // Unlike the Find helpers, this reads the object without checking
                                // IsObjectLoaded first.
                                appObj = (SafetyApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, subChildGuid).Object;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (InvalidProjectHandleException) { }
            return false;
        }

        /// <summary>
        /// Searches the parents of the given object for a loaded device object
        /// </summary>
        /// <param name="subObject"></param>
        /// <returns>null, if there is no such parent device object</returns>
        public static IDeviceObject? FindParentDeviceObject(IObject subObject)
        {
            // Same null guard as FindParentSafetyAppObject.
            if (subObject is null || subObject.MetaObject is null)
                return null;

            IMetaObjectStub? stub = null;
            // Only the first lookup is guarded, and only against InvalidObjectGuidException;
            // lookups inside the loop below are not wrapped.
            try
            {
                stub = APEnvironment.ObjectMgr.GetMetaObjectStub(subObject.MetaObject.ProjectHandle, subObject.MetaObject.ObjectGuid);

            }
            catch (InvalidObjectGuidException)
            {
                return null;
            }

            // Same upward walk as FindParentSafetyAppObject but for IDeviceObject, so the nearest
            // loaded device ancestor is returned and unloaded ones are skipped over.
            while (stub != null && Guid.Empty != stub.ParentObjectGuid)
            {
                var parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);

                if (typeof(IDeviceObject).IsAssignableFrom(parentStub.ObjectType))
                {
                    if (APEnvironment.ObjectMgr != null && APEnvironment.ObjectMgr.IsObjectLoaded(parentStub.ProjectHandle, parentStub.ObjectGuid))
                    {
                        var parentObject = APEnvironment.ObjectMgr.GetObjectToRead(parentStub.ProjectHandle, parentStub.ObjectGuid);
                        return (IDeviceObject)parentObject.Object;
                    }
                }

                stub = parentStub;
            }
            return null;
        }

        /// <summary>
        /// Calculates the crc for the bytearray and compares to the given crc.
        /// </summary>
        /// <param name="abToCheck"></param>
        /// <param name="uCrc"></param>
        /// <returns></returns>
        public static bool CheckByteArrayAgainstCRC(byte[] abToCheck, UInt32 uCrc)
        {
            // Debug.Assert runs only in debug builds; in release a null array goes on to the CRC
            // calculator.
            Debug.Assert(abToCheck != null);

            SafetyCrcCalculator crcCalc = new SafetyCrcCalculator();

            // The CRC runs over the whole array with start value 0u and must equal uCrc exactly.
            bool bRet = (uCrc == crcCalc.CalculateEther32Crc(0u, abToCheck));

            return bRet;
        }

        public static UInt32 ConvertByteArrayToUIntCrc(byte[] abCrc)
        {
            // The array is read as little-endian: abCrc[0] is the least significant byte.
            Debug.Assert(4 == abCrc.Length);
            // Each higher byte is cast to UInt32 before multiplying, because 255 * 256 * 256 * 256
            // does not fit in an int. Example: {0x78, 0x56, 0x34, 0x12} gives 0x12345678.
            UInt32 uCrc = abCrc[0] + (UInt32)abCrc[1] * 256 + (UInt32)abCrc[2] * 256 * 256 + (UInt32)abCrc[3] * 256 * 256 * 256;
            return uCrc;
        }

        /// <summary>
        /// Inverse of ConvertByteArrayToUIntCrc; each cast to byte keeps only the low 8 bits of the
        /// shifted value, so 0x12345678 becomes {0x78, 0x56, 0x34, 0x12}.
        /// </summary>
        public static byte[] ConvertUIntCrcToByteArray(UInt32 uCrc)
        {
            byte[] abCrc = new byte[4];
            abCrc[0] = (byte)uCrc;
            abCrc[1] = (byte)(uCrc >> 8);
            abCrc[2] = (byte)(uCrc >> 16);
            abCrc[3] = (byte)(uCrc >> 24);

            return abCrc;
        }

        public static string ConvertCrcToHex(UInt32 uCrc)
        {
            // X8 pads to eight uppercase hex digits, so the underscore can always go after the
            // fourth digit. Example: 0xFF gives "00000FF" padded to "000000FF", then "0000_00FF",
            // then "16#0000_00FF".
            string stRet = uCrc.ToString("X8");
            // always insert "_", even if crc has 8 digits
            stRet = stRet.Insert(4, "_");
            stRet = "16#" + stRet;
            return stRet;
        }

        public static string RemoveHexPrefix(string stHexNumber)
        {
            // Only a "0x" or "0X" prefix is removed; the "16#" prefix produced by ConvertCrcToHex
            // is left in place.
            if (stHexNumber.StartsWith("0x") || stHexNumber.StartsWith("0X"))
                return stHexNumber.Substring(2);
            return stHexNumber;
        }

        public static void GetObjectMetaDataFromCode(byte[] objectCode, out string stObjectName, out string stObjectVersion, out UInt32 uContentCrc)
        {
            // The out values are assigned before reading so they hold defined values; if a reader
            // throws, the exception reaches the caller.
            stObjectName = string.Empty;
            stObjectVersion = string.Empty;
            uContentCrc = 0;

            // Both section readers work on the same SafetyCodeReader; the meta info section is
            // read, then the meta string table, and only then is the meta info resolved with the
            // string table reader.
            SafetyCodeReader reader = new SafetyCodeReader(objectCode);
            SafetyMetaInfoReader MetaInfoReader = new SafetyMetaInfoReader(reader);
            MetaInfoReader.ReadSection();
            SafetyStringTableReader StringTableReader = new SafetyStringTableReader(reader, CodeFormatSectionTags.MetaStringTable);
            StringTableReader.ReadSection();

            ObjectMetaInfo ObjekMetaInfo = MetaInfoReader.GetMetaInfoObject(StringTableReader);
            stObjectName = ObjekMetaInfo.ObjectName;
            stObjectVersion = ObjekMetaInfo.ObjectVersionString;
            uContentCrc = ObjekMetaInfo.ContentCRC;
        }
        /// <summary>
        /// Splits the given string at  \r\n or \n\r and returns a list of all strings without 
        /// \r\n or \n\r.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static List<string> SplitTextAtNewLines(string text)
        {
            // Only the two-character sequences split the text; a lone "\n" or "\r" stays inside a
            // line. Example: "a\r\nb\nc" gives ["a", "b\nc"], and "a\r\n" gives ["a", ""].
            string[] splitStrings = { "\r\n", "\n\r" };
            
            List<string> ret = new List<string>();
            // StringSplitOptions.None keeps empty entries, so empty input yields a list holding
            // one empty string.
            ret.AddRange(new List<string>(text.Split(splitStrings, StringSplitOptions.None)));
            return ret;
        }
    }
}
