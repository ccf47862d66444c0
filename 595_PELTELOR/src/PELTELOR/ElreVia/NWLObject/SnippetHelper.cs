/*
 * Turns box trees and IL networks into code text or into a structured statement by handing them to
 * snippet providers and adapters. The text paths write into a fresh LStringBuilder on each call
 * and return its contents; the structured path needs an implementation object set beforehand
 * through SetImplObject.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{98E55D15-1F78-43bc-9754-98EC543E8A38}")]
	public class SnippetHelper : ISnippet6
    {
        private bool _bIgnoreErrors;
        private INWLImplementationObject _implObj;

        public SnippetHelper()
        {
        }

        #region ISnippet6 Members
        public bool IgnoreErrors
        {
            get
            {
                return _bIgnoreErrors;
            }
            set
            {
                _bIgnoreErrors = value;
            }
        }

        /// <summary>
        /// The provider is constructed with the builder and the tree, and the text is read back
        /// from lsb afterwards; the provider instance is not used again. Errors are reported unless
        /// IgnoreErrors is set, and no implementation object is passed here.
        /// </summary>
        public string GetSnippet(IBoxTree ibt)
        {
            LStringBuilder lsb = new LStringBuilder();
            NWLLanguageSnippetProvider snippet = new NWLLanguageSnippetProvider(lsb, ibt, null, -1, null, true, !_bIgnoreErrors, true, true, false, false);
            return lsb.ToString();
        }

        /// <summary>
        /// Same as the short overload, but it passes the stored implementation object, which is
        /// null until SetImplObject is called, along with the caller's switches.
        /// </summary>
        public string GetSnippet(IBoxTree ibt, bool bErrors, bool bPositionPragmas, bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance)
        {
            LStringBuilder lsb = new LStringBuilder();
            NWLLanguageSnippetProvider snippet = new NWLLanguageSnippetProvider(lsb, ibt, null, -1, _implObj, true, bErrors, bPositionPragmas, bImplicitVars, bIgnoreEnEno, bStopOnInstance);
            return lsb.ToString();
        }

        /// <summary>
        /// Implicit variables default to true.
        /// </summary>
        public string GetSnippetIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas)
        {
            return GetSnippetIL(inwil, bErrors, bPositionPragmas, true);
        }
        
        public string GetSnippetIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            return ((IAdapterILCode)new AdapterILCode()).GetImplementationSnippetFromIL(inwil, bErrors, bPositionPragmas, bImplicitVars);
        }

        public string GetSnippetIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
        {
            return ((IAdapterILCode)new AdapterILCode()).GetImplementationSnippetFromIL(inwil, iLineNum, bErrors, bPositionPragmas, bImplicitVars);
        }

        public void SetImplObject(INWLImplementationObject implObj)
        {
            _implObj = implObj;
        }

        /// <summary>
        /// Throws when no implementation object is set or when it does not support the structured
        /// language model; returns null when the language model manager's builder is not an
        /// ILanguageModelBuilder5. Otherwise a structured provider walks the tree and its Result is
        /// returned.
        /// </summary>
        public ISequenceStatement GetStructuredSnippet(IBoxTree ibt, SnippetParams snippetParams)
        {
            if (_implObj == null)
            {
                throw new Exception("Implementation object is not set");
            }
            if (!(_implObj is IStructuredLanguageModelSnippetProvider))
            {
                throw new Exception("Implementation object has to support structured language model");
            }
            ISequenceStatement ss = null;
            ILanguageModelBuilder5 builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder5;
            if (builder != null)
            {
                NWLStructuredImplementationSnippetProvider snippet = new NWLStructuredImplementationSnippetProvider(builder, _implObj.OwnerObject, snippetParams);
                ibt.Visit(snippet);
                ss = snippet.Result;
            }
            return ss;
        }
        #endregion
    }
}
