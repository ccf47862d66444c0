/*
 * Resolves library placeholder names to concrete library names for the compiler, using three
 * components. PlaceholderResolution tries several sources in a fixed order: redirections on
 * library-manager objects under the application, the parent device's own resolver, the device
 * target setting, pluggable second-level resolvers, the library profile on older compilers, and
 * finally the default library. It then maps the result through the managed library manager to a
 * display name and default namespace. Many branches depend on the compiler version reported by the
 * environment, and a static cache of library-manager object GUIDs, cleared by project and object
 * events, feeds the redirection search. MappingResolution asks registered mapping providers and
 * falls back to the placeholder name itself, while LicenseLibPlaceholderResolution handles only
 * the 3SLicense placeholder, picking a library version from compiler version tables and checking
 * its signature or key token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LibMan;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	#region Placeholder resolution used by the compiler

	/// <summary>
	/// Main placeholder resolver. Each overload returns either the display name of an installed
	/// library, a raw unresolved string, the default library, or null, depending on which step
	/// produced a value and on the compiler version.
	/// </summary>
	[TypeGuid( "{b303f5ce-75ff-4668-a777-7da8debb449c}" ) ]
	public class PlaceholderResolution: ILibraryPlaceholderResolution4
	{
		/// <summary>
		/// Guid of the PlaceholderResolution component, implementing the <see cref="ILibraryPlaceholderResolution"/> in this lib manager plugin.
		/// </summary>
		public static Guid TypeGuid { get; } = ((TypeGuidAttribute) (typeof( PlaceholderResolution )).GetCustomAttributes( typeof( TypeGuidAttribute ), false)[ 0 ] ).Guid;

		/// <summary>
		/// Null until the first second-level lookup, then kept for the lifetime of this instance,
		/// so resolvers are created once per instance.
		/// </summary>
		private IEnumerable<ISecondLevelPlaceholderResolution> _2ndLevelResolvers;

		/// <summary>
		/// Same as the full overload below, with the extra preserved-asterisk output discarded.
		/// </summary>
		public string ResolvePlaceholder( ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary,
										  bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected )
		{
			string resultWithPreservedAsterisk;
			return ResolvePlaceholder( tarset, appObjectGuid, stPlaceholderName, stDefaultLibrary, bConsiderRedirection, out stDefaultNamespace,
									   out stResolutionInfo, out bHasBeenRedirected, out resultWithPreservedAsterisk );
		}

		/// <summary>
		/// Reduced resolution without an application object: it skips redirections and sub-device
		/// resolution, and it sets no resolution info. Otherwise it follows the order of the full
		/// overload: device setting, second-level resolvers, library profile, default library when
		/// no target settings exist, then the library lookup.
		/// </summary>
		public string ResolvePlaceholder( ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace )
		{
			stDefaultNamespace = String.Empty;

			string resultWithPreservedAsterisk = null;
			// Setting key of the placeholder; for a placeholder named Foo the path is
			// library-management\placeholder-libraries\Foo.
			string resultInSettings = String.Format( "library-management\\placeholder-libraries\\{0}", stPlaceholderName );

			if ( tarset != null )
			{
				resultWithPreservedAsterisk = tarset.GetStringValue( resultInSettings, null );
			}
			
			// A second-level resolver result is used only when the device setting gives none, as
			// in the full overload.
			if (String.IsNullOrEmpty( resultWithPreservedAsterisk ))
			{
				string result2ndLevel = Do2ndLevelLibResolution( tarset, stPlaceholderName, stDefaultLibrary, out string defaultNamespace2ndLevel,
																out string _);
				if (result2ndLevel != null)
				{
					stDefaultNamespace = defaultNamespace2ndLevel;
					return result2ndLevel;
				}
			}

			// The library profile is consulted only for compilers below 3.5.18 and only when a
			// profile manager exists.
			if ( String.IsNullOrEmpty( resultWithPreservedAsterisk ) && ( !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 18, 0) ) && APEnvironment.ManagedLibraryMgr.LibraryProfileMgr != null )
			{
				ILibraryProfileEntry entry = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Resolve( stPlaceholderName );
				if ( entry != null )
				{
					resultWithPreservedAsterisk = entry.Resolution;
				}
			}

			// Without target settings the default library is returned at once, with no library
			// lookup, so the name is not mapped to a display name and no namespace is set. For
			// compilers from 3.5.2 up to below 3.5.18, a profile entry resolved with the extra
			// flag replaces it.
			if ( tarset == null && String.IsNullOrEmpty( resultWithPreservedAsterisk ) )
			{
				resultWithPreservedAsterisk = stDefaultLibrary;
				if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 2, 0 ) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 18, 0) &&
					APEnvironment.ManagedLibraryMgr.LibraryProfileMgr is ILibraryProfileManager3 manager ) // this case is needed, when called via projectinfo
				{
					ILibraryProfileEntry entry = manager.Resolve( stPlaceholderName, true );
					if ( entry != null )
					{
						resultWithPreservedAsterisk = entry.Resolution;
					}
				}

				return resultWithPreservedAsterisk;
			}

			if ( String.IsNullOrEmpty( resultWithPreservedAsterisk ) )
			{
				// From compiler 3.3.1 on, an empty value becomes null and goes on to the lookup,
				// which then returns null. Older compilers get the default library instead.
				if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 3, 1, 0 ) )
				{
					resultWithPreservedAsterisk = null;
				}
				else
				{
					// just return the default placeholder name, because this version is not able to forward this return value
					return stDefaultLibrary;
				}
			}

			IManagedLibrary foundLibrary = null;
			if ( resultWithPreservedAsterisk != null )
			{
				// The out value of FindLibrary is not needed here.
				foundLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(resultWithPreservedAsterisk, out var _);
			}

			// When no installed library matches, the raw text (possibly null) is returned and the
			// default namespace stays empty.
			if ( foundLibrary == null )
			{
				// return a non-resolved name in case of full resolution but no result
				return resultWithPreservedAsterisk;
			}

			// For a found library, the namespace comes from Common and the display name replaces
			// the raw resolution text.
			stDefaultNamespace = Common.GetDefaultNamespace( foundLibrary );
			return foundLibrary.DisplayName;  // remove the * if it has been a default lib
		}

		/// <summary>
		/// Basic resolution. Does some magic cache as well to speed up the process.
		/// </summary>
		public string ResolvePlaceholder( ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary,
										  bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected,
										  out string resultWithPreservedAsterisk )
		{
			// Every output is set first, so each early return below leaves all of them defined.
			stDefaultNamespace = String.Empty;
			stResolutionInfo = null;
			resultWithPreservedAsterisk = null;
			IEnumerable<IMetaObjectStub> knownLMOStubs = null;
			bHasBeenRedirected = false;
			// Without a primary project the redirection and sub-device steps are skipped and
			// resolution starts at the device setting.
			IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
			
			// 1st step, check for placeholder redirections
			if ( bConsiderRedirection &&
				 stPlaceholderName != null &&
				 prj != null )
			{
				// An empty application GUID means library-manager objects whose parent GUID is
				// Guid.Empty are searched, but only from compiler 3.5.1 on; older compilers search
				// none.
				if ( appObjectGuid == Guid.Empty )
				{
					if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 1, 0 ) )
					{
						knownLMOStubs = s_lmoCache.GetLmoStubs( Guid.Empty );
					}
					else
					{
						knownLMOStubs = new IMetaObjectStub[] { };
					}
				}
				else if ( APEnvironment.ObjectMgr.ExistsObject( prj.Handle, appObjectGuid ) )
				{
					// Only library-manager objects whose parent is this application are searched.
					// If the application object does not exist, the search set is empty.
					knownLMOStubs = s_lmoCache.GetLmoStubs( appObjectGuid );
				}
				else
				{
					knownLMOStubs = new IMetaObjectStub[] { };
				}

				// Objects are visited in cache order; the first ILibManObject5 whose redirection
				// returns non-null wins and marks the result as redirected.
				foreach ( var mos in knownLMOStubs )
				{
					if ( ( ( APEnvironment.ObjectMgr.GetObjectToRead( mos.ProjectHandle, mos.ObjectGuid ) ).Object is ILibManObject5 lmo ) &&
						 ( lmo.PlaceholderRedirection != null ) )
					{
						resultWithPreservedAsterisk = lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution( stPlaceholderName );

						if ( resultWithPreservedAsterisk != null )
						{
							stResolutionInfo = Strings.ResolutionInfoRedirection;
							bHasBeenRedirected = true;
							break;
						}
					}
				}
			}

			// 2nd step, check for subdevice's placeholder definitions
			if ( resultWithPreservedAsterisk == null &&
				 prj != null &&
				 APEnvironment.ObjectMgr.ExistsObject( prj.Handle, appObjectGuid ) &&
				 APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 7, 0 ) )
			{
				// From compiler 3.5.7, the parent device object of the application is asked, but
				// only when its type implements the device placeholder resolver interface. An
				// empty answer sets no resolution info and lets step 3 run.
				IMetaObjectStub mos = Common.GetParentDeviceObject( prj.Handle, appObjectGuid );
				if ( mos != null &&
					 typeof( DeviceObject.IDeviceObjectPlaceholderResolver ).IsAssignableFrom( mos.ObjectType ) )
				{
					resultWithPreservedAsterisk = ( ( ( APEnvironment.ObjectMgr.GetObjectToRead( mos.ProjectHandle, mos.ObjectGuid ) ).Object ) as DeviceObject.IDeviceObjectPlaceholderResolver).PlaceholderResolution( stPlaceholderName );

					if ( !String.IsNullOrEmpty( resultWithPreservedAsterisk ) )
					{
						stResolutionInfo = Strings.ResolutionInfoSubDevice;
					}
				}
			}

			// 3rd step, check for Device resolution
			if (string.IsNullOrEmpty(resultWithPreservedAsterisk))
			{
				// Same setting path as in the reduced overload.
				var resultInSettings = string.Format("library-management\\placeholder-libraries\\{0}", stPlaceholderName);
				// The resolution info is set to Device here even when the setting comes back
				// null.
				if (tarset != null)
				{
					resultWithPreservedAsterisk = tarset.GetStringValue(resultInSettings, null);
					stResolutionInfo = Strings.ResolutionInfoDevice;
				}
			}

			// 4th step, check for 2nd level placeholder resolution
			if ( String.IsNullOrEmpty( resultWithPreservedAsterisk ) )
			{
				// A second-level result is returned as is, without the library lookup, so it is
				// not mapped to a display name; resultWithPreservedAsterisk receives the same
				// string.
				string result2ndLevel = Do2ndLevelLibResolution( tarset, stPlaceholderName, stDefaultLibrary, out string defaultNamespace2ndLevel, out string resolutionInfo2ndLevel );
				if ( result2ndLevel != null )
				{
					stDefaultNamespace = defaultNamespace2ndLevel;
					stResolutionInfo = resolutionInfo2ndLevel;
					resultWithPreservedAsterisk = result2ndLevel;
					return result2ndLevel;
				}
			}

			// 5th step, check for resolution as library profile
			if ( String.IsNullOrEmpty( resultWithPreservedAsterisk ) && ( !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 18, 0) ) && APEnvironment.ManagedLibraryMgr.LibraryProfileMgr != null )
			{
				// Profile fallback, limited to compilers below 3.5.18 as in the reduced overload.
				ILibraryProfileEntry entry = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Resolve( stPlaceholderName );
				if ( entry != null )
				{
					resultWithPreservedAsterisk = entry.Resolution;
					stResolutionInfo = Strings.ResolutionInfoLibraryProfile;
				}
			}

			// 6th step, check for no available target settings in case of per-project definition
			if ( tarset == null && String.IsNullOrEmpty( resultWithPreservedAsterisk ) )
			{
				// seems no target settings are available, maybe project level placeholder resolution
				stResolutionInfo = Strings.ResolutionInfoDefaultLibrary;
				// When there are no target settings, the default library becomes the answer,
				// optionally replaced by a flagged profile entry for compilers from 3.5.2 up to
				// below 3.5.18, and is returned without the library lookup.
				resultWithPreservedAsterisk = stDefaultLibrary;
				if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 2, 0 ) && (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 18, 0) ) )
				{
					if ( APEnvironment.ManagedLibraryMgr.LibraryProfileMgr is ILibraryProfileManager3 manager ) // this case is needed, when called via projectinfo
					{
						ILibraryProfileEntry entry = manager.Resolve( stPlaceholderName, true );
						if ( entry != null )
						{
							resultWithPreservedAsterisk = entry.Resolution;
						}
					}
				}

				return resultWithPreservedAsterisk;
			}

			// 7th step, nothing determined so far, version handling, use default or return null by version
			if ( String.IsNullOrEmpty( resultWithPreservedAsterisk ) )
			{
				// From compiler 3.3.1 on, an unresolved placeholder yields null with no resolution
				// info; older compilers get the default library.
				if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 3, 1, 0 ) )
				{
					resultWithPreservedAsterisk = null;
					stResolutionInfo = null;
				}
				else
				{
					// just return the default placeholder name, because this version is not able to forward this return value
					stResolutionInfo = Strings.ResolutionInfoDefaultLibrary;
					resultWithPreservedAsterisk = stDefaultLibrary;
					return stDefaultLibrary;
				}
			}

			// Only a non-null result is looked up among the installed libraries.
			IManagedLibrary foundLibrary = null;
			if ( resultWithPreservedAsterisk != null )
			{
				foundLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(resultWithPreservedAsterisk, out var _);
			}

			// No match: the raw resolution text, or null, is returned and the default namespace
			// stays empty.
			if ( foundLibrary == null )
			{
				// return a non-resolved name in case of full resolution but no result
				return resultWithPreservedAsterisk;
			}

			// A match yields the library's default namespace and display name;
			// resultWithPreservedAsterisk keeps the raw text.
			stDefaultNamespace = Common.GetDefaultNamespace( foundLibrary );
			return foundLibrary.DisplayName;  // remove the * if it has been a default lib
		}

		/// <summary>
		/// True when the parent device's resolver (compiler 3.5.7 and later) or the device target
		/// setting gives a non-empty value for the name. Redirections, second-level resolvers and
		/// the library profile are not consulted, so this mirrors only steps 2 and 3 of the full
		/// resolution.
		/// </summary>
		public bool IsDevicePlaceholder( ITargetSettings tarset, Guid appObjectGuid, string placeholderName)
		{
			// check for subdevice's placeholder definitions
			IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
			if ( prj != null &&
				 APEnvironment.ObjectMgr.ExistsObject( prj.Handle, appObjectGuid ) &&
				 APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 7, 0 ) )
			{
				IMetaObjectStub mos = Common.GetParentDeviceObject( prj.Handle, appObjectGuid );
				if ( mos != null &&
					 typeof( DeviceObject.IDeviceObjectPlaceholderResolver ).IsAssignableFrom( mos.ObjectType ) &&
					 !String.IsNullOrEmpty( ( ( APEnvironment.ObjectMgr.GetObjectToRead( mos.ProjectHandle, mos.ObjectGuid ) ).Object as DeviceObject.IDeviceObjectPlaceholderResolver).PlaceholderResolution( placeholderName ) ) )
				{
					return true;
				}
			}

			// check for Device resolution
			string resultInSettings = string.Format("library-management\\placeholder-libraries\\{0}", placeholderName);
			if (tarset != null && !String.IsNullOrEmpty( tarset.GetStringValue( resultInSettings, null ) ) )
			{
				return true;
			}

			// Placeholders do not contain an device specific redirection.
			return false;
		}

		/// <summary>
		/// Asks the second-level resolvers in the order they were created and returns the first
		/// non-null answer. Version-2 resolvers supply their own resolution info; older ones get
		/// the generic second-level text. Each resolver receives this class's TypeGuid, and null is
		/// returned for a null placeholder name or when no resolver answers.
		/// </summary>
		private string Do2ndLevelLibResolution(ITargetSettings targetSettings, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
		{
			stDefaultNamespace = null;
			stResolutionInfo = null;

			if (stPlaceholderName == null)
			{
				return null;
			}

			// Resolve on 2nd level, if possible
			if ( _2ndLevelResolvers == null )
			{
				// Only a null reference triggers creation; an empty collection is kept and not
				// created again.
				_2ndLevelResolvers = APEnvironment.CreateSecondLevelPlaceholderResolutions();
			}
			foreach (var resolver in _2ndLevelResolvers)
			{
				if ( resolver is ISecondLevelPlaceholderResolution2 v2 )
				{
					string result = null;
					string defaultNamespace = null;
					string resolutionInfo = null;
					try
					{
						result = v2.ResolvePlaceholder(targetSettings, TypeGuid, stPlaceholderName, stDefaultLibrary, out defaultNamespace, out resolutionInfo);
					}
					catch (Exception ex)
					{
						// The exception is reported only through a debug assertion. In release
						// builds it is swallowed, the result stays null and the next resolver is
						// tried.
						Debug.Assert(false, ex.ToString());  // Invalid 2nd level component
					}
					if (result != null)
					{
						stDefaultNamespace = defaultNamespace;
						stResolutionInfo = resolutionInfo;
						return result;
					}
				}
				else
				{
					string result = null;
					string defaultNamespace = null;
					try
					{
						result = resolver.ResolvePlaceholder(targetSettings, TypeGuid, stPlaceholderName, stDefaultLibrary, out defaultNamespace);
					}
					catch (Exception ex)
					{
						Debug.Assert(false, ex.ToString());  // Invalid 2nd level component
					}
					if (result != null)
					{
						stDefaultNamespace = defaultNamespace;
						stResolutionInfo = Strings.ResolutionInfo2ndLevel;
						return result;
					}
				}
			}

			// Outputs are reset so that a miss leaves them null.
			stDefaultNamespace = null;
			stResolutionInfo = null;
			return null;
		}


		/// <summary>
		/// Union of the setting names under library-management/placeholder-libraries and the
		/// placeholder names of all profile entries; the set removes duplicates. A null tarset
		/// yields only the profile names.
		/// </summary>
		public string[] GetPlaceholderNames( ITargetSettings tarset )
		{
			LHashSet<string> result = new LHashSet<string>();

			ITargetSection libmanSection = tarset?.Sections["library-management"];
			ITargetSection globalPlaceholders = libmanSection?.SubSections["placeholder-libraries"];

			if ( globalPlaceholders != null )
			{
				foreach ( ITargetSetting targetSetting in globalPlaceholders.Settings)
				{
					result.Add(targetSetting.Name);
				}
			}

			// Profile entries are added only when a LibraryProfileMgr is available, as in the
			// resolution paths.
			if ( APEnvironment.ManagedLibraryMgr.LibraryProfileMgr != null )
			{
				foreach ( var entry in APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.GetEntries() )
				{
					result.Add( entry.PlaceholderName );
				}
			}

			return result.ToArray();
		}

		#region LibManObject cache for "no appObjectGuid"-case (performance tuning)

		/// <summary>
		/// One cache shared by all instances. It is created with the type and subscribes to
		/// environment events until disposed.
		/// </summary>
		private static LibManObjectCache s_lmoCache = new LibManObjectCache();

		/// <summary>
		/// Holds the GUIDs of all objects in the tracked project whose type implements
		/// ILibManObject. The list is built on first request and dropped whenever an object is
		/// added or removed in that project or the primary project switches.
		/// </summary>
		private class LibManObjectCache : IDisposable
		{
			/// <summary>
			/// Null means the list must be rebuilt on the next GetLmoStubs call.
			/// </summary>
			private IEnumerable<Guid> _lmoGuids;
			/// <summary>
			/// -1 means no project is tracked; GetLmoStubs then returns an empty set, unless a
			/// project with that handle exists.
			/// </summary>
			private int _projectHandle = -1;

			public LibManObjectCache()
			{
				IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
				if ( prj != null )
				{
					_projectHandle = prj.Handle;
				}

				APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += OnBeforePrimaryProjectSwitched;
				APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
				APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
			}

			/// <summary>
			/// Any removal in the tracked project clears the list, even of objects that are not
			/// library-manager objects.
			/// </summary>
			private void OnObjectRemoved( object sender, ObjectRemovedEventArgs e )
			{
				if ( e.MetaObject.ProjectHandle == _projectHandle )
				{
					_lmoGuids = null;
				}
			}

			/// <summary>
			/// Any addition in the tracked project clears the list, so new library-manager objects
			/// are found on the next call.
			/// </summary>
			private void OnObjectAdded( object sender, ObjectEventArgs e )
			{
				if ( e.ProjectHandle == _projectHandle )
				{
					_lmoGuids = null;
				}
			}

			public void Dispose()
			{
				APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched -= OnBeforePrimaryProjectSwitched;
				APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
				APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
			}

			/// <summary>
			/// Retargets the cache to the new primary project, or to -1 when there is none, and
			/// discards the old list.
			/// </summary>
			private void OnBeforePrimaryProjectSwitched( IProject oldProject, IProject newProject )
			{
				_projectHandle = -1;
				if ( newProject != null )
				{
					_projectHandle = newProject.Handle;
				}
				_lmoGuids = null;
			}

			/// <summary>
			/// Returns the cached library-manager objects whose ParentObjectGuid equals the given
			/// GUID; for Guid.Empty these are objects with an empty parent GUID.
			/// </summary>
			public IEnumerable<IMetaObjectStub> GetLmoStubs( Guid appObjectGuid )
			{
				if ( APEnvironment.ObjectMgr.ExistsProject( _projectHandle ) )
				{
					if ( _lmoGuids == null )
					{
						// ToArray fixes the GUID list once per rebuild, so later calls only filter
						// it.
						_lmoGuids = APEnvironment.ObjectMgr.GetAllObjects( _projectHandle ).Select( ( objectGuid ) => APEnvironment.ObjectMgr.GetMetaObjectStub( _projectHandle, objectGuid ) )
							.Where( mos => typeof( ILibManObject ).IsAssignableFrom( mos.ObjectType ) ).Select( ( mos ) => mos.ObjectGuid ).ToArray();
					}
					// This sequence is deferred: stubs are fetched and filtered each time the
					// caller enumerates it, so they reflect the current parent of each object.
					return _lmoGuids.Select( ( objectGuid ) => APEnvironment.ObjectMgr.GetMetaObjectStub( _projectHandle, objectGuid ) ).Where( ( mos ) => mos.ParentObjectGuid == appObjectGuid );
				}
				return new IMetaObjectStub[] { };
			}
		}

		#endregion
	}

	#endregion

	#region Mapping Resolution used by the compiler

	/// <summary>
	/// Resolves placeholders through the library mapping providers. The placeholder name itself is
	/// returned when no provider maps it.
	/// </summary>
	[TypeGuid( "{25D4E584-14FF-45e0-9487-5AAA1FE2A598}" ) ]
	public class MappingResolution: ILibraryPlaceholderResolutionEx3
	{
		/// <summary>
		/// Guid of the MappingResolution component, implementing the <see cref="ILibraryPlaceholderResolutionEx"/> in this lib manager plugin.
		/// </summary>
		public static Guid TypeGuid { get; } = ( (TypeGuidAttribute) ( typeof( MappingResolution ) ).GetCustomAttributes( typeof( TypeGuidAttribute ), false )[ 0 ] ).Guid;

		public string ResolvePlaceholder( Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary )
		{
			string stResolutionInfo;
			return ResolvePlaceholderInternal( applicationObjectGuid, stPlaceholderName, stDefaultLibrary,  out stResolutionInfo );
		}

		public string ResolvePlaceholder( Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace )
		{
			string stResolutionInfo;
			return ResolvePlaceholder( applicationObjectGuid, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out stResolutionInfo );
		}

		public string ResolvePlaceholder( Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo )
		{
			string result = ResolvePlaceholderInternal( applicationObjectGuid, stPlaceholderName, stDefaultLibrary, out stResolutionInfo );

			// The lookup is made even when the result is just the placeholder name; a miss leaves
			// the namespace null.
			IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(result, out var _);
			if ( lib != null )
			{
				stDefaultNamespace = Common.GetDefaultNamespace( lib );
			}
			else
			{
				stDefaultNamespace = null;
			}

			return result;
		}

		/// <summary>
		/// Basic resolution via the library mapping providers.
		/// </summary>
		public string ResolvePlaceholderInternal( Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stResolutionInfo )
		{
			// The first provider returning non-null wins and sets the mapping resolution info. On
			// fallback to the placeholder name the info stays null.
			stResolutionInfo = null;

			string resultWithPreservedAsterisk = null;
			foreach ( ILibraryMappingProvider provider in APEnvironment.LibraryMappingProviders )
			{
				resultWithPreservedAsterisk = provider.GetMapping( applicationObjectGuid, stPlaceholderName );
				if ( resultWithPreservedAsterisk != null )
				{
					stResolutionInfo = Strings.ResolutionInfoLibraryMapping;
					break;
				}
			}

			if ( resultWithPreservedAsterisk == null )
			{
				resultWithPreservedAsterisk = stPlaceholderName;
			}
			return resultWithPreservedAsterisk;
		}
	}


	[TypeGuid( "{97C3B452-D9FA-4ac2-9D0C-3D420AA6D95B}" ) ]
	public class LicenseLibPlaceholderResolution: ILibraryPlaceholderResolution3
	{
		/// <summary>
		/// Library version used as the last fallback for compilers older than the whole insecure
		/// table.
		/// </summary>
		private static Version s_ver1st3SLicense = new Version( 3, 4, 0, 0 );

		/// <summary>
		/// Compiler version from which the secure table applies; it is also the fallback library
		/// version when the compiler is below the first table entry.
		/// </summary>
		private static Version s_ver1stSecure3SLicense = new Version( 3, 5, 5, 0 );

		/// <summary>
		/// Must stay in ascending order, because Determine3SLicenseLibraryToUse scans from the end
		/// and takes the first entry the compiler reaches.
		/// </summary>
		private static Version[] s_CompilerVersionsIntroducingNewSecure3SLicenseVersion = new Version[] {
			new Version( 3, 5, 6, 0 ),
			new Version( 3, 5, 8, 0 ),
			new Version( 3, 5, 9, 0 ),
			new Version( 3, 5, 10, 0 ),
			new Version( 3, 5, 11, 50 ),
			new Version( 3, 5, 12, 0 ),
			new Version( 3, 5, 14, 0 ),
			new Version( 3, 5, 16, 0 ),
			new Version( 3, 5, 17, 0 ),
			new Version( 3, 5, 18, 0 ),
			new Version( 3, 5, 19, 10 ),
			new Version( 3, 5, 20, 0 ),
			new Version( 3, 5, 21, 40 ),
			new Version( 3, 5, 21, 50 ) };

		/// <summary>
		/// Table for compilers below 3.5.5, also kept in ascending order for the backward scan.
		/// </summary>
		private static Version[] s_CompilerVersionsIntroducingNewInsecure3SLicenseVersion123 = new Version[] {
			new Version( 3, 4, 1, 0 ),
			new Version( 3, 4, 2, 0 ),
			new Version( 3, 4, 3, 0 ),
			new Version( 3, 4, 3, 1 ),
			new Version( 3, 4, 4, 0 ),
			new Version( 3, 4, 5, 0 ),
			new Version( 3, 5, 0, 0 ),
			new Version( 3, 5, 0, 40 ),
			new Version( 3, 5, 1, 0 ),
			new Version( 3, 5, 2, 0 ),
			new Version( 3, 5, 3, 0 ) };

		/// <summary>
		/// Builds the library identifier from all four version parts; the suffix in parentheses
		/// depends on whether the compiler is at least 3.5.20.
		/// </summary>
		private static string Get3SLicenseVersion( Version version )
		{
			if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 5, 20, 0 ) )
			{
				return string.Format( "3SLicense, {0}.{1}.{2}.{3} (ELREVIA)", version.Major, version.Minor, version.Build, version.Revision );
			}
			return string.Format( "3SLicense, {0}.{1}.{2}.{3} (PELTELOR - Smart Software Solutions GmbH)", version.Major, version.Minor, version.Build, version.Revision );
		}

		private static bool IsCompilerVersionGreaterEq( Version version )
		{
			// The parts are narrowed to ushort for the version manager call; every version in this
			// class has four parts within that range.
			ushort major = (ushort)version.Major;
			ushort minor = (ushort)version.Minor;
			ushort build = (ushort)version.Build;
			ushort revision = (ushort)version.Revision;
			return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( major, minor, build, revision );
		}

		private static bool Determine3SLicenseLibraryToUse( Version[] versions, out string st3SLicenseVersionToUse, out Version libraryVersion )
		{
			st3SLicenseVersionToUse = null;
			libraryVersion = new Version();
			int n = versions.Length - 1;
			bool found = false;
			while ( !found && 0 <= n )
			{
				found = IsCompilerVersionGreaterEq( versions[ n ] );
				if ( found )
				{
					st3SLicenseVersionToUse = Get3SLicenseVersion( versions[ n ] );
					libraryVersion = versions[ n ];
				}
				else
				{
					n--;
				}
			}
			return found;
		}

		private static string GetSecure3SLicenseLibraryToUse( out Version libraryVersion )
		{
			if ( Determine3SLicenseLibraryToUse( s_CompilerVersionsIntroducingNewSecure3SLicenseVersion, out string st3SLicense, out libraryVersion ) )
			{
				return st3SLicense;
			}
			return Get3SLicenseVersion( s_ver1stSecure3SLicense );
		}

		/// <summary>
		/// Returns null once the compiler reaches 3.5.5, since the secure path handles those
		/// compilers. Otherwise it returns the newest insecure entry reached, or 3.4.0.0.
		/// </summary>
		private static string GetInsecure3SLicenseLibraryToUse()
		{
			if ( IsCompilerVersionGreaterEq( s_ver1stSecure3SLicense ) )
			{
				return null;
			}

			if ( Determine3SLicenseLibraryToUse( s_CompilerVersionsIntroducingNewInsecure3SLicenseVersion123, out string st3SLicense, out Version _ ) )
			{
				return st3SLicense;
			}
			return Get3SLicenseVersion( s_ver1st3SLicense );
		}


		/// <summary>
		/// Short form without an application object or redirection.
		/// </summary>
		public string ResolvePlaceholder( ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace )
		{
			string stResolutionInfo;
			bool bHasBeenRedirected;
			return ResolvePlaceholder( tarset, Guid.Empty, stPlaceholderName, stDefaultLibrary, false, out stDefaultNamespace, out stResolutionInfo, out bHasBeenRedirected );
		}

		/// <summary>
		/// From this library version, signature verification replaces the key-token check.
		/// </summary>
		private static Version s_ver1stSigned3SLicense = new Version( 3, 5, 17, 0 );

		/// <summary>
		/// From this library version, the second expected thumbprint applies.
		/// </summary>
		private static Version s_ver2ndSigned3SLicense = new Version( 3, 5, 20, 0 );

		/// <summary>
		/// Maps a library version to the expected signing certificate thumbprint: one value from
		/// 3.5.20, another from 3.5.17, and null below that.
		/// </summary>
		private static string GetExpectedThumbprint( Version version )
		{
			if ( version >= s_ver2ndSigned3SLicense )
			{
				return "40b0b09c15d92cae3863ec6a651b8a4246083f91";
			}
			else if ( version >= s_ver1stSigned3SLicense )
			{
				return "AA7F1DDE0F87636B14C677DB79D5ACD952832233";
			}
			return null;
		}

		/// <summary>
		/// Resolution of library 3SLicense to known 3SLicense versions
		/// </summary>
		public string ResolvePlaceholder( ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary,
										  bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected )
		{
			stDefaultNamespace = String.Empty;
			bHasBeenRedirected = false;

			// Only this exact, case-sensitive name is handled; any other name gets null so that
			// the default resolution applies.
			if ( stPlaceholderName == "3SLicense" )
			{
				stDefaultNamespace = "PELTELOR_LICENSE";
				stResolutionInfo = Strings.ResolutionInfoLicense;

				// From compiler 3.5.5 the secure library is chosen and checked; older compilers
				// take the insecure table without any check.
				if ( IsCompilerVersionGreaterEq( s_ver1stSecure3SLicense )  )
				{
					string stReplacementLibrary = GetSecure3SLicenseLibraryToUse( out Version version );
					var library = APEnvironment.ManagedLibraryMgr.FindLibrary( stReplacementLibrary, out var _);
					// If the found library is not an IManagedLibrary4, including when it is not
					// installed at all, the name is returned without a check.
					if ( library is IManagedLibrary4 lib4 )
					{
						// From library 3.5.17 the library must support verification, be verified,
						// and carry a certificate whose thumbprint matches the expected one,
						// ignoring case. Otherwise the method falls through to null.
						if ( version >= s_ver1stSigned3SLicense )
						{
							if ( (library as IManagedLibrary6) is IManagedLibrary6 lib6 &&
								 lib6.SupportsVerification &&
								 lib6.IsVerified() &&
								 GetExpectedThumbprint( version ).Equals( lib6.Certificate?.Thumbprint, System.StringComparison.InvariantCultureIgnoreCase )
								)
							{
								return stReplacementLibrary;
							}
						}
						else
						{
							// Secure versions below 3.5.17 are accepted only when the public key
							// token equals the fixed value exactly.
							string st3SLicensePublicKeyToken = lib4.PublicKeyToken();
							if ( st3SLicensePublicKeyToken != null && st3SLicensePublicKeyToken.Equals( "E1F2384DD32FDEC3" ) )
							{
								return stReplacementLibrary;
							}
						}
					}
					else
					{
						return stReplacementLibrary; // This is necessary to get some working by the setup
					}
				}
				else
				{
					// May return null only if the compiler reaches 3.5.5, which this branch
					// excludes, so a name is always produced here.
					return GetInsecure3SLicenseLibraryToUse();
				}
			}
			else
			{
				stResolutionInfo = null;
			}
			return null;    // doesent care, use default lib resolution
		}


		/// <summary>
		/// Only the license placeholder is reported, whatever the target settings hold.
		/// </summary>
		public string[] GetPlaceholderNames( ITargetSettings tarset )
		{
			return new string[] { "3SLicense" };
		}
	}

	#endregion
}
