/*
 * Wraps a GSDML-to-SDD converter object obtained at run time from APEnvironment and calls its
 * methods through reflection rather than through a compiled type. The constructor fetches the
 * object, checks its type name, and looks up four methods by name and exact parameter types; each
 * public wrapper then invokes one of them and casts the result. The converter instance doubles as
 * an enabled flag: while it is null, every wrapper returns false or an empty string without
 * reporting anything. A wrapper that finds its method missing clears that instance, so the error
 * is logged once and all later calls on this wrapper object fall back silently.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.Conversion;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using System;
using System.IO;
using System.Reflection;

namespace PELTELOR.ElreVia.ProfinetIO
{
    internal class GSDML2SDDConverterItf
    {
        // BEGIN   common code for dll loading and methodcall
        private static readonly string _gsdml2SddConverterType = "GSDML2SDDConverter";
        /// <summary>
        /// Null when the converter could not be created, has an unexpected type name, or a required
        /// method was found missing during a call.
        /// </summary>
        private object _gsdml2SddConverterInstance;
        public object GSDML2SDDConverterInstance { get { return _gsdml2SddConverterInstance; } }

        private static readonly string _importMethodName = "Import";
        private readonly MethodInfo _importMethod;

        private static readonly string _createSddXmlForVirtualSubmoduleItemOfDapMethodName = "CreateSddXmlForVirtualSubmoduleItemOfDap";
        private readonly MethodInfo _createSddXmlForVirtualSubmoduleItemOfDapMethod;

        private static readonly string _createSddXmlForVirtualSubmoduleItemOfModuleItemMethodName = "CreateSddXmlForVirtualSubmoduleItemOfModuleItem";
        private readonly MethodInfo _createSddXmlForVirtualSubmoduleItemOfModuleItemMethod;

        private static readonly string _createSddXmlForSubmoduleItemMethodName = "CreateSddXmlForSubmoduleItem";
        private readonly MethodInfo _createSddXmlForSubmoduleItemMethod;

        public GSDML2SDDConverterItf()
        {
            // A null result also leaves every MethodInfo field null, which is harmless because the
            // wrappers test the instance first.
            _gsdml2SddConverterInstance = APEnvironment.TryCreateGsdml2SddConverter();
            if (_gsdml2SddConverterInstance != null)
            {
                var objectType = _gsdml2SddConverterInstance.GetType();

                // Only the simple type name is compared, not the namespace or assembly; on a
                // mismatch the lookups below are skipped.
                if (objectType.Name != _gsdml2SddConverterType)
                {
                    _gsdml2SddConverterInstance = null;
                    return;
                }

                // GetMethod returns null when no public method matches the name and parameter
                // types exactly; that null is not reported here but on the first call of the
                // matching wrapper.
                _importMethod = objectType.GetMethod(_importMethodName, new Type[] { typeof(Stream), typeof(string) });
                _createSddXmlForVirtualSubmoduleItemOfDapMethod = objectType.GetMethod(_createSddXmlForVirtualSubmoduleItemOfDapMethodName, new Type[] { typeof(string), typeof(string) });
                _createSddXmlForVirtualSubmoduleItemOfModuleItemMethod = objectType.GetMethod(_createSddXmlForVirtualSubmoduleItemOfModuleItemMethodName, new Type[] { typeof(string), typeof(string) });
                _createSddXmlForSubmoduleItemMethod = objectType.GetMethod(_createSddXmlForSubmoduleItemMethodName, new Type[] { typeof(string) });
            }
        }

        public bool Import(Stream stream, string stStreamName)
        {
            if (_gsdml2SddConverterInstance == null)
            {
                return false;
            }
            if (_importMethod == null)
            {
                // Clearing the instance also turns off the other wrappers, so one missing method
                // disables the whole converter for this object.
                _gsdml2SddConverterInstance = null;
                string stMsg = string.Format(Strings.ErrorGsdml2SddConverterMethodNotFound, "GSDML2SDDConverter.Import") + " " + Strings.ErrorCreateSddXmlFiles;
                APEnvironment.MessageService.Error(stMsg, "GSDML2SDDConverterItf.ErrorImport");
                return false;
            }
            // Exceptions thrown inside the converter reach the caller wrapped in a
            // TargetInvocationException; the result is unboxed to bool.
            return (bool)_importMethod.Invoke(_gsdml2SddConverterInstance, new object[] { stream, stStreamName });
        }

        public string CreateSddXmlForVirtualSubmoduleOfDap(string stDapId, string stSubmoduleId)
        {
            if (_gsdml2SddConverterInstance == null)
            {
                return string.Empty;
            }
            if (_createSddXmlForVirtualSubmoduleItemOfDapMethod == null)
            {
                _gsdml2SddConverterInstance = null;
                string stMsg = string.Format(Strings.ErrorGsdml2SddConverterMethodNotFound, "GSDML2SDDConverter.CreateSddXmlForVirtualSubmoduleItemOfDap") + " " + Strings.ErrorCreateSddXmlFiles;
                APEnvironment.MessageService.Error(stMsg, "GSDML2SDDConverterItf.ErrorCreateSddXmlForVirtualSubmoduleOfDap");
                return string.Empty;
            }
            // The result is cast rather than converted, so a null returned by the converter comes
            // back as null, not as an empty string.
            return (string)_createSddXmlForVirtualSubmoduleItemOfDapMethod.Invoke(_gsdml2SddConverterInstance, new object[] { stDapId, stSubmoduleId });
        }

        public string CreateSddXmlForVirtualSubmoduleOfModuleItem(string stModuleId, string stSubmoduleId)
        {
            if (_gsdml2SddConverterInstance == null)
            {
                return string.Empty;
            }
            if (_createSddXmlForVirtualSubmoduleItemOfModuleItemMethod == null)
            {
                _gsdml2SddConverterInstance = null;
                string stMsg = string.Format(Strings.ErrorGsdml2SddConverterMethodNotFound, "GSDML2SDDConverter.CreateSddXmlForVirtualSubmoduleItemOfModuleItem") + " " + Strings.ErrorCreateSddXmlFiles;
                APEnvironment.MessageService.Error(stMsg, "GSDML2SDDConverterItf.ErrorCreateSddXmlForVirtualSubmoduleOfModuleItem");
                return string.Empty;
            }
            return (string)_createSddXmlForVirtualSubmoduleItemOfModuleItemMethod.Invoke(_gsdml2SddConverterInstance, new object[] { stModuleId, stSubmoduleId });
        }

        public string CreateSddXmlForSubmoduleItem(string stSubmoduleId)
        {
            if (_gsdml2SddConverterInstance == null)
            {
                return string.Empty;
            }
            // Same pattern as the other wrappers, except that only the submodule ID is passed.
            if(_createSddXmlForSubmoduleItemMethod == null)
            {
                _gsdml2SddConverterInstance = null;
                string stMsg = string.Format(Strings.ErrorGsdml2SddConverterMethodNotFound, "GSDML2SDDConverter.CreateSddXmlForSubmoduleItem") + " " + Strings.ErrorCreateSddXmlFiles;
                APEnvironment.MessageService.Error(stMsg, "GSDML2SDDConverterItf.ErrorCreateSddXmlForSubmoduleItem");
                return string.Empty;
            }
            return (string)_createSddXmlForSubmoduleItemMethod.Invoke(_gsdml2SddConverterInstance, new object[] { stSubmoduleId });
        }

        // END   common code for dll loading and methodcall
    }
}
