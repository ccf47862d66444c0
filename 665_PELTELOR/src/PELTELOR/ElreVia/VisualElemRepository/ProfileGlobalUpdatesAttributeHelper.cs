/*
 * Collects global change descriptions for a library from two semicolon-separated "name:version"
 * attributes. One attribute is tagged as visualization updates and the other as library updates.
 * Each version is checked against the library's own version, and results accumulate across calls
 * in ResultingUpdates.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class ProfileGlobalUpdatesAttributeHelper
    {
        #region fields

        List<ProfileSwitchGlobalChangeDescription> _lstUpdates = new List<ProfileSwitchGlobalChangeDescription>();

        #endregion

        #region methods

        /// <summary>
        /// Title and company must be non-empty and the version non-null; a null or empty attribute
        /// is skipped, so a call with both empty adds nothing.
        /// </summary>
        public void AddUpdatesFromAttribute(string stLibTitle, string stLibCompany, Version versionLib, string stVisuUpdatesAttribute, string stLibUpdatesAttribute)
        {
            if (null == stLibTitle) throw new ArgumentNullException(nameof(stLibTitle));
            if (0 == stLibTitle.Length) throw new ArgumentException(nameof(stLibTitle));
            if (null == stLibCompany) throw new ArgumentNullException(nameof(stLibCompany));
            if (0 == stLibCompany.Length) throw new ArgumentException(nameof(stLibCompany));
            if (null == versionLib) throw new ArgumentNullException(nameof(versionLib));

            if (!String.IsNullOrEmpty(stVisuUpdatesAttribute))
                ParseAndAddChangeDescriptions(stVisuUpdatesAttribute, stLibTitle, stLibCompany, versionLib, ProfileSwitchUpdaterType.UpdateVisualization);
            
            if (!String.IsNullOrEmpty(stLibUpdatesAttribute))
                ParseAndAddChangeDescriptions(stLibUpdatesAttribute, stLibTitle, stLibCompany, versionLib, ProfileSwitchUpdaterType.UpdateLibraries);
        }

        void ParseAndAddChangeDescriptions(string stAttribute, string stLibTitle, string stLibCompany, Version versionLib, ProfileSwitchUpdaterType type)
        {
            foreach (var stProp in stAttribute.Split(';'))
            {
                var aParts = stProp.Split(':');
                // Exactly one colon per entry: "A:1.0:2", "A" and the empty entry left by a
                // trailing semicolon all throw.
                if (2 != aParts.Length)
                    throw new InvalidVisuUpdateAttributeException(Strings.TooFewParameters);

                var stName = aParts[0];

                try
                {
                    var version = new Version(aParts[1]);
                    // An update may not exceed the library version: with library 2.0, "Foo:2.1"
                    // throws while "Foo:2.0" is accepted. Entries added before a failing one stay
                    // in the list.
                    if (version > versionLib)
                        throw new InvalidVisuUpdateAttributeException(Strings.VersionExceedingLibversion);

                    _lstUpdates.Add(new ProfileSwitchGlobalChangeDescription(stName, stLibTitle, stLibCompany, version, type));
                }
                catch (InvalidVisuUpdateAttributeException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // Version parse failures, such as "abc", become
                    // InvalidVisuUpdateAttributeException wrapping the original exception.
                    throw new InvalidVisuUpdateAttributeException(e);
                }
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Returns the live list itself, so callers see later additions and can modify it.
        /// </summary>
        public ICollection<ProfileSwitchGlobalChangeDescription> ResultingUpdates
        {
            get { return _lstUpdates; }
        }

        #endregion
    }
}
