/*
 * Collects, keyed by element instance GUID, the providers that generate extra initialization
 * function blocks for complex visualization elements, together with the element names.
 * SetVisuInitializations must run first, because AddComplexElementInitialization looks up the
 * providers through the object it stores. Elements without providers are not recorded.
 * MakeUniqueFbName derives a function block name from an element GUID. CheckFilled gathers the
 * errors of every registered provider entry into _errors a single time, for derived classes to
 * report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// complex elements (some elements of the visualization like the histogramm need global 
    /// variables for the configuration ... these variables will be organized in function blocks
    /// and defined in the global VISU_BaseTaskDll
    /// </summary>
    internal abstract partial class ComplexElementInitialization_Base
    {
        #region Member vars

        /// <summary>
        /// Values are cast to Guid in MakeUniqueFbName, so every entry must map an IEC name to the
        /// GUID of the element that owns it.
        /// </summary>
        protected CaseInsensitiveHashtable _htIecNames2Fbs = new CaseInsensitiveHashtable();
        /// <summary>
        /// Filled only by AddComplexElementInitialization. Dictionary.Add throws if the same
        /// element GUID is registered twice.
        /// </summary>
        protected Dictionary<Guid, VisuElementProviders> _elemGuid2Providers = new Dictionary<Guid, VisuElementProviders>();
        protected Dictionary<Guid, string> _elemGuid2Name = new Dictionary<Guid,string>();
        /// <summary>
        /// Stays null until CheckFilled runs. After that it holds (message, position) pairs and is
        /// not rebuilt.
        /// </summary>
        protected KeyValuePair<string, long>[] _errors;
        protected VisuElementsInitializations _visuInitializations;

        #endregion

        
        #region VisuInitializations initialization

        internal void SetVisuInitializations(VisuElementsInitializations visuInitializations)
        {
            // Only asserted in debug builds. A null value surfaces later, as a
            // NullReferenceException in AddComplexElementInitialization.
            Debug.Assert(visuInitializations != null);
            _visuInitializations = visuInitializations;
        }

        #endregion
        #region Variable initialization

        internal void AddComplexElementInitialization(IVisualObject vo, IVisualElem elem)
        {
            VisuElementProviders provs = _visuInitializations.GetComplexElementInitialization(elem);
            // A null result means the element needs no extra initialization, so nothing is
            // recorded and the object is not marked dirty.
            if (provs != null)
            {
                _elemGuid2Providers.Add(elem.InstanceGuid, provs);

                _elemGuid2Name.Add(elem.InstanceGuid, elem.ElementName);

                if (vo is VisualObject)
                {
                    VisualObject textvo = (VisualObject)vo;
                    // Only the concrete VisualObject is marked dirty. Other IVisualObject
                    // implementations are registered without this step.
                    textvo.MarkDirty();

                    // PLEASE NOTE: writing to database here is not supported in offline mode, because writing is only possible via monitor!
                }
            }
        }

        protected string MakeUniqueFbName(Guid elementGuid)
        {
            string stTmpName = string.Format("VisuInit_{0}", elementGuid.ToString("N"));
            string stFbName = stTmpName;
            int iCounter = 0;
            // Stops as soon as the name is free or already belongs to this same GUID, so an
            // element keeps the same name. Example: if "VisuInit_<hex>" is taken by another GUID,
            // the loop tries "VisuInit_<hex>_0001", then "_0002", and so on.
            while (_htIecNames2Fbs.ContainsKey(stFbName) && !((Guid)_htIecNames2Fbs[stFbName]).Equals(elementGuid))
                stFbName = string.Format("{0}_{1:0000}", stTmpName, ++iCounter);
            return stFbName;
        }

        protected void CheckFilled()
        {
            // Caching makes repeated calls cheap. Providers registered after the first call are
            // not included in the errors.
            if (_errors != null)
                return;

            List<KeyValuePair<string, long>> errs = new List<KeyValuePair<string, long>>();
            foreach (KeyValuePair<Guid, VisuElementProviders> provider in _elemGuid2Providers)
            {
                VisuElementProviders prov = (VisuElementProviders)provider.Value;
                foreach (ProviderEntry entry in prov.GetAllProviderEntries())
                {
                    if (entry.Errors != null)
                        errs.AddRange(entry.Errors);
                }
            }
            _errors = Fun.ToArr(errs);
        }

        #endregion

    }

}
