/*
 * Stores a list of X509 user profiles as one XML string under a per-user option key, reads it
 * back, and lays command-line values over each profile it reads. Reading parses the UserProfile
 * elements into X509User objects and requires four identity values in each. It turns off boot
 * application signature enforcement when boot encryption is off, then applies the command-line
 * options. If nothing usable is read, a single profile named after the current user is returned
 * instead. Writing builds the XML by string concatenation using the element names the reader
 * expects, so the two must change together.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using _3S.ElreVia.SecurityManager;

namespace PELTELOR.ElreVia.SecurityManager
{
    internal static class Options
    {
        /// <summary>
        /// Used only to lay out the written XML; the reader does not depend on it.
        /// </summary>
        private static readonly string NL = System.Environment.NewLine;

        /// <summary>
        /// Number of counted values a stored profile must hold: a non-empty Name plus the three
        /// certificate thumbprint elements, each counted once per occurrence.
        /// </summary>
        private const int REQUIRED_PROFILE_VALUES = 4;

        /// <summary>
        /// Sub-key under the user option root that holds the profile string; changing it leaves
        /// previously stored profiles unreachable.
        /// </summary>
        private const string SUB_KEY = "{6B58B95A-BCC3-40A4-8C3A-BE8DAA60FFF1}";
        /// <summary>
        /// Value name inside that sub-key. The same text is hard-coded as the root element in
        /// WriteX509ToOptionXml, but the reader never checks the root name.
        /// </summary>
        private const string USER_PROFILES = "SecurityUserProfiles";

        private const string TAB = "    ";

        /// <summary>
        /// Shared by reader and writer so the element name stays identical on both sides.
        /// </summary>
        private const string XML_TAG_ENFORCE_TIMESTAMPING_OF_SIGNED_COMPILED_LIBARIES = "EnforceTimestampingOfSignedCompiledLibraries";

        private const string XML_TAG_TIMESTAMPING_SERVER = "TimestampingServer";

        /// <summary>
        /// Raw profile XML; the getter yields an empty string when the value is absent or not
        /// stored as a string, which the reader treats as having no profiles.
        /// </summary>
        public static string UserProfiles
        {
            get
            {
                if (OptionKeyUser.HasValue(USER_PROFILES, typeof(string)))
                {
                    return (string)OptionKeyUser[USER_PROFILES];
                }

                return string.Empty;
            }
            set
            {
                // Replaces the whole stored list; nothing is merged with the old value.
                OptionKeyUser[USER_PROFILES] = value;
            }
        }

        /// <summary>
        /// Resolved again on every access rather than cached, so each get or set goes through the
        /// option storage.
        /// </summary>
        private static IOptionKey OptionKeyUser
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Returns all stored X509 users as configured in the Tools - Options etc. and applies the command line overrides.<para/>
        /// If NO users are configured, at least ONE user with the AD user name ist returned.
        /// </summary>
        /// <returns>Configured users, at least one.</returns>
        internal static IList<X509User> ReadX509UsersFromOptionXml()
        {
            string stUserProfileList = UserProfiles;
            IList<X509User> x509Users = new LList<X509User>();

            // Read all configured users
            if (!string.IsNullOrWhiteSpace(stUserProfileList))
            {
                // Any failure ends the loop, whether malformed XML from LoadXml or the
                // InvalidOperationException thrown for an inconsistent profile. Profiles added
                // before the failure stay in the list, and only an empty list brings in the
                // default user. Example: of three profiles where the second has an empty Name,
                // only the first is returned.
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(stUserProfileList);
                    // Matches UserProfile elements at any depth, whatever the root element is
                    // called.
                    XmlNodeList userList = doc.GetElementsByTagName("UserProfile");
                    foreach (XmlNode node in userList)
                    {
                        X509User x509User = CreateX509UserFromXmlNode(node);
                        // Runs for each profile, so an override such as signaturethumbprint
                        // replaces the thumbprint in every stored profile, not just one.
                        ApplyCommandLineOptionsIfExist(x509User);

                        if (null != x509User)
                        {
                            x509Users.Add(x509User);
                        }
                    }
                }
                catch
                {
                    // ignore -> if configs could not be read, we will create a new one
                }
            }
            // If there are no users configured, at least one with the windows user name is returned
            if (x509Users.Count == 0)
            {
                // Default profile has the environment's user name and empty thumbprints; it is not
                // saved here and persists only if a caller passes it to WriteX509ToOptionXml.
                X509User defaultUser = new X509User(System.Environment.UserName, string.Empty, string.Empty, string.Empty);
                ApplyCommandLineOptionsIfExist(defaultUser);
                x509Users.Add(defaultUser);
            }

            return x509Users;
        }

        internal static void WriteX509ToOptionXml(IList<X509User> users)
        {
            // A null or empty list still writes an empty root element; the next read finds no
            // UserProfile and returns the default user.
            string newProfileList = "<SecurityUserProfiles>" + NL;

            if (users != null && users.Count > 0)
            {
                foreach (X509User user in users)
                {
                    string stUserXmlString = CreateXmlStringFromX509User(user);

                    // Null entries come back as an empty string and are left out.
                    if (!string.IsNullOrWhiteSpace(stUserXmlString))
                    {
                        newProfileList += stUserXmlString + NL;
                    }
                }
            }

            newProfileList += "</SecurityUserProfiles>";

            UserProfiles = newProfileList;
        }

        private static X509User CreateX509UserFromXmlNode(XmlNode xml)
        {
            // An empty UserProfile element yields null instead of throwing.
            if (xml.ChildNodes == null || xml.ChildNodes.Count == 0)
            {
                return null;
            }

            X509User user = new X509User();

            // To detect inconsistencies 
            int elementCounter = 0;

            // The writer indents with NL and TAB, but XmlDocument drops whitespace-only nodes by
            // default, so the children seen here are the elements themselves.
            foreach (XmlElement element in xml.ChildNodes)
            {
                switch (element.Name)
                {
                    case "Name":
                        // An empty Name is not counted, so the profile fails the four-value check
                        // below and is rejected.
                        if (string.IsNullOrEmpty(element.InnerText))
                        {
                            break;
                        }
                        user.Name = element.InnerText;
                        elementCounter++;
                        break;
                    // Empty thumbprint text is accepted and counted; only a missing element lowers
                    // the count.
                    case "CertDigitalSignature":
                        if (element.InnerText == null)
                        {
                            break;
                        }
                        user.SignatureThumbprint = element.InnerText;
                        elementCounter++;
                        break;
                    case "CertProjectEncryption":
                        if (element.InnerText == null)
                        {
                            break;
                        }
                        user.CryptoThumbprint = element.InnerText;
                        elementCounter++;
                        break;
                    case "CertCommunication":
                        if (element.InnerText == null)
                        {
                            break;
                        }
                        user.UserAuthenticationThumbprint = element.InnerText;
                        elementCounter++;
                        break;
                    // Enforcement flags are optional and not counted; missing or unparseable text
                    // leaves the property as new X509User() set it. bool.TryParse ignores case, so
                    // the "True"/"False" written by ToString reads back.
                    case "EnforceEncryptedCommunication":
                        bool bEncryptedCommActive;
                        if (bool.TryParse(element.InnerText, out bEncryptedCommActive))
                        {
                            user.IsCommEncryptionEnforced = bEncryptedCommActive;
                        }
                        break;
                    case "EnforceEncryptedProjects":
                        bool bEncryptedProjectsActive;
                        if (bool.TryParse(element.InnerText, out bEncryptedProjectsActive))
                        {
                            user.IsProjectEncryptionEnforced = bEncryptedProjectsActive;
                        }
                        break;
                    case "EnforceSignedProjects":
                        bool bSignedProjectsActive;
                        if (bool.TryParse(element.InnerText, out bSignedProjectsActive))
                        {
                            user.IsProjectSignatureEnforced = bSignedProjectsActive;
                        }
                        break;
                    case "EnforceEncryptedBootApplications":
                        bool bEncryptedBootAppsActive;
                        if (bool.TryParse(element.InnerText, out bEncryptedBootAppsActive))
                        {
                            user.IsBootAppEncryptionEnforced = bEncryptedBootAppsActive;
                        }
                        break;
                    case "EnforceSignedBootApplications":
                        bool bSignedBootAppsActive;
                        if (bool.TryParse(element.InnerText, out bSignedBootAppsActive))
                        {
                            user.IsBootAppSignatureEnforced = bSignedBootAppsActive;
                        }
                        break;
                    case "EnforceSignedCompiledLibraries":
                        bool bCompiledLibsActive;
                        if (bool.TryParse(element.InnerText, out bCompiledLibsActive))
                        {
                            user.IsCompiledLibrarySignatureEnforced = bCompiledLibsActive;
                        }
                        break;
                    case XML_TAG_ENFORCE_TIMESTAMPING_OF_SIGNED_COMPILED_LIBARIES:
                        bool bCompiledLibsTimestampingActive;
                        if (bool.TryParse(element.InnerText, out bCompiledLibsTimestampingActive))
                        {
                            user.IsTimestampingOfSignedCompiledLibrariesEnforced = bCompiledLibsTimestampingActive;
                        }
                        break;
                    case XML_TAG_TIMESTAMPING_SERVER:
                        // Reverses XmlConvert.EncodeName from the writer, which turns characters
                        // not allowed in an XML name, such as '/', into _xHHHH_ sequences.
                        user.TimestampingServer = XmlConvert.DecodeName(element.InnerText);
                        break;
                }
            }

            // The boot application signature is only kept enforced together with the boot application encryption
            if (!user.IsBootAppEncryptionEnforced)
            {
                // Example: stored EncryptedBootApplications False with SignedBootApplications True
                // ends up with both False, and a later write saves False for the signature.
                user.IsBootAppSignatureEnforced = false;
            }

            // wrong formatted option string ?
            if (elementCounter != REQUIRED_PROFILE_VALUES)
            {
                // Duplicates also trip this check: two Name elements give a count of five. The
                // caller's catch absorbs the exception.
                throw new InvalidOperationException("Inconsistent X509 user configuration: " + System.Environment.NewLine + xml.InnerText);
            }

            return user;
        }

        private static string CreateXmlStringFromX509User(X509User user)
        {
            string xml = string.Empty;

            if (user != null)
            {
                xml = "<UserProfile>" + NL;
                // Only Name is escaped with SecurityElement.Escape so characters such as < and &
                // keep the document well formed; the thumbprints are inserted as they are.
                xml += TAB + "<Name>" + System.Security.SecurityElement.Escape(user.Name) + "</Name>" + NL;
                xml += TAB + "<CertDigitalSignature>" + user.SignatureThumbprint + "</CertDigitalSignature>" + NL;
                xml += TAB + "<CertProjectEncryption>" + user.CryptoThumbprint + "</CertProjectEncryption>" + NL;
                xml += TAB + "<CertCommunication>" + user.UserAuthenticationThumbprint + "</CertCommunication>" + NL;
                // bool.ToString writes "True"/"False", which the reader's bool.TryParse accepts.
                xml += TAB + "<EnforceEncryptedCommunication>" + user.IsCommEncryptionEnforced.ToString() + "</EnforceEncryptedCommunication>" + NL;
                xml += TAB + "<EnforceEncryptedProjects>" + user.IsProjectEncryptionEnforced.ToString() + "</EnforceEncryptedProjects>" + NL;
                xml += TAB + "<EnforceSignedProjects>" + user.IsProjectSignatureEnforced.ToString() + "</EnforceSignedProjects>" + NL;
                xml += TAB + "<EnforceEncryptedBootApplications>" + user.IsBootAppEncryptionEnforced.ToString() + "</EnforceEncryptedBootApplications>" + NL;
                xml += TAB + "<EnforceSignedBootApplications>" + user.IsBootAppSignatureEnforced.ToString() + "</EnforceSignedBootApplications>" + NL;
                xml += TAB + "<EnforceSignedCompiledLibraries>" + user.IsCompiledLibrarySignatureEnforced.ToString() + "</EnforceSignedCompiledLibraries>" + NL;
                xml += TAB + $"<{XML_TAG_ENFORCE_TIMESTAMPING_OF_SIGNED_COMPILED_LIBARIES}>" + user.IsTimestampingOfSignedCompiledLibrariesEnforced.ToString() + $"</{XML_TAG_ENFORCE_TIMESTAMPING_OF_SIGNED_COMPILED_LIBARIES}>" + NL;
                // Encoded so the reader's XmlConvert.DecodeName restores the original server
                // string.
                xml += TAB + $"<{XML_TAG_TIMESTAMPING_SERVER}>" + XmlConvert.EncodeName(user.TimestampingServer) + $"</{XML_TAG_TIMESTAMPING_SERVER}>" + NL;
                xml += "</UserProfile>";
            }

            return xml;
        }

        /// <summary>
        /// Two delegate shapes let the overloads below be picked by lambda arity: one for options
        /// that carry a value, one for bare switches.
        /// </summary>
        private delegate void GenericX509UserStringModifyingAction(X509User x509User, string stValue);
        private delegate void GenericX509UserFlagSettingAction(X509User x509User);

        /// <summary>
        /// Check the command line for a matching parameter and boject as found. The command line OVERRIDES the Options dialog
        /// </summary>
        /// <param name="stCommandLineOption">Name of the command line option (just the name, no prefixing like "-" etc)</param>
        /// <param name="x509User">The X509User on which the command line option should be applied on</param>
        /// <param name="action">Delegate which does assign the command line value to a property in the X509User</param>
        private static void ApplyCommandLineOptionIfExist(string stCommandLineOption, X509User x509User, GenericX509UserStringModifyingAction action)
        {
            // The option name is passed without any prefix.
            string stValue = APEnvironment.Engine.CommandLineManager.GetOption(stCommandLineOption);
            // An absent or empty value leaves the user unchanged.
            if (!string.IsNullOrEmpty(stValue))
            {
                action(x509User, stValue);
            }
        }

        private static void ApplyCommandLineOptionIfExist(string stCommandLineOption, X509User x509User, GenericX509UserFlagSettingAction action)
        {
            // A present switch can only set a flag; nothing here ever clears one.
            if (APEnvironment.Engine.CommandLineManager.HasSwitch(stCommandLineOption))
            {
                action(x509User);
            }
        }

        private static void ApplyCommandLineOptionsIfExist(X509User user)
        {
            // Applies the command line options like "-SignatureThumbprint 100e9ec6534518c344367f0328e83538b68dee85" onto the user
            //                                     and "-TimestampingServerUrl http://timestamp.universign.eu/tsa" and enforces the compiled library timestamping with it

            // Get the command line parameters and add them to the list
            // Add the agreement that the command line parameter has precedence over the .project settings
            ApplyCommandLineOptionIfExist("signaturethumbprint", user,
                (X509User x509User, string stValue) =>
                {
                    x509User.SignatureThumbprint = stValue;
                });

            ApplyCommandLineOptionIfExist("timestampingserverurl", user,
                (X509User x509User, string stValue) =>
                {
                    // Giving a server also turns on timestamp enforcement, so the URL alone is
                    // enough to require timestamping.
                    x509User.TimestampingServer = stValue;
                    x509User.IsTimestampingOfSignedCompiledLibrariesEnforced = true;
                });

            // just a switch, no value
            ApplyCommandLineOptionIfExist("enforcesignedcompiledlibraries", user,
                (X509User x509User) =>
                {
                    // The switch forces library signing on even when the stored profile has it
                    // off.
                    x509User.IsCompiledLibrarySignatureEnforced = true;
                });
        }
    }
}
