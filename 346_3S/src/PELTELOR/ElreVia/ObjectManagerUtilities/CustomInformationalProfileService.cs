/*
 * Serves custom informational profiles stored as files in one folder. It lists the profile names
 * from the file names without their extensions, loads a profile by appending ".profile" to its
 * name, and passes saving on to the shared Common helper.
 */
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.ObjectManagerUtilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    [TypeGuid("{9063B442-CA86-47A7-8DFA-9DB085451397}")] 
    class CustomInformationalProfileService : ICustomInformationalProfileService
    {
        #region ICustomInformationalProfileService Members
        /// <summary>
        /// This is an iterator, so the folder is checked and read only when the names are
        /// enumerated. A missing folder yields nothing, and every file in the folder gives a name,
        /// whatever its extension.
        /// </summary>
        public IEnumerable<string> ProfileNames
        {
            get
            {
                if (!Directory.Exists(Common.CustomInformationalProfilePath))
                    yield break;

                string[] files = Directory.GetFiles(Common.CustomInformationalProfilePath);
                if (files != null)
                {
                    foreach (string file in files)
                        yield return Path.GetFileNameWithoutExtension(file);
                }
                else
                    yield break;
            }
        }

        /// <summary>
        /// A null name throws at once. Any failure while building the path or reading the file is
        /// wrapped in a ProfileLoadException that carries the profile name and the inner exception.
        /// </summary>
        public Profile GetProfile(string stProfileName)
        {
            if (stProfileName == null)
                throw new ArgumentNullException("stProfile");
            try
            {
                string stProfilePath = Path.Combine(Common.CustomInformationalProfilePath, stProfileName + ".profile");
                return Profile.FromFile(stProfilePath);
            }
            catch (Exception ex)
            {
                throw new ProfileLoadException(stProfileName, ex);
            }
        }

        public void SaveProfile(Profile profile, string stProfileName)
        {
            Common.SaveCustomInformationalProfile(profile, stProfileName);
        }
        #endregion
    }
}
