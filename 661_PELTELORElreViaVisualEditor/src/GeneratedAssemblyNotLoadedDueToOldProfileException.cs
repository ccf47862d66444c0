/*
 * An exception carrying a profile name. It rejects a null name at construction and builds its
 * Message by inserting that name into a localized format string each time Message is read.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    [Serializable]
    internal class GeneratedAssemblyNotLoadedDueToOldProfileException : ApplicationException
    {
        private string _stProfile;

        public GeneratedAssemblyNotLoadedDueToOldProfileException(string stProfile)
        {
            if (stProfile == null)
            {
                throw new ArgumentNullException("stProfile");
            }
            _stProfile = stProfile;
        }

        public string ProfileName
        {
            get { return _stProfile; }
        }

        public override string Message
        {
            get 
            {
                return String.Format(Strings.NoGeneratedAssemblyWithinProfile, _stProfile);
            }
        }
    }
}
