/*
 * Persists repository settings in the option storage: a repository source collection kept
 * machine-wide, and per-view settings (a publisher filter and a show-all-versions flag) kept per
 * user under a GUID. The collection is stored as a Base64 string of a binary archive, produced and
 * read back by the nested ArchiveAsStringWrapper. Each access fetches its option key anew through
 * CreateSubKey, so this class caches nothing.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.OpcUaInformationModelRepository
{
    public static class OptionsHelper
    {
        private const string REPOSITORY_SOURCES = "RepositorySources";
        private static readonly string PUBLISHER_FILTER = "PublisherFilter";
        private const string SHOW_ALL_VERSIONS = "ShowAllVersions";
        /// <summary>
        /// Subkey name used under both storage roots; GetOptionKey adds it a second time beneath
        /// the user key.
        /// </summary>
        internal const string SUB_KEY = "{E81B01F5-8967-44C6-B801-BA432BF11477}";

        internal static RepositorySourceCollection LoadRepositorySources()
        {
            // Returns null when no string value is stored; an archive whose object is not a
            // RepositorySourceCollection makes the cast throw.
            if (MachineRootKey.HasValue(REPOSITORY_SOURCES, typeof(string)))
            {
                var savedObject =
                    new ArchiveAsStringWrapper((string) MachineRootKey[REPOSITORY_SOURCES]).LoadedObject;
                return (RepositorySourceCollection) savedObject;
            }
            else
            {
                return null;
            }
        }

        internal static void StoreRepositorySources(RepositorySourceCollection sources)
        {
            // A null collection throws ArgumentNullException from the wrapper before anything is
            // written.
            MachineRootKey[REPOSITORY_SOURCES] = new ArchiveAsStringWrapper(sources).SerializeString;
        }


        private static IOptionKey MachineRootKey
        {
            get
            {
                var root = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentMachine);
                var subKey = root.CreateSubKey(SUB_KEY);
                return subKey;
            }
        }

        private static IOptionKey UserRootKey
        {
            get
            {
                var root = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUserThisMachine);
                var subKey = root.CreateSubKey(SUB_KEY);
                return subKey;
            }
        }


        internal static bool GetShowAllVersions(Guid persistencyKey)
        {
            // False when the value is absent or not stored as a bool.
            return GetOptionKey(persistencyKey).HasValue(SHOW_ALL_VERSIONS, typeof (bool))
                   && (bool) GetOptionKey(persistencyKey)[SHOW_ALL_VERSIONS];
        }

        internal static string GetPublisherFilter(Guid persistencyKey)
        {
            if (GetOptionKey(persistencyKey).HasValue(PUBLISHER_FILTER, typeof (string)))
            {
                return (string) GetOptionKey(persistencyKey)[PUBLISHER_FILTER];
            }
            // An absent or non-string value gives null.
            return null;
        }

        internal static void SetPublisherFilter(Guid persistencyKey, string stPublisherFilter)
        {
            GetOptionKey(persistencyKey)[PUBLISHER_FILTER] = stPublisherFilter;
        }

        internal static void SetShowAllVersions(Guid persistencyKey, bool bShowAllVersions)
        {
            GetOptionKey(persistencyKey)[SHOW_ALL_VERSIONS] = bShowAllVersions;
        }


        private static IOptionKey GetOptionKey(Guid persistencyKey)
        {
            // Path is user root, SUB_KEY, SUB_KEY again, then the GUID in "B" format (hyphenated
            // digits in braces), so each persistency key keeps its own filter and flag.
            return UserRootKey.CreateSubKey(SUB_KEY).CreateSubKey(persistencyKey.ToString("B"));
        }


        /// <summary>
        /// Holds exactly one side: built from an object it can only give SerializeString, built
        /// from a string only LoadedObject; asking for the other side throws
        /// InvalidOperationException.
        /// </summary>
        private class ArchiveAsStringWrapper
        {
            private readonly IArchivable _objToSave;
            private readonly string _stSerializeString;

            public ArchiveAsStringWrapper(IArchivable objToSave)
            {
                if (objToSave == null)
                    throw new ArgumentNullException("objToSave");
                _objToSave = objToSave;
            }

            public ArchiveAsStringWrapper(string stSerialized)
            {
                if (stSerialized == null)
                    throw new ArgumentNullException("stSerialized");
                _stSerializeString = stSerialized;
            }

            public IArchivable LoadedObject
            {
                get
                {
                    if (_stSerializeString == null)
                        throw new InvalidOperationException("no string for loading assigned");

                    // Reverses SerializeString: Base64 back to archive bytes, which the binary
                    // reader turns into the object; a malformed string makes FromBase64String
                    // throw FormatException.
                    var serialized = Convert.FromBase64String(_stSerializeString);
                    IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
                    var ms = new ChunkedMemoryStream(serialized);
                    reader.Initialize(ms);
                    return reader.Load();
                }
            }

            public string SerializeString
            {
                get
                {
                    if (_objToSave == null)
                        throw new InvalidOperationException("ob object for saving assigned");

                    // The archive is rebuilt on every read of this property; the writer uses UTF-8
                    // for text, and the resulting bytes are Base64-encoded so they fit in a string
                    // option value.
                    IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
                    ChunkedMemoryStream stream = new ChunkedMemoryStream();
                    writer.Initialize(stream, Encoding.UTF8);
                    writer.Save(_objToSave);

                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }
    }
}
