/*
 * Decides, for the license check, whether a compiled signature counts as user code. A signature is
 * not user code when it, or any ancestor reached through ParentSignatureId, comes from a listed
 * visualization library whose parsed version is system. It is also not user code when its
 * MessageGuid names a primary-project object that is a visualization, a visual manager or a
 * visualization client. Each check walks the parent chain recursively until a match, a parent id
 * of -1, or an id the compiled set cannot resolve.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LicenseManagement;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Rule set for determining whether code in the library belongs to %ELREVIA% or not (which means, we need a license for the code)
    /// </summary>
    [TypeGuid("{2929913B-BFA7-4FBC-9817-CBB056DA6A85}")]
    public class VisuLicensedCodeExclusionFilter : ILicensedCodeExclusionFilter
    {
        /// <summary>
        /// Keys are library titles compared case-insensitively; each value is the one accepted
        /// version, which is system for every entry the constructor adds.
        /// </summary>
        private readonly Dictionary<string, string> _htWellKnownVisuLibraries;

        /// <summary>
        /// Constructor
        /// </summary>
        public VisuLicensedCodeExclusionFilter()
        {
            _htWellKnownVisuLibraries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _htWellKnownVisuLibraries.Add("VisuDialogs", "system");
            _htWellKnownVisuLibraries.Add("VisuElem3DPath", "system");
            _htWellKnownVisuLibraries.Add("VisuElemBase", "system");
            _htWellKnownVisuLibraries.Add("VisuElemCamDisplayer", "system");
            _htWellKnownVisuLibraries.Add("VisuElemMeter", "system");
            _htWellKnownVisuLibraries.Add("VisuElems", "system");
            _htWellKnownVisuLibraries.Add("VisuElemsAlarm", "system");
            _htWellKnownVisuLibraries.Add("VisuElemsDateTime", "system");
            _htWellKnownVisuLibraries.Add("VisuElemsSpecialControls", "system");
            _htWellKnownVisuLibraries.Add("VisuElemsWinControls", "system");
            _htWellKnownVisuLibraries.Add("VisuElemTextEditor", "system");
            _htWellKnownVisuLibraries.Add("VisuElemTrace", "system");
            _htWellKnownVisuLibraries.Add("VisuElemXYChart", "system");
            _htWellKnownVisuLibraries.Add("VisuExternals", "system");
            _htWellKnownVisuLibraries.Add("VisuFPlot", "system");
            _htWellKnownVisuLibraries.Add("VisuInputs", "system");
            _htWellKnownVisuLibraries.Add("VisuInterfaces", "system");
            _htWellKnownVisuLibraries.Add("VisuInternCommands", "system");
            _htWellKnownVisuLibraries.Add("VisuMotionExample", "system");
            _htWellKnownVisuLibraries.Add("VisuNativeControl", "system");
            _htWellKnownVisuLibraries.Add("VisuSymbols", "system");
            _htWellKnownVisuLibraries.Add("VisuTrendStorageAccess", "system");
            _htWellKnownVisuLibraries.Add("VisuUserMgmt", "system");
            _htWellKnownVisuLibraries.Add("CmpTargetVisu", "system");
            _htWellKnownVisuLibraries.Add("CmpVisuHandler", "system");
        }

        private bool BelongsToWellKnownVisuLibrary(ISignature sign, ILMCompiledApplicationSet comcon)
        {
            string stPresetTitle;
            string stLibraryDisplayName;
            string stVersion;

            // Signatures without a library path skip straight to the parent check, and so do paths
            // that ParseDisplayName cannot split.
            if (!string.IsNullOrEmpty(sign.LibraryPath) &&
                APEnvironment.LibraryLoader.ParseDisplayName(sign.LibraryPath, out stPresetTitle, out stLibraryDisplayName, out stVersion))
            {
                stVersion = stVersion.ToLowerInvariant();
                string result;
                // A match needs both conditions: the title is in the table and the version equals
                // the stored value, ignoring case. E.g. title visuelems with version System
                // matches; the same title with any other version does not.
                if (_htWellKnownVisuLibraries.TryGetValue(stPresetTitle, out result))
                {
                    // is it a library of us as we know it
                    if (result.Equals(stVersion, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            // sub function
            if (-1 != sign.ParentSignatureId)
            {
                // -1 marks a signature without a parent; a parent id that resolves to null also
                // ends the walk with false.
                ISignature parentSignature = comcon.GetSignatureById(sign.ParentSignatureId);
                if (parentSignature != null)
                {
                    if (BelongsToWellKnownVisuLibrary(parentSignature, comcon))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsCodeFromVisualObject(ISignature sign, ILMCompiledApplicationSet comcon)
        {
            // Requires a primary project; the message GUID is only looked up there, so objects in
            // other projects never match.
            int primProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // An empty MessageGuid skips the lookup, and ExistsObject is checked before the stub
            // is fetched.
            if ((Guid.Empty != sign.MessageGuid) && APEnvironment.ObjectMgr.ExistsObject(primProjHandle, sign.MessageGuid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(primProjHandle, sign.MessageGuid);
                // Tests the stored object type, so subclasses of VisualObject or
                // VisualManagerObject and any implementer of IVisualizationClientObject all count.
                if (typeof(VisualObject).IsAssignableFrom(mos.ObjectType) ||
                    typeof(VisualManagerObject).IsAssignableFrom(mos.ObjectType) ||
                    typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType))
                {
                    return true;
                }
            }

            // sub function
            if (-1 != sign.ParentSignatureId)
            {
                ISignature parentSignature = comcon.GetSignatureById(sign.ParentSignatureId);
                if (parentSignature != null)
                {
                    if (IsCodeFromVisualObject(parentSignature, comcon))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        #region ILicensedCodeExclusionFilter Members

        /// <summary>
        /// Checks if the given signature is user code or not.
        /// </summary>
        public bool IsUserCode(ISignature sign, ICompiledPOU pou, ILMCompiledApplicationSet comcon)
        {
            // The library check runs first, so the primary-project lookup only happens for code
            // outside the listed libraries; pou is not used.
            if (BelongsToWellKnownVisuLibrary(sign, comcon))
            {
                return false;
            }

            if (IsCodeFromVisualObject(sign, comcon))
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
