/*
 * Undo actions that each swap one piece of repository state between an old and a new value. Redo
 * applies the new value and Undo the old one, and Finish does nothing in all three.
 * AssignProfileInformationAction records the old profile information itself during Redo, while the
 * other two receive both values at construction.
 */
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class AssignProfileInformationAction : IUndoAction
    {
        private PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualizationProfile _profile;
        private PELTELOR.ElreVia.VisualElemRepository.Profiles.ProfileInformation _infoNew;
        private PELTELOR.ElreVia.VisualElemRepository.Profiles.ProfileInformation _infoOld;

        public AssignProfileInformationAction(PELTELOR.ElreVia.VisualElemRepository.Profiles.VisualizationProfile visuProfile, PELTELOR.ElreVia.VisualElemRepository.Profiles.ProfileInformation info)
        {
            if (visuProfile == null)
            {
                throw new ArgumentNullException("visuProfile");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            _profile = visuProfile;
            _infoNew = info;
        }

        #region IUndoAction Members

        public object Undo()
        {
            // Restores what the last Redo saw; before any Redo, _infoOld is null, so Redo has to
            // run first.
            _profile.ProfileInfo = _infoOld;

            return null;
        }

        public object Redo()
        {
            // The old value is read at Redo time, so a later Undo returns whatever was current
            // just before this Redo.
            _infoOld = _profile.ProfileInfo;
            _profile.ProfileInfo = _infoNew;

            return null;
        }

        public void Finish()
        {
        }

        #endregion
    }

    /// <summary>
    /// The two contents can be different objects: Redo writes only to contentNew and Undo only to
    /// contentOld.
    /// </summary>
    public class AssignElementsToContentAction : IUndoAction
    {
        private RepositoryContent _contentNew;
        private RepositoryContent _contentOld;
        private IVisualElementIdentification[] _elementsNew;
        private IVisualElementIdentification[] _elementsOld;

        public AssignElementsToContentAction(RepositoryContent contentNew, RepositoryContent contentOld, IVisualElementIdentification[] elementsNew, IVisualElementIdentification[] elementsOld)
        {
            if (contentNew == null)
            {
                throw new ArgumentNullException("contentNew");
            }
            if (contentOld == null)
            {
                throw new ArgumentNullException("contentOld");
            }
            if (elementsNew == null)
            {
                throw new ArgumentNullException("elementsNew");
            }
            if (elementsOld == null)
            {
                throw new ArgumentNullException("elementsOld");
            }

            this._contentNew = contentNew;
            this._contentOld = contentOld;
            this._elementsNew = elementsNew;
            this._elementsOld = elementsOld;
        }

        #region IUndoAction

        public object Undo()
        {
            this._contentOld.Elements = this._elementsOld;

            return null;
        }

        public object Redo()
        {
            this._contentNew.Elements = this._elementsNew;

            return null;
        }

        public void Finish()
        {
        }

        #endregion
    }

    public class AssignGenericAction<T> : IUndoAction
    {
        private RepositoryContent _content;
        private T _oldValue;
        private T _newValue;
        private AssignmentDelegate _assignment;

        /// <summary>
        /// Applies a value to the content; Undo and Redo differ only in which stored value they
        /// pass.
        /// </summary>
        public delegate void AssignmentDelegate(RepositoryContent content, T value);

        public AssignGenericAction(RepositoryContent content, T oldValue, T newValue, AssignmentDelegate assignment)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }
            // For a non-nullable value type T these comparisons with null are always false, so
            // only reference and nullable types are checked.
            if (oldValue == null)
            {
                throw new ArgumentNullException("oldValue");
            }
            if (newValue == null)
            {
                throw new ArgumentNullException("newMap");
            }
            if (assignment == null)
            {
                throw new ArgumentNullException("assignment");
            }

            this._content = content;
            this._newValue = newValue;
            this._oldValue = oldValue;
            this._assignment = assignment;
        }

        #region IUndoAction

        public object Undo()
        {
            this._assignment(this._content, this._oldValue);

            return null;
        }

        public object Redo()
        {
            this._assignment(this._content, this._newValue);

            return null;
        }

        public void Finish()
        {
        }

        #endregion
    }
}
