/*
 * Keeps derived lookup data in step with a visual element repository by emptying it whenever the
 * repository reports a change to its sources. The constructor subscribes five handlers to the
 * parent's events, and each handler calls the abstract Invalidate, which a subclass implements to
 * drop its cached data so that the next read rebuilds it from current state.
 */
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal abstract class RepositoryCacheBase
    {
        #region Methods

        #region Constructor

        /// <summary>
        /// Subscribing in the base constructor means repository events can reach the subclass's
        /// Invalidate as soon as the object exists, and the parent's events hold a reference to
        /// this object through the handler delegates.
        /// </summary>
        public RepositoryCacheBase(VisualElementRepository parent)
        {
            AttachToEvents(parent);
        }

        #endregion

        #region AttachToEvents

        private void AttachToEvents(VisualElementRepository parent)
        {
            parent.RepositorySourceAdded += OnRepositorySourceAdded;
            parent.RepositorySourceRemoved += OnRepositorySourceRemoved;
            parent.RepositorySourceMoved += OnRepositoryMoved;
            parent.RepositorySourceUpdated += OnRepositoryUpdated;
            parent.RepositorySourceLoaded += OnRepositorySourceLoaded;
        }

        private void OnVisuProfileLoaded(object sender, VisualizationProfileEventArgs e)
        {
            if (e.Profile != null)
            {
                Invalidate();
            }
        }

        private void OnActiveProfileChanged(object sender, VisualizationProfileChangedEventArgs e)
        {
            if (e.NewProfile != null)
            {
                Invalidate();
            }
        }

        #endregion

        #region Event handler for repository

        private void OnRepositorySourceAdded(object sender, RepositorySourceEventArgs e)
        {
            Invalidate();
        }

        private void OnRepositorySourceRemoved(object sender, RepositorySourceEventArgs e)
        {
            Invalidate();
        }

        private void OnRepositoryMoved(object sender, RepositorySourceMovedEventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Only updates that install or uninstall at least one element clear the cache; an update
        /// with zero installed and zero uninstalled elements leaves the cached entries in place.
        /// </summary>
        private void OnRepositoryUpdated(object sender, RepositorySourceUpdatedEventArgs e)
        {
            if (e.InstalledElements.Length > 0 || e.UninstalledElements.Length > 0)
            {
                Invalidate();
            }
        }

        private void OnRepositorySourceLoaded(object sender, RepositorySourceEventArgs e)
        {
            Invalidate();
        }

        #endregion

        #endregion

        #region Abstract methods

        /// <summary>
        /// Called by every attached handler, with no arguments, so an implementation has to reset
        /// its whole state rather than a single entry.
        /// </summary>
        public abstract void Invalidate();

        #endregion
    }
}
