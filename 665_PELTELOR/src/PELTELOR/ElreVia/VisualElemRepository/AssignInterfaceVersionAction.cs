/*
 * Undoable change of a profile's interface version: Redo saves the current InterfaceVersionInfo
 * and sets a new VersionInfo built from the string, and Undo puts the saved one back.
 */
using System;

using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class AssignInterfaceVersionAction : IUndoAction
    {
        private VisualizationProfile _profile;
        private IVersionInfo _versionInfoOld;
        private string _stInterfaceVersion;

        public AssignInterfaceVersionAction(VisualizationProfile profile, string stInterfaceVersion)
        {
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }
            if (stInterfaceVersion == null)
            {
                throw new ArgumentNullException("stInterfaceVersion");
            }

            _profile = profile;
            _stInterfaceVersion = stInterfaceVersion;
        }

        #region IUndoAction Members

        public object Undo()
        {
            // Writes into whatever ProfileInfo the profile holds now, so this must be the same
            // object that Redo changed; before any Redo, the saved value is null.
            _profile.ProfileInfo.InterfaceVersionInfo = _versionInfoOld;
            return null;
        }

        public object Redo()
        {
            _versionInfoOld = _profile.ProfileInfo.InterfaceVersionInfo;
            // Each Redo builds a fresh VersionInfo from the stored string.
            _profile.ProfileInfo.InterfaceVersionInfo = new PELTELOR.ElreVia.VisualElemRepository.VersionInfo(_stInterfaceVersion);
            return null;
        }

        public void Finish()
        {
        }

        #endregion
    }
}
