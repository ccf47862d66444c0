/*
 * Queues visual objects whose language model is requested while the visualization profile is still
 * loading, and hands their language models to the language model manager once the profile manager
 * reports that the active profile information is loaded. A single instance is created lazily
 * through Singleton. Its constructor subscribes to the load event and only then enables deferral.
 * DeferObjectIfNecessary records each object's project handle and GUID, and the event handler
 * re-reads every recorded object and then empties the queue.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Avoids to reload the visualization that is open in VisuEditor at profile switch,
    /// by providing the language model information while no profile has been loaded.
    /// </summary>
    class DeferredVisualObjectLanguageModelProvision
    {
        /// <summary>
        /// Stays false unless the event subscription succeeds. If subscribing throws, the exception
        /// is swallowed and DeferObjectIfNecessary never queues anything.
        /// </summary>
        private bool _bToDefer;
        /// <summary>
        /// Holds pairs of project handle and object GUID. An object deferred twice appears twice
        /// and is provided twice.
        /// </summary>
        private List<KeyValuePair<int, Guid>> _lstDeferredObjects = new List<KeyValuePair<int, Guid>>();
        private static DeferredVisualObjectLanguageModelProvision s_Singleton;

        /// <summary>
        /// Ctor
        /// </summary>
        public DeferredVisualObjectLanguageModelProvision()
        {
            if (s_Singleton != null)
            {
                throw new InvalidOperationException("There must be only one DeferredVisualObjectLanguageModelProvision object");
            }

            try
            {
                APEnvironment.VisualizationProfileMgr.ActiveProfileInformationLoaded += OnActiveProfileInformationLoaded;
                _bToDefer = true;
            }
            catch { }
        }

        private void OnActiveProfileInformationLoaded(object sender, VisualizationProfileEventArgs e)
        {
            try
            {
                foreach (KeyValuePair<int, Guid> pair in this._lstDeferredObjects)
                {
                    // The object is fetched again from the object manager using the stored
                    // identifiers, so what is provided is the object as stored at load time.
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(pair.Key, pair.Value);

                    APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider)mo.Object, true);
                }
            }
            finally
            {
                // The list is cleared in finally, so an exception from one object also drops the
                // queued entries after it.
                _lstDeferredObjects.Clear();
            }
        }

        /// <summary>
        /// Singleton
        /// </summary>
        public static DeferredVisualObjectLanguageModelProvision Singleton
        {
            get
            {
                if (s_Singleton == null)
                {
                    s_Singleton = new DeferredVisualObjectLanguageModelProvision();
                }

                return s_Singleton;
            }
        }

        public bool DeferObjectIfNecessary(IObject lmprovider)
        {
            if (lmprovider == null)
                return false;

            if (!_bToDefer)
                return false;

            // Once profile information is loaded, the caller handles the object itself; queuing
            // happens only while a profile is being loaded.
            if (APEnvironment.VisualizationProfileMgr.ProfileInformationLoaded)
                return false;

            if (!(lmprovider is ILanguageModelProvider))
                return false;

            //profile isn't loaded (during profile changing), so defer the language model to later.
            this._lstDeferredObjects.Add(new KeyValuePair<int, Guid>(lmprovider.MetaObject.ProjectHandle, lmprovider.MetaObject.ObjectGuid));

            // Returning true tells the caller its object was queued and will be provided by
            // OnActiveProfileInformationLoaded.
            return true;
        }
    }
}
