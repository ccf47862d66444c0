/*
 * Keeps the library profile for placeholder resolution: for each placeholder name it holds
 * resolution entries keyed by compiler version range, a second table of default-resolution entries
 * and a blacklist of strings. All three are built lazily by Initialize, which reads and merges the
 * profile stream of every IManagedLibraryRepository3 that the managed library manager reports.
 * Resolve picks, among a placeholder's entries, the one whose range holds the compiler version now
 * in use. Import parses an XML stream with LoadProfile, merges it into the in-memory tables
 * through MergeEntries and MergeBlacklist, then Save writes the whole profile back to every such
 * repository through Export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibraryManagerObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class LibraryProfileManager : ILibraryProfileManager3 
    {
        /// <summary>
        /// Outer key is the placeholder name and inner key the compiler version range, so one
        /// placeholder can hold one entry per distinct range; null until Initialize runs.
        /// </summary>
        private LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>> _entries;
        /// <summary>
        /// Same shape as _entries but filled from DefaultResolution elements; GetEntryTable(true)
        /// selects it.
        /// </summary>
        private LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>> _defaultResolutionEntries;
        private ILibraryProfileBlacklist _blacklist;

        /// <summary>
        /// Uses the plain resolution table, not the default-resolution one.
        /// </summary>
        public ILibraryProfileEntry Resolve(string stPlaceholderName)
        {
            return Resolve(stPlaceholderName, false);
        }

        public ILibraryProfileEntry Resolve(string placeholderName, bool defaultResolution)
        {
            if (placeholderName == null)
            {
                return null;
            }
            // Initialize rebuilds all three tables at once, so a null table of either kind
            // triggers a full reload from the repositories.
            if (GetEntryTable(defaultResolution) == null)
            {
                Initialize();
            }
            LDictionary<ICompilerVersionRange, ILibraryProfileEntry> resolution;
            GetEntryTable(defaultResolution).TryGetValue(placeholderName, out resolution);
            if (resolution == null)
            {
                return null;
            }
            return ResolveByCompilerVersion(resolution);
        }
         
        /// <summary>
        /// Picks the entry whose range holds the compiler version in use; when several ranges hold
        /// it, the one with the greatest FromVersion wins. Example: with version 3.5.8 in use,
        /// ranges 3.5.0 to 3.5.10 and 3.5.5 to 3.5.9 both match and the second is chosen because
        /// 3.5.5 &gt; 3.5.0. Because the comparison is strict, of two matches with equal
        /// FromVersion the first one enumerated is kept. Returns null when no range matches.
        /// </summary>
        private static ILibraryProfileEntry ResolveByCompilerVersion(LDictionary<ICompilerVersionRange, ILibraryProfileEntry> dict)
        {
            Version curCompilerVersion = APEnvironment.CompilerVersionMgr.CompilerVersionToUse();
            Version foundMinVersion = null;
            ILibraryProfileEntry found = null;
            foreach (var entry in dict)
            {
                if (entry.Key.FromVersion <= curCompilerVersion 
                    && curCompilerVersion <= entry.Key.ToVersion)
                {
                    if (foundMinVersion == null || entry.Key.FromVersion > foundMinVersion)
                    {
                        foundMinVersion = entry.Key.FromVersion;
                        found = entry.Value;
                    }
                }
            }
            return found;
        }

        public ILibraryProfileEntry[] GetEntries()
        {
            // Unlike the other overloads, an existing but empty table also triggers Initialize
            // here, so with no stored entries every call reloads from the repositories.
            if (_entries == null || !_entries.Any())
            {
                Initialize();
            }

            return GetEntries(false);
        }

        public ILibraryProfileEntry[] GetEntries(bool defaultResolution)
        {
            if (GetEntryTable(defaultResolution) == null)
            {
                Initialize();
            }

            LList<ILibraryProfileEntry> entries = new LList<ILibraryProfileEntry>();
            // Flattens every placeholder's inner dictionary, so the result holds one item per
            // (placeholder, range) pair, in dictionary order.
            foreach (LDictionary<ICompilerVersionRange, ILibraryProfileEntry> dict in GetEntryTable(defaultResolution).Values)
            {
                entries.AddRange(dict.Values);
            }

            return entries.ToArray();
        }

        public ILibraryProfileEntry[] GetEntries(string stPlaceholderName)
        {
            return GetEntries(stPlaceholderName, false);
        }

        /// <summary>
        /// A null name throws here, whereas Resolve returns null for it; an unknown name gives an
        /// empty array.
        /// </summary>
        public ILibraryProfileEntry[] GetEntries(string placeholderName, bool defaultResolution)
        {
            if (placeholderName == null)
            {
                throw new ArgumentNullException("placeholderName");
            }
            if (GetEntryTable(defaultResolution) == null)
            {
                Initialize();
            }
            LList<ILibraryProfileEntry> entries = new LList<ILibraryProfileEntry>();
            LDictionary<ICompilerVersionRange, ILibraryProfileEntry> dict;
            GetEntryTable(defaultResolution).TryGetValue(placeholderName, out dict);
            if (dict != null)
            {
                entries.AddRange(dict.Values);
            }
            return entries.ToArray();
        }
        
        public ILibraryProfileEntry GetEntry(string stPlaceholderName, Version compilerVersion)
        {
            return null;
        }

        public void SetEntry(string stPlaceholderName, Version compilerVersion, string stResolution, string stGroupName)
        {
        }

        /// <summary>
        /// Only the non-default entries that MergeEntries actually stored are returned; the parsed
        /// blacklist is merged but not handed back.
        /// </summary>
        public ILibraryProfileEntry[] Import(Stream stream, LibraryProfileImportOverwriteHandler overwriteHandler)
        {
            ILibraryProfileEntry[] entries;
            ILibraryProfileBlacklist blacklist;
            Import(stream, overwriteHandler, out entries, out blacklist);
            return entries;
        }

        public void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries)
        {
            Export(stream, entries, null);
        }
      
        /// <summary>
        /// Writes the same full profile (both tables and the blacklist) to every repository
        /// implementing IManagedLibraryRepository3; an exception from one repository is swallowed
        /// so the loop goes on with the next.
        /// </summary>
        private void Save()
        {
            foreach (IManagedLibraryRepository3 repo in ((IManagedLibraryManager)APEnvironment.ManagedLibraryMgr).GetAllRepositories().OfType<IManagedLibraryRepository3>())
            {
                try
                {
                    using (Stream stream = repo.CreateLibraryProfileStream())
                    {
                        // Blacklist goes through the lazy property, which only calls Initialize
                        // when _blacklist is null.
                        Export(stream, GetEntries(false), GetEntries(true), Blacklist);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Parses one profile document; a null or zero-length stream yields two empty arrays and an
        /// empty blacklist instead of an XML parse.
        /// </summary>
        private static void LoadProfile(Stream stream, out ILibraryProfileEntry[] entries, out ILibraryProfileEntry[] defaultResolutionEntries, out ILibraryProfileBlacklist blacklist)
        {
            blacklist = new LibraryProfileBlacklist();
            if (stream == null || stream.Length <= 0)
            {
                entries = Array.Empty<ILibraryProfileEntry>();
                defaultResolutionEntries = Array.Empty<ILibraryProfileEntry>();
                return;
            }
            LList<ILibraryProfileEntry> dummyEntries = new LList<ILibraryProfileEntry>();
            LList<ILibraryProfileEntry> dummyDefaultResolutionEntries = new LList<ILibraryProfileEntry>();
            var doc = new XmlDocument();
            doc.Load(stream);
            var docElement = doc.DocumentElement;
            // Only direct child elements of the root are read; any element name other than
            // Resolution, DefaultResolution or BlacklistEntry is ignored.
            foreach (XmlElement element in  docElement.ChildNodes.OfType<XmlElement>())
            {
                if (element.Name == "Resolution" || element.Name == "DefaultResolution")
                {
                    string placeholderName = element.GetAttribute("PlaceholderName");
                    string compilerVersion = element.GetAttribute("CompilerVersion");
                    string groupName = element.GetAttribute("GroupName");
                    string resolution = element.InnerText;
                    CompilerVersionRange correctedCompilerVersion;
                    // An element whose CompilerVersion attribute fails to parse is dropped without
                    // error.
                    if (CompilerVersionRange.TryParse(compilerVersion, out correctedCompilerVersion))
                    {
                        var entry = new LibraryProfileEntry(placeholderName, resolution, correctedCompilerVersion, groupName);
                        if (element.Name == "Resolution")
                        {
                            dummyEntries.Add(entry);
                        }
                        else
                        {
                            dummyDefaultResolutionEntries.Add(entry);
                        }
                    }
                }
                else if (element.Name == "BlacklistEntry" && element.InnerText.Trim().Length > 0)
                {
                    blacklist.Add(element.InnerText);
                }
            }
            entries = dummyEntries.ToArray();
            defaultResolutionEntries = dummyDefaultResolutionEntries.ToArray();
        }

        /// <summary>
        /// Writes each entry into the table chosen by defaultResolutions and returns the entries
        /// that were stored. For an existing entry under the same placeholder and an equal range
        /// key: if Resolution and GroupName both match, or no handler is given, it is replaced; if
        /// they differ and the handler returns false, it is kept and the new entry is left out of
        /// the result. Needs the tables to exist, so Initialize must have run.
        /// </summary>
        private ILibraryProfileEntry[] MergeEntries(ILibraryProfileEntry[] entries, bool defaultResolutions, LibraryProfileImportOverwriteHandler2 overwriteHandler)
        {
            LList<ILibraryProfileEntry> dummyEntries = new LList<ILibraryProfileEntry>();
            if (entries == null || entries.Length == 0)
            {
                return dummyEntries.ToArray();
            }
            foreach (ILibraryProfileEntry entry in entries)
            {
                LDictionary<ICompilerVersionRange, ILibraryProfileEntry> ht;
                GetEntryTable(defaultResolutions).TryGetValue(entry.PlaceholderName, out ht);
                if (ht == null)
                {
                    // First entry for this placeholder creates its inner dictionary in place.
                    ht = new LDictionary<ICompilerVersionRange, ILibraryProfileEntry>();
                    GetEntryTable(defaultResolutions)[entry.PlaceholderName] = ht;
                }
                ICompilerVersionRange compilerVersionRange = GetCompilerVersionRange(entry);
                ILibraryProfileEntry entryInHT;
                ht.TryGetValue(compilerVersionRange, out entryInHT);
                if (entryInHT != null)
                {
                    if (entryInHT.Resolution != entry.Resolution || entryInHT.GroupName != entry.GroupName)
                    {
                        if (overwriteHandler != null)
                        {
                            if (!overwriteHandler(entryInHT, entry, defaultResolutions))
                            {
                                continue;
                            }
                            // Handler accepted the conflicting entry, so it replaces the stored
                            // one.
                            ht[compilerVersionRange] = entry;
                            dummyEntries.Add(entry);
                            continue;
                        }
                    }
                }
                ht[compilerVersionRange] = entry;
                dummyEntries.Add(entry);
            }
            return dummyEntries.ToArray();
        }

        /// <summary>
        /// Entries implementing ILibraryProfileEntry2 carry their own range; others get a range
        /// built from their single CompilerVersion and a null second argument.
        /// </summary>
        private static ICompilerVersionRange GetCompilerVersionRange(ILibraryProfileEntry entry)
        {
            ICompilerVersionRange result;
            var entry2 = entry as ILibraryProfileEntry2;
            if (entry2 != null)
            {
                result = entry2.CompilerVersionRange;
            }
            else
            {
                result = new CompilerVersionRange(entry.CompilerVersion, null);
            }

            return result;
        }

        /// <summary>
        /// Adds into _blacklist, which must already exist; a null blacklist is a no-op.
        /// </summary>
        private void MergeBlacklist(ILibraryProfileBlacklist blacklist)
        {
            if (blacklist != null)
            {
                foreach (string entry in blacklist.GetEntries())
                {
                    _blacklist.Add(entry);
                }
            }
        }
        
        public ILibraryProfileBlacklist Blacklist
        {
            get
            {
                if (_blacklist == null)
                {
                    Initialize();
                }
                return _blacklist;
            }
        }

        /// <summary>
        /// Merges only the plain Resolution entries: default-resolution entries parsed from the
        /// stream are discarded. The older two-argument handler is wrapped into the three-argument
        /// form, dropping the defaultResolution flag.
        /// </summary>
        public void Import(Stream stream, LibraryProfileImportOverwriteHandler overwriteHandler, out ILibraryProfileEntry[] entries, out ILibraryProfileBlacklist blacklist)
        {
            ILibraryProfileEntry[] defaultResolutionEntries;
            if (GetEntryTable(false) == null || _blacklist == null)
            {
                Initialize();
            }
            // The out parameters first hold everything parsed and are then overwritten, for
            // entries, by the subset MergeEntries stored.
            LoadProfile(stream, out entries, out defaultResolutionEntries, out blacklist);
            LibraryProfileImportOverwriteHandler2 overwriteHandler2 = null;
            if (overwriteHandler != null)
            {
                overwriteHandler2 = delegate(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry, bool defaultResolution)
                {
                    return overwriteHandler(existingEntry, newEntry);
                };
            }
            entries = MergeEntries(entries, false, overwriteHandler2);
            MergeBlacklist(blacklist);
            // Persists the merged state right away, so a successful import rewrites every
            // repository's profile.
            Save();
        }

        /// <summary>
        /// Same flow as the other Import overload but also merges DefaultResolution entries, using
        /// the same handler for both tables with the flag telling them apart.
        /// </summary>
        public void Import(Stream stream, LibraryProfileImportOverwriteHandler2 overwriteHandler, out ILibraryProfileEntry[] entries, out ILibraryProfileEntry[] defaultResolutionEntries, out ILibraryProfileBlacklist blacklist)
        {
            if (GetEntryTable(false) == null || GetEntryTable(true) == null || _blacklist == null)
            {
                Initialize();
            }
            LoadProfile(stream, out entries, out defaultResolutionEntries, out blacklist);
            entries = MergeEntries(entries, false, overwriteHandler);
            defaultResolutionEntries = MergeEntries(defaultResolutionEntries, true, overwriteHandler);
            MergeBlacklist(blacklist);
            Save();
        }

        public void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries, ILibraryProfileBlacklist blacklist)
        {
            // Writes no DefaultResolution elements.
            Export(stream, entries, new ILibraryProfileEntry[0], blacklist);
        }
        /// <summary>
        /// Writes Resolution elements, then DefaultResolution elements, then BlacklistEntry
        /// elements under a LibraryProfile root, the same element names LoadProfile reads back. A
        /// null blacklist only omits the BlacklistEntry elements.
        /// </summary>
        public void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries, IEnumerable<ILibraryProfileEntry> defaultResolutionEntries, ILibraryProfileBlacklist blacklist)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (entries == null)
            {
                throw new ArgumentNullException("entries");
            }
            if (defaultResolutionEntries == null)
            {
                throw new ArgumentNullException("defaultResolutionEntries");
            }

            // The XML is built in a memory buffer and copied to the target only after the writer
            // is disposed, so the writer has flushed everything before ToArray and the target
            // stream gets one complete document.
            using (var ms = new ChunkedMemoryStream())
            {
                using (var xw = new XmlTextWriter(ms, System.Text.Encoding.UTF8))
                {
                    xw.Formatting = System.Xml.Formatting.Indented;
                    xw.WriteStartDocument();
                    xw.WriteStartElement("LibraryProfile");
                    foreach (ILibraryProfileEntry entry in entries)
                    {
                        WriteResolutionEntry(xw, entry);
                    }
                    foreach (ILibraryProfileEntry entry2 in defaultResolutionEntries)
                    {
                        WriteDefaultResolutionEntry(xw, entry2);
                    }
                    if (blacklist != null)
                    {
                        foreach (string v in blacklist.GetEntries())
                        {
                            xw.WriteStartElement("BlacklistEntry");
                            xw.WriteString(v);
                            xw.WriteEndElement();
                        }
                    }
                    xw.WriteEndElement();
                    xw.WriteEndDocument();
                }
                var bytes = ms.ToArray();
                stream.Write(bytes, 0, bytes.Length);
            }
        }
        
        /// <summary>
        /// Writes like WriteResolutionEntry but under the DefaultResolution element name.
        /// </summary>
        private static void WriteDefaultResolutionEntry(XmlTextWriter writer, ILibraryProfileEntry entry)
        {
            writer.WriteStartElement("DefaultResolution");
            writer.WriteAttributeString("PlaceholderName", entry.PlaceholderName);
            var ele = entry as ILibraryProfileEntry2;
            if (ele != null)
            {
                var v = ele.CompilerVersionRange.ToString();
                if (!string.IsNullOrWhiteSpace(v))
                {
                    writer.WriteAttributeString("CompilerVersion", v);
                }
            }
            else if (entry.CompilerVersion != null && entry.CompilerVersion != CompilerVersionRange.MIN_VERSION)
            {
                writer.WriteAttributeString("CompilerVersion", entry.CompilerVersion.ToString());
            }
            // An omitted GroupName reads back through GetAttribute as an empty string, not null.
            if (!string.IsNullOrEmpty(entry.GroupName))
            {
                writer.WriteAttributeString("GroupName", entry.GroupName);
            }
            writer.WriteString(entry.Resolution);
            writer.WriteEndElement();
        }

        /// <summary>
        /// CompilerVersion is written only when the range string is not blank; the resolution
        /// itself becomes the element's text.
        /// </summary>
        private static void WriteResolutionEntry(XmlTextWriter writer, ILibraryProfileEntry entry)
        {
            writer.WriteStartElement("Resolution");
            writer.WriteAttributeString("PlaceholderName", entry.PlaceholderName);
            var ele = entry as ILibraryProfileEntry2;
            if (ele != null)
            {
                var v = ele.CompilerVersionRange.ToString();
                if (!string.IsNullOrWhiteSpace(v))
                {
                    writer.WriteAttributeString("CompilerVersion", v);
                }
            }
            else if (entry.CompilerVersion != null && entry.CompilerVersion != CompilerVersionRange.MIN_VERSION)
            {
                writer.WriteAttributeString("CompilerVersion", entry.CompilerVersion.ToString());
            }
            if (!string.IsNullOrEmpty(entry.GroupName))
            {
                writer.WriteAttributeString("GroupName", entry.GroupName);
            }
            writer.WriteString(entry.Resolution);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Replaces all three stores with fresh ones before loading, so any unsaved in-memory
        /// changes are discarded. Each repository's entries are merged without a handler, so on an
        /// equal placeholder and range a later repository replaces an earlier one.
        /// </summary>
        private void Initialize()
        {
            _entries = new LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>>();
            _defaultResolutionEntries = new LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>>();
            _blacklist = new LibraryProfileBlacklist();
            foreach (IManagedLibraryRepository3 repo in ((IManagedLibraryManager)APEnvironment.ManagedLibraryMgr).GetAllRepositories().OfType<IManagedLibraryRepository3>())
            {
                try
                {
                    using (Stream stream = repo.OpenLibraryProfileStream())
                    {
                        ILibraryProfileEntry[] entries;
                        ILibraryProfileEntry[] defaultEntries;
                        ILibraryProfileBlacklist blacklist;
                        LoadProfile(stream, out entries, out defaultEntries, out blacklist);
                        MergeEntries(entries, false, null);
                        MergeEntries(defaultEntries, true, null);
                        MergeBlacklist(blacklist);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// false selects _entries, true selects _defaultResolutionEntries; either may be null
        /// before Initialize.
        /// </summary>
        private LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>> GetEntryTable(bool defaultResolution)
        {
            if (!defaultResolution)
            {
                return _entries;
            }
            return _defaultResolutionEntries;
        }
    }
}
