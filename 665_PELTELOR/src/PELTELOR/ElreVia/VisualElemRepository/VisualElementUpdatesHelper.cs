/*
 * Collects per-element change descriptions from the update attribute of a visual element
 * signature. After the library identity and the signature are validated, each "name:version" entry
 * is parsed and checked against the library version. Each entry is stored together with the
 * element's type name, and results accumulate across calls in ResultingElementUpdates.
 */
#region Using Directives

using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.LanguageModel;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class VisualElementUpdatesHelper
    {
        #region fields

        List<ProfileSwitchElementChangeDescription> _lstUpdates = new List<ProfileSwitchElementChangeDescription>();

        #endregion

        #region methods

        public void AddUpdatesFromSignature(string stLibTitle, string stLibCompany, Version versionLib, ISignature signElement)
        {
            if (null == stLibTitle) throw new ArgumentNullException(nameof(stLibTitle));
            if (0 == stLibTitle.Length) throw new ArgumentException(nameof(stLibTitle));
            if (null == stLibCompany) throw new ArgumentNullException(nameof(stLibCompany));
            if (0 == stLibCompany.Length) throw new ArgumentException(nameof(stLibCompany));
            if (null == versionLib) throw new ArgumentNullException(nameof(versionLib));
            if (null == signElement) throw new ArgumentNullException(nameof(signElement));
            var aSign = new VisualElementSignatureWrapper(signElement);
            // The wrapper must report the signature as valid, otherwise ArgumentException is
            // thrown before any parsing.
            if (!aSign.Valid) throw new ArgumentException("invalid visual element signature", nameof(signElement));

            var stValue = aSign.VisualElementUpdateAttributeValue;
            // A null value means the element declares no updates; an empty string is not skipped
            // and fails the two-part check below.
            if (null == stValue) return;

            foreach (var stProp in stValue.Split(';'))
            {
                var aParts = stProp.Split(':');
                // Exactly one colon per entry, such as "Name:1.2"; "Name" alone or "Name:1:2"
                // throws.
                if (2 != aParts.Length)
                    throw new InvalidVisuElementUpdateAttibuteException(Strings.TooFewParameters);

                var stName = aParts[0];

                try
                {
                    var vesion = new Version(aParts[1]);
                    // Versions above the library's are rejected, e.g. "Name:3.1" with library 3.0;
                    // entries added before a failing one stay in the list.
                    if (vesion > versionLib)
                        throw new InvalidVisuElementUpdateAttibuteException(Strings.VersionExceedingLibversion);

                    _lstUpdates.Add(new ProfileSwitchElementChangeDescription(stName, stLibTitle, stLibCompany, vesion,
                                                                              aSign.TypeName));
                }
                catch (InvalidVisuElementUpdateAttibuteException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // Version parse failures are wrapped in the element update exception, keeping
                    // the original.
                    throw new InvalidVisuElementUpdateAttibuteException(e);
                }
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Returns the live list itself, so later additions show and callers can modify it.
        /// </summary>
        public ICollection<ProfileSwitchElementChangeDescription> ResultingElementUpdates
        {
            get { return _lstUpdates; }
        }

        #endregion
    }
}
