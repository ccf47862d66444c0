namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.VisualElemRepository.Profiles;

    // The profile lookup of EditorOptions.cs (it needs the visualization profiles of 664/665); moved here
    // unchanged.
    internal static partial class EditorOptions
    {
        internal static IRepositoryProfile GetLastUsedVisualizationProfile(String path)
        {
            String name;
            if (UserRootKey.HasValue(LAST_USED_VISUPROFILE, typeof (Dictionary<String, String>)))
            {
                Dictionary<String, String> dict = UserRootKey[LAST_USED_VISUPROFILE] as Dictionary<String, String>;
                // A stored name the lookup cannot find is returned as is, without falling back to
                // the newest profile.
                if (dict.TryGetValue(path, out name))
                {
                    return Utilities.FindVisuProfileByName(name);
                }
            }
            //return the newset profile if there is no last profile name
            IVisualizationProfile2 stdProfile = APEnvironment.VisualizationProfileMgr.FindNewestProfile() 
                as IVisualizationProfile2;
            if (stdProfile != null)
            {
                return stdProfile.RepositoryProfile;
            }
            return null;
        }
    }
}
