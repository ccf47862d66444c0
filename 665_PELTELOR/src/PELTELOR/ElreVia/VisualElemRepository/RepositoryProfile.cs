/*
 * Pairs a visualization profile with its repository content and exposes both through
 * IRepositoryProfile. Constructing one makes the content point back to it as its owner. Duplicate
 * copies the content but shares the same profile instance.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	public class RepositoryProfile : IRepositoryProfile
	{
        VisualizationProfile _profile;
        RepositoryContent _content;

        public RepositoryProfile(VisualizationProfile visuProfile, RepositoryContent content)
        {
            if (visuProfile == null) { throw new ArgumentNullException("visuProfile"); }
            if (content == null) { throw new ArgumentNullException("content"); }
            _content = content;
            // Only the constructor sets this back-reference; the _Content setter below replaces
            // the content without touching OwningProfile.
            _content.OwningProfile = this;
            _profile = visuProfile;
        }

        #region IRepositoryProfile Members

        public IVisualizationProfile Profile
        {
            get { return _profile; }
        }

        public IRepositoryContent2 Content
        {
            get { return _content; }
        }

        #endregion

        internal RepositoryProfile Duplicate()
        {
            // Whatever the content's Duplicate returns has its OwningProfile set to the new
            // instance by the constructor.
            return new RepositoryProfile(_profile, _content.Duplicate());
        }
        internal RepositoryContent _Content
        {
            get { return _content; }
            set
            {
                if (value == null) { throw new ArgumentNullException("_Content"); }
                _content = value;
            }
        }

        internal VisualizationProfile _Profile
        {
            get { return _profile; }
        }
    }
}
