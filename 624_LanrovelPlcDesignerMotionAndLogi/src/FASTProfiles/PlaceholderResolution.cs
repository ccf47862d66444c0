/*
 * Answers second-level placeholder lookups only when the first-level resolver is the library
 * loader's default one and a name is given; in every other case it returns null. It reads the
 * project's stored motion version, and if none is stored it calls SetNewestVersion(false) and
 * reads the version again. It then finds the profile matching that version and returns that
 * profile's resolution for the placeholder, together with info text naming the profile version.
 * The default namespace is left null on every path, and the shorter overload throws the info text
 * away.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using FR = Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles.FASTProfileResource;

using Utilities = PELTELOR.ElreVia.Utilities;


namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
    /// <summary>
    /// Resolves library placeholders from the FAST Motion profile that matches
    /// the version stored in the project.
    /// </summary>
    [TypeGuid("{53077AB9-42CC-46AF-B96D-C378ADACE48C}")]
    class PlaceholderResolution : ISecondLevelPlaceholderResolution2
    {
        #region ISecondLevelPlaceholderResolution2 Members

        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
        {
            Trace.WriteLine(stPlaceholderName);

            stDefaultNamespace = null;
            stResolutionInfo = null;


            if (typeGuidFirstLevelResolver == APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid && stPlaceholderName != null)
            {                                
                Version projectOption = LanrovelMotionVersion.GetVersion();
                
                if (projectOption == null)
                {
                	// Resolving can therefore change the stored project version as a side effect,
                	// before any profile lookup happens.
                	LanrovelMotionVersion.SetNewestVersion(false);
                	projectOption = LanrovelMotionVersion.GetVersion();
                }
                
                ILanrovelMotionProfile featureObject = LanrovelMotionProfiles.Singleton.FindMatchingProfile(projectOption) ;
                
                if (featureObject != null)
                {
                	LMProfileEntry lmpe;                	
                	
                	// The placeholder name must be a key in the profile's Entries. A missing entry
                	// or no matching profile both give null.
                	if (featureObject.Entries.TryGetValue(stPlaceholderName, out lmpe))
                	{
                		stResolutionInfo = String.Format(FR.ResolutionInfo_FASTMotion, featureObject.Header.Version);
                		return lmpe.Resolution;
                	}
                	else
                		return null;
                }
                else
                	return null;
                
            }
            
            return null;
            
        }

        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
        	String stResolutionInfo;        	
            return ResolvePlaceholder(tarset,typeGuidFirstLevelResolver,stPlaceholderName,stDefaultLibrary,out stDefaultNamespace,out stResolutionInfo);
        }

        #endregion
    }
}
