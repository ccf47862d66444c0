/*
 * Turns box trees and IL networks into implementation text, and box trees into a structured
 * language model sequence. Each text overload renders into a fresh builder through
 * NWLLanguageSnippetProvider, passing no id list, offset -1 and no implementation object, and
 * returns the builder's text; the IL overloads delegate to a new AdapterILCode. Only
 * GetStructuredSnippet uses the implementation object, so SetImplObject must be called before it,
 * and IgnoreErrors affects only the one-argument GetSnippet.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.IECUnit;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.DeclEditor;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.PlcLogic;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.ObjectManage;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.WizInternals;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Safety.ProjectSafetyAPI;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Summary of SnippetHelper
    /// </summary>
    [TypeGuid("{448C57CB-7B48-403D-B950-910D7A9740DE}")]
    public class SnippetHelper : ISnippet6, ISnippetSafety
    {
        /// <summary>
        /// Defaults to false, so the one-argument GetSnippet reports errors unless a caller sets
        /// IgnoreErrors.
        /// </summary>
        bool _bIgnoreErrors = false;
        INWLImplementationObject _implObj = null;

        public SnippetHelper()
        {

        }

        public bool IgnoreErrors
        {
            get { return _bIgnoreErrors; }
            set { _bIgnoreErrors = value; }
        }

        public string GetSnippet(IBoxTree ibt)
        {
            LStringBuilder sb = new LStringBuilder();
            NWLLanguageSnippetProvider nllsp =
                new NWLLanguageSnippetProvider(
                    sb,
                    ibt,
                    null,
                    -1,
                    null,
                    true,
                    !_bIgnoreErrors,
                    true,
                    true, false, false);
            return sb.ToString();
        }

        /// <summary>
        /// Same rendering with every choice taken from the arguments; the sixth provider argument
        /// stays true in all overloads here.
        /// </summary>
        public string GetSnippet(IBoxTree ibt, bool bErrors, bool bPositionPragmas, bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance)
        {
            string stRes = string.Empty;
            LStringBuilder sb = new LStringBuilder();
            NWLLanguageSnippetProvider nllsp =
                new NWLLanguageSnippetProvider(
                    sb,
                    ibt,
                    null,
                    -1,
                    null,
                    true,
                    bErrors,
                    bPositionPragmas,
                    bImplicitVars, bIgnoreEnEno, bStopOnInstance);
            stRes = sb.ToString();
            return stRes;
        }

        public string GetSnippetIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas)
        {
            // Implicit variables default to true.
            return GetSnippetIL(inwil, bErrors, bPositionPragmas, true);
        }

        public string GetSnippetIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            IAdapterILCode ilc = new AdapterILCode();

            return ilc.GetImplementationSnippetFromIL(inwil, bErrors, bPositionPragmas, bImplicitVars);
        }

        /// <summary>
        /// Passes iLineNum through to the adapter, which the other IL overloads do not.
        /// </summary>
        public string GetSnippetIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            IAdapterILCode ilc = new AdapterILCode();

            return ilc.GetImplementationSnippetFromIL(inwil, iLineNum, bErrors, bPositionPragmas, bImplicitVars);
        }

        public void SetImplObject(INWLImplementationObject implObj)
        {
            this._implObj = implObj;
        }

        /// <summary>
        /// Like the six-flag overload, plus replaceImplicitVars, which goes as the last argument to
        /// a provider overload that takes it.
        /// </summary>
        public string GetSnippet(IBoxTree ibt, bool bErrors, bool bPositionPragmas, bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance, bool replaceImplicitVars)
        {
            string stRes = string.Empty;
            LStringBuilder sb = new LStringBuilder();
            NWLLanguageSnippetProvider nllsp =
                new NWLLanguageSnippetProvider(
                    sb,
                    ibt,
                    null,
                    -1,
                    null,
                    true,
                    bErrors,
                    bPositionPragmas,
                    bImplicitVars, bIgnoreEnEno, bStopOnInstance, replaceImplicitVars);
            stRes = sb.ToString();
            return stRes;
        }

        /// <summary>
        /// The box tree as a language model sequence, built by the structured implementation snippet provider with
        /// the host's language model builder; null when the host gives no ILanguageModelBuilder5.
        /// </summary>
        public ISequenceStatement GetStructuredSnippet(IBoxTree ibt, SnippetParams snippetParams)
        {
            // Checked before the builder is created, so a missing implementation object throws
            // even when the host offers no ILanguageModelBuilder5 and null would otherwise be
            // returned.
            if (_implObj == null)
            {
                throw new InvalidOperationException("Implementation object is not set");
            }
            ISequenceStatement ss = null;
            ILanguageModelBuilder5 builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder5;
            if (builder != null)
            {
                // The provider is built over the implementation object's owner and gathers its
                // output while the tree visits it; Result is read only after Visit returns.
                NWLStructuredImplementationSnippetProvider snippet = new NWLStructuredImplementationSnippetProvider(builder, _implObj.OwnerObject, snippetParams);
                ibt.Visit(snippet);
                ss = snippet.Result;
            }
            return ss;
        }
    }
}
