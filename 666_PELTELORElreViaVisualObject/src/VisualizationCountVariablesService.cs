/*
 * Counts the variables used by the visualizations of one visualization manager. Initialize must be
 * called first to bind the manager and choose whether only tags are counted.
 * CountVisualizationVariables then runs the manager's instantiation and constraint checking to get
 * a registration collection and a checker cache, feeds both with a new language model helper into
 * the manager's counting, and wraps the variable map and the cache's used-variable count in a
 * UsedVariablesInfo. The checker cache is closed with EndChecks even if counting throws.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reference;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{ABA98C06-4C8C-4F24-A755-97EDF7539F40}")]
    public class VisualizationCountVariablesService : IVisualizationCountVariablesService2
    {
        /// <summary>
        /// Set by Initialize; null until then, which CountVisualizationVariables rejects with
        /// InvalidOperationException.
        /// </summary>
        VisualManagerObject _vmo;
        bool _countOnlyTags;

        /// <summary>
        /// Returns a list which contains all variables which have to be mapped through the visualization.
        /// </summary>
        public IUsedVariablesInfo CountVisualizationVariables()
        {
            if (_vmo == null)
            {
                throw new InvalidOperationException("VisualizationCountVariablesService not initialized");
            }

            VisuRegistrationCollection visuRegistrationCollection;
            VisualConstraintCheckerCache constraintCheckerCache;
            UpdateConstraintChecker(out visuRegistrationCollection, out constraintCheckerCache);

            System.Diagnostics.Debug.Assert(visuRegistrationCollection != null, "visuRegistrationCollection != null");
            System.Diagnostics.Debug.Assert(constraintCheckerCache != null, "constraintCheckerCache != null");

            // EndChecks in finally runs whether counting succeeds or throws, but it is not reached
            // if UpdateConstraintChecker itself throws.
            try
            {
                var visuVarMap = _vmo.CountUsedVisualizationVariables(visuRegistrationCollection,
                                                                      constraintCheckerCache,
                                                                      CreateLMHelper(),
                                                                      _countOnlyTags);
                // TotalTags comes from the checker cache, not from the size of the variable map.
                return new UsedVariablesInfo(visuVarMap.AllVariablesMap, constraintCheckerCache.UsedVariablesCount);
            }
            finally
            {
                constraintCheckerCache.EndChecks();
            }
        }

        /// <summary>
        /// Resets _countOnlyTags to true before checking the arguments, so this overload counts
        /// only tags. The cast to VisualManagerObject throws InvalidCastException for other
        /// implementations, and after any exception the previously bound manager stays in place.
        /// </summary>
        public void Initialize(IVisualManagerObject vmo)
        {
            _countOnlyTags = true;
            if (vmo == null)
            {
                throw new ArgumentNullException("vmo");
            }
            else if (vmo.MetaObject == null)
            {
                throw new ArgumentException("vmo.MetaObject must not be null", "vmo");
            }
            else _vmo = (VisualManagerObject)vmo;
        }

        public void Initialize(IVisualManagerObject vmo, bool countOnlyTags)
        {
            // Order matters: the single-argument Initialize sets the flag to true, so it must run
            // before the flag is overwritten here.
            Initialize(vmo);
            _countOnlyTags = countOnlyTags;
        }


        /// <summary>
        /// Creates a ready-to-use <see cref="LanguageModelHelper"/> object.
        /// </summary>
        private LanguageModelHelper CreateLMHelper()
        {
            // A new language model builder is requested on each call, tied to the manager's
            // application, its object GUID and its project.
            return new LanguageModelHelper((ILanguageModelBuilder3)APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder(),
                                           _vmo.ApplicationGuid, _vmo.MetaObject.ObjectGuid, _vmo.MetaObject.ProjectHandle);
        }

        /// <summary>
        /// Uses a fresh registration collection for each count; the target constraints provider
        /// returned by the manager is not used afterwards.
        /// </summary>
        private void UpdateConstraintChecker(out VisuRegistrationCollection visuRegistrationCollection, out VisualConstraintCheckerCache constraintCheckerCache)
        {
            visuRegistrationCollection = new VisuRegistrationCollection();
            IAvailableTargetConstraintsProvider2 availableTargetConstraintsProvider;

            _vmo.VisuInstantiationAndConstraintChecking(false, visuRegistrationCollection, out availableTargetConstraintsProvider,
                                                        out constraintCheckerCache, null);
        }
    }
}
