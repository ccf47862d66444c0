/*
 * Finds two versions for each archived object, keyed by its runtime type. The target version comes
 * from the profile's constraint on the plug-in named by the assembly's PlugInGuidAttribute. The
 * current version is the version of the plug-in that owns the object's registered type. Each
 * result, including null, is cached in a separate dictionary for each instance, so a type is
 * resolved only once.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.XmlArchive
{
	internal class ArchiveVersionInfo : IArchiveVersionInfo
	{
        LDictionary<Type, Version> _targetVersions = new LDictionary<Type, Version>();
        LDictionary<Type, Version> _currentVersions = new LDictionary<Type, Version>();
		Profile _profile;

		internal ArchiveVersionInfo(Profile profile)
		{
			if(profile==null)
				throw new ArgumentNullException("profile");
			_profile = profile;
		}
		
		public Profile Profile
		{
			get
			{
				return _profile;
			}
		}
		
		public Version GetTargetVersion(object obj)
		{
			if (obj == null)
			{
				return null;
			}

			Version targetVersion;
			
			if (_targetVersions.TryGetValue(obj.GetType(), out targetVersion))
			{
				return targetVersion;
			}
			
			System.Reflection.Assembly objAssembly = obj.GetType().Assembly;
			if (objAssembly != null)
			{
				object[] tags = objAssembly.GetCustomAttributes(typeof(PlugInGuidAttribute), false);
				PlugInGuidAttribute plugInGuidAttr = tags!=null && tags.Length>0 ? tags[0] as PlugInGuidAttribute : null;
				
				if (plugInGuidAttr != null)
				{
					VersionConstraint vc = _profile.GetVersionConstraint(plugInGuidAttr.Guid);
					// An exact constraint supplies its version directly. Any other non-null
					// constraint chooses from the versions the plug-in cache reports for that
					// guid. With no constraint, or no reported versions, the result stays null.
					if (vc is ExactVersionConstraint)
					{
						targetVersion = ((ExactVersionConstraint) vc).Version;
					}
					else if (vc != null)
					{
                        IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuidAttr.Guid);
                        if(versions != null)
						    targetVersion = vc.FindVersionFast(versions);
					}
				}
			}

			// Stores the result even when it is null, so later calls for the same type return from
			// the cache.
			_targetVersions[obj.GetType()] = targetVersion;
			
			return targetVersion;
		}

		public Version GetCurrentVersion(object obj)
		{
			if (obj == null)
			{
				return null;
			}

			Version currentVersion;

			if (_currentVersions.TryGetValue(obj.GetType(), out currentVersion))
			{
				return currentVersion;
			}
			
			TypeGuidAttribute typeGuid = TypeGuidAttribute.FromObject(obj);

			if (typeGuid != null)
			{
				// Each link (type guid, type information, owning plug-in) may be missing, and a
				// missing link leaves the version null.
				TypeInformation ti = APEnvironment.TryGetTypeInformation(typeGuid.Guid);
				if (ti != null)
				{
					OwningPlugInComponent owningPlugIn = ti.OwningComponent as OwningPlugInComponent;
					if (owningPlugIn != null)
					{
						currentVersion = owningPlugIn.PlugInName.Version;
					}
				}
			}

			_currentVersions[obj.GetType()] = currentVersion;

			return currentVersion;
		}
	}
}
