/*
 * Declares the visualization profile manager as seven cumulative interface versions, each deriving
 * from all earlier ones, so a caller can cast to the newest version it needs. The base version
 * lists the available profiles and holds the active and loaded profiles. It adds libraries to an
 * application identified by GUID and raises events around active profile changes, profile addition
 * and removal, and the loading of profile information. Later versions add profile updates on a
 * visual object, lookups of the oldest profile with a feature and of the newest profile, and
 * extension lists with change events. The last two add a four-part version comparison and the
 * available Html5 controls.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles {

    /// <summary>ReleasedInterface IVisualizationProfileManager
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationProfileManager
    {
        /// <summary>
        /// Kept for compatibility only: per its attribute message, reads return false and writes
        /// are ignored, so no behaviour may depend on it.
        /// </summary>
        [Obsolete("This property is obsolete. The return value will always be false and assigning values will be ignored")]
        bool AlwaysUseNewest { get; set; }
        IVisualizationProfile[] AvailableProfiles { get; }
        IVisualizationProfile ActiveProfile { get; set; }

        void AddNecessaryLibraries( Guid gdParentApplication );
        IVisualizationProfile LoadedProfile { get; }
        bool ProfileInformationLoaded { get; }

        event VisualizationProfileChangingEventHandler BeforeActiveProfileChanging;
        event VisualizationProfileChangedEventHandler AfterActiveProfileChanged;
        event VisualizationProfileEventHandler ProfileAdded;
        event VisualizationProfileEventHandler ProfileRemoved;
        event VisualizationProfileEventHandler ActiveProfileInformationLoaded;
    }

	[ReleasedInterface]
	public interface IVisualizationProfileManager2 : IVisualizationProfileManager
	{ 
		/// <summary>
		/// Takes both the visual object's current profile and the destination profile, so the
		/// manager knows which pair of versions to bridge.
		/// </summary>
		void ExecuteUpdates( IVisualObject visu, IVisualizationProfile currentObjectProfile, IVisualizationProfile destinationProfile );
	}

	[ReleasedInterface]
	public interface IVisualizationProfileManager3 : IVisualizationProfileManager2, IVisualizationProfileManager
	{
		IVisualizationProfile2 FindOldestProfileWithFeature( VisualizationProfileFeatures feature );
	}

	[ReleasedInterface]
	public interface IVisualizationProfileManager4 : IVisualizationProfileManager3, IVisualizationProfileManager2, IVisualizationProfileManager
	{
		IVisualizationProfile FindNewestProfile();

        /// <summary>
        /// Checks for all available libraries and if it is allowed to load them into the project 
        /// they will be added with the most recent version in this newest profile.
        /// </summary>
        /// <param name="nProjectHandle">Project handle with system manager as root</param>
        /// <param name="gdParentApplication">GUID of the visualization which is to be added the libraries to</param>
        void AddNecessaryLibrariesFromNewestProfile( int nProjectHandle, Guid gdParentApplication );
	}

    [ReleasedInterface]
    public interface IVisualizationProfileManager5 : IVisualizationProfileManager4, IVisualizationProfileManager3, IVisualizationProfileManager2, IVisualizationProfileManager {
        /// <summary>
        /// Extensions are typed as IVisualizationProfile, which IVisualizationExtension derives
        /// from, so callers cast to reach the extension metadata.
        /// </summary>
        IVisualizationProfile[] AvailableExtensions { get; }
        IVisualizationProfile[] ActiveExtensions { get; }
        event VisualizationExtensionsChangingEventHandler BeforeActiveExtensionsChanging;
        event VisualizationExtensionsChangedEventHandler AfterActiveExtensionsChanged;
    }

    [ReleasedInterface]
    public interface IVisualizationProfileManager6 : IVisualizationProfileManager5, IVisualizationProfileManager4, IVisualizationProfileManager3, IVisualizationProfileManager2, IVisualizationProfileManager
    {
        /// <summary>
        /// The version is split into four ushort parts, so each part ranges from 0 to 65535.
        /// </summary>
        bool VisualizationProfileVersionGreaterEq( ushort Generation, ushort Version, ushort ServicePack, ushort Patch );
    }

    [ReleasedInterface]
    public interface IVisualizationProfileManager7 : IVisualizationProfileManager6, IVisualizationProfileManager5, IVisualizationProfileManager4, IVisualizationProfileManager3, IVisualizationProfileManager2, IVisualizationProfileManager {
        System.Collections.Generic.IEnumerable<IRepositoryContent2> AvailableHtml5Controls { get; }
    }

}
