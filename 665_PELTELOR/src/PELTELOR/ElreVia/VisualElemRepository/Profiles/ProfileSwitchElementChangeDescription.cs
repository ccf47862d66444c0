/*
 * Describes a profile-switch change that runs an element updater on every element of one type in a
 * visualization. The constructor stores the required type name, and the execute overrides obtain
 * the updater from the provider by UpdaterKey, type name and ChangeVersion. Each element whose
 * type name matches, ignoring case, is then passed to it together with the visualization's project
 * handle and object guid. The type name is persisted and appended to the compatibility text.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    [TypeGuid("{AEC47205-0567-48ab-8480-1E6D3C217E12}")]
    [StorageVersion("3.3.0.0")]
    public class ProfileSwitchElementChangeDescription : ProfileSwitchChangeDescriptionBase
    {
        public ProfileSwitchElementChangeDescription() : base()
        {
        }

        public ProfileSwitchElementChangeDescription(string stName, string stLibTitle, string stLibCompany,
                                                     Version v, string stAffectedElementType)
            : base(stName, stLibTitle, stLibCompany, v, ProfileSwitchUpdaterType.UpdateVisualization)
        {
            if (stAffectedElementType == null)
                throw new ArgumentNullException("stAffectedElementType");
            _stElementType = stAffectedElementType;
        }

        #region Overrides
        protected override void ExecuteToNewerVersion(IVisualizationUpdaterProvider provider,
                                                      IVisualObject vo)
        {
            // The updater is created once before the loop, so a provider returning null throws
            // before any element is changed.
            IVisualizationElementUpdater elementChanger = Updater(provider);
            foreach (IVisualElem elem in vo.VisualElemList) {
                if (elem.TypeName.Equals(_stElementType, StringComparison.OrdinalIgnoreCase)) {
                    elementChanger.ChangeToNewerVersion(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, elem);
                }
            }
        }

        protected override void ExecuteToOlderVersion(IVisualizationUpdaterProvider provider,
                                                      IVisualObject vo)
        {
            IVisualizationElementUpdater elementChanger = Updater(provider);
            foreach (IVisualElem elem in vo.VisualElemList) {
                if (elem.TypeName.Equals(_stElementType, StringComparison.OrdinalIgnoreCase)) {
                    elementChanger.ChangeToOlderVersion(vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, elem);
                }
            }
        }

        public override string CompatibilityRelevantInfo
        {
            // Appends a comma and the element type, so two descriptions that differ only in
            // element type give different texts.
            get { return base.CompatibilityRelevantInfo + "," + _stElementType; }
        }
        #endregion

        #region Helpers
        private IVisualizationElementUpdater Updater(IVisualizationUpdaterProvider provider)
        {
            // A null from the provider, as TestProvider returns for unknown element keys, becomes
            // an UpdaterInstanceNotCreatedException naming the key and the version.
            IVisualizationElementUpdater elementChanger = provider.CreateElementUpdater(UpdaterKey, _stElementType, ChangeVersion);
            if (elementChanger == null)
                throw new UpdaterInstanceNotCreatedException(string.Format(Strings.UpdaterInstanceNotCreated_Pattern, UpdaterKey, ChangeVersion));
            return elementChanger;
        }
        #endregion

        #region Data

        [DefaultSerialization("ElementType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stElementType;

        #endregion
    }
}
