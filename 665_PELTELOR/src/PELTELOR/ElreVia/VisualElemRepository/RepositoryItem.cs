/*
 * Wraps one repository entry, either a profile or extension wrapper or an HTML5 element
 * identification, together with the source that shows it, so that Delete can send the removal to
 * the matching repository call. Each constructor fills one of the two payload fields and leaves
 * the other null. Delete tests the profile field first and otherwise uninstalls the HTML5 element
 * through APEnvironment.VisualElementRepository.
 */
using System;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Implementation of the IRepositoryItem interface.
    /// </summary>
    class RepositoryItem : IRepositoryItem
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="src">The repository that displays the extension.</param>
        /// <param name="repositoryProfile">The objectmanager wrapper for the (Profile or Extension) config object</param>
		public RepositoryItem(RepositorySource src, IRepositoryProfile repositoryProfile)
        {
            if (src == null) throw new ArgumentNullException("src");
			if (repositoryProfile == null) throw new ArgumentNullException("repositoryProfile");
            _src = src;
			_repositoryProfile = repositoryProfile;
        }
        /// <summary>
        /// HTML5 form: leaves _repositoryProfile null, which is what sends Delete to the uninstall
        /// branch.
        /// </summary>
        public RepositoryItem(RepositorySource src, IHtml5VisualElementIdentification html5VisualElementIdentification)
        {
            if (src == null) throw new ArgumentNullException("src");
            if (html5VisualElementIdentification == null) throw new ArgumentNullException("html5VisualElementIdentification");
            _src = src;
            _html5VisualElementIdentification = html5VisualElementIdentification;
        }

        /// <summary>
        /// Deletes the extension from the containing source.
        /// </summary>
        public void Delete()
        {
            Debug.Assert(_repositoryProfile != null || _html5VisualElementIdentification != null, "_profile != null || _html5VisualElementIdentification != null");
            if (_repositoryProfile != null)
            {
                // A profile that also implements IVisualizationExtension is deleted as an
                // extension by its DisplayName; any other profile is deleted by its Name.
                IVisualizationProfile profile = _repositoryProfile.Profile;
                var extension = profile as IVisualizationExtension;
                if(extension != null)
                {
                    APEnvironment.VisualElementRepository.DeleteExtension(_src, extension.DisplayName);
                }
                else
                {
                    APEnvironment.VisualElementRepository.DeleteProfile(_src, profile.Name);
                }
            }
            else
                APEnvironment.VisualElementRepository.UninstallHtml5Element(_src, (IVisualElementIdentification)_html5VisualElementIdentification);
        }

        /// <summary>
        /// Passed to every repository call, so the deletion targets the source this item was listed
        /// under.
        /// </summary>
        private readonly RepositorySource _src;
        /// <summary>
        /// Only one of this and _html5VisualElementIdentification is set, fixed at construction;
        /// Delete relies on that to pick its branch.
        /// </summary>
        private readonly IRepositoryProfile _repositoryProfile;
        private readonly IHtml5VisualElementIdentification _html5VisualElementIdentification;
    }
}
